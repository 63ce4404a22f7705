// Stand-in for XNA GamerServices (not in MonoGame): no Live, no Guide overlay, no store.
// Guide.IsVisible stays false unless a test sets it to stand for the overlay.
// The game stays in trial mode (only a test's own Guide.IsTrialMode = false unlocks it),
// ShowMarketplace buys nothing, and ShowSignIn signs a local profile in on every pad slot without one.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;
        public static bool IsVisible { get; set; }

        // The stand-in cannot tell which pad opened the sign-in, so every free slot gets a profile.
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            foreach (PlayerIndex i in Enum.GetValues<PlayerIndex>())
                Gamer.SignedInGamers.mGamers[(int)i] ??= new SignedInGamer(i);
        }

        public static void ShowMarketplace(PlayerIndex player) { }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
        public string Gamertag { get; protected set; }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] mGamers = new SignedInGamer[4];
        public SignedInGamer this[PlayerIndex index] => mGamers[(int)index];
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex index) { Gamertag = "Player" + ((int)index + 1); }

        public bool IsSignedInToLive => true;
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public GamerProfile GetProfile() => new GamerProfile();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent => true;
    }

    public class GamerProfile
    {
        // A blank (transparent) 64x64 PNG.
        static readonly byte[] sPicture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAAJ0lEQVR42u3BAQ0AAADCoPdPbQ43oAAAAAAAAAAAAAAAAAAAAIB3A0BAAAGveg7oAAAAAElFTkSuQmCC");

        public Stream GetGamerPicture() => new MemoryStream(sPicture, false);
    }
}
