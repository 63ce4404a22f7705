/*
 * Holds a multiplayer level's display data and a fixed setup sequence. The display data is the
 * name, description, thumbnail sprite, and the names of the light rig, environment, background
 * material and music. Init stores the game screen and then calls four virtual hooks that do
 * nothing here, so subclasses supply the actual homeworlds, satellites, players and schmoks.
 * LevelUp and LevelDown are likewise empty hooks.
 */
using ZenriTec.Screens.Levels;
using ZenriTec.Screens.Multiplayer;
using FlatRedBall;
using Microsoft.Xna.Framework;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Satellites;

namespace ZenriTec.Objects.Multiplayer {
    public class MpLevelDescription {
        #region Fields/Propeties

        protected string mName;
        protected string mDescription;
        protected Sprite mThumb;

        protected string mLightRigName;
        protected string mEnvironmentName;
        protected string mBackGroundMaterialName;
        protected string mBgMusicName;

        protected MpGameScreen mGs;

        public string Name {
            get { return mName; }
            set { mName = value; }
        }

        public string Description {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public Sprite Thumb {
            get { return mThumb; }
            set { mThumb = value; }
        }

        public string LightRigName {
            get { return mLightRigName; }
            set { mLightRigName = value; }
        }

        public string EnvironmentName {
            get { return mEnvironmentName; }
            set { mEnvironmentName = value; }
        }

        public string BackGroundMaterialName {
            get { return mBackGroundMaterialName; }
            set { mBackGroundMaterialName = value; }
        }

        public string BgMusicName {
            get { return mBgMusicName; }
            set { mBgMusicName = value; }
        }

        #endregion

        public MpLevelDescription() {
        }

        protected virtual void InitHomeworlds() {
        }

        protected virtual void InitSatellites() {
        }

        protected virtual void InitPlayers() {
        }

        protected virtual void InitSchmoks() {
        }

        /// <summary>
        /// The screen is stored before any hook runs, so overrides can use mGs. The hooks always
        /// run homeworlds, satellites, players, then schmoks, so a later override sees whatever
        /// earlier ones built.
        /// </summary>
        public void Init(MpGameScreen gs) {
            mGs = gs;
            this.InitHomeworlds();
            this.InitSatellites();
            this.InitPlayers();
            this.InitSchmoks();
        }

        public virtual void LevelUp(Player player) {
        }

        public virtual void LevelDown(Player player) {
        }
    }
}
