using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace ZenriTec.Objects.Base {
    public static class PlayerIndexExtensions {
        /// <summary>
        /// Checks whether the player can buy the game.
        /// </summary>
        /// <param name="player">PlayerIndex to be checked.</param>
        /// <returns>True if the player can buy the game. False otherwise.</returns>
        public static bool CanBuyGame(this PlayerIndex player) {
            // Signed-in gamers are indexed by controller; a pad with nobody signed in yields null.
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            // Buying requires both a live connection and the purchase privilege; no gamer means
            // false.
            return (gamer != null) ? gamer.IsSignedInToLive && gamer.Privileges.AllowPurchaseContent : false;
        }
    }
}
