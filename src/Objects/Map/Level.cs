/*
 * Holds one selectable level as a positioned object carrying a 3D model. The constructor only
 * loads the mesh. AddToManagers wraps that mesh in a SunBurn scene object placed at the current X,
 * Y and Z, and registers both the level and the scene object. Rotate and Destroy then work on that
 * scene object, so AddToManagers must run first. The rest is plain menu data read and written
 * through properties.
 */
using System.Collections.Generic;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenriTec.SunBurn;
using FlatRedBall;

namespace ZenriTec.Objects.Map {
    /// <summary>
    /// Using Position.X for x-axis
    ///       Position.Y for y-axis
    ///       Position.Z for z-axis
    /// </summary>
    public class Level : PositionedObject {
        /// <summary>
        /// Mesh loaded once in the constructor through SunBurnManager's content manager; each
        /// AddToManagers call builds a new scene object from it.
        /// </summary>
        private readonly Model mModelMsh;
        /// <summary>
        /// Stays null until AddToManagers runs, so calling Rotate or Destroy before that works on
        /// no scene object.
        /// </summary>
        private SynapseGaming.LightingSystem.Rendering.SceneObject mModel;

        /// <summary>
        /// Accumulated spin in degrees; Rotate converts it to radians only when building the world
        /// matrix.
        /// </summary>
        private float mYAngle;
        /// <summary>
        /// Degrees added per elapsed millisecond. At 0.02 and a 16 ms frame, Rotate adds 0.32
        /// degrees, about 20 degrees per second.
        /// </summary>
        private float mYRotationVelocity = 0.02f;
        private bool mSelected;
        private bool mLocked;
        private bool mTrialLock;
        private string mScreenName;
        private string mLevelName;
        private string mDescription;
        private double mTopTime;
        private string mTopPlayer;

        private readonly List<Layer> mLayers;

        public Level(string screenName, string model, bool locked, List<Layer> layers) {
            mLayers = layers;

            mScreenName = screenName;
            mLocked = locked;
            // TopPlayer starts as the text "none" rather than null.
            mTopPlayer = "none";
            mModelMsh = SunBurnManager.Instance.CM.Load<Model>(model);
        }

        public void AddToManagers() {
            if (mLocked){
                // Locked is read only here, so changing it after AddToManagers leaves the current
                // effect in place until a new scene object is built. A locked level gets the
                // wireframe effect and the screen name.
                mModel = new SynapseGaming.LightingSystem.Rendering.SceneObject(mModelMsh, SunBurnManager.Instance.WireFrameFx, mScreenName) {
                    UpdateType = SynapseGaming.LightingSystem.Core.UpdateType.SceneChange,
                    World = Matrix.CreateTranslation(X, Y, Z)
                };
            }else{
                mModel = new SynapseGaming.LightingSystem.Rendering.SceneObject(mModelMsh) {
                    UpdateType = SynapseGaming.LightingSystem.Core.UpdateType.SceneChange,
                    World = Matrix.CreateTranslation(X, Y, Z)
                };
            }

            // The level goes to SpriteManager and the model goes to SunBurn's object manager;
            // Destroy removes both.
            SpriteManager.AddPositionedObject(this);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mModel);
        }

        public void Destroy() {
            SpriteManager.RemovePositionedObject(this);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Remove(mModel);
        }

        public void Rotate() {
            mYAngle += TimeManager.LastUpdateGameTime.ElapsedGameTime.Milliseconds * mYRotationVelocity;
            // The Y rotation is applied first and the translation second, so the model spins about
            // its own origin before moving to X, Y, Z. This is also where a changed position
            // reaches the model.
            mModel.World = Matrix.CreateRotationY(MathHelper.ToRadians(mYAngle)) * Matrix.CreateTranslation(X, Y, Z);
        }

        public bool Selected {
            get { return mSelected; }
            set { mSelected = value; }
        }

        public bool Locked {
            get { return mLocked; }
            set { mLocked = value; }
        }

        public string ScreenName {
            get { return mScreenName; }
            set { mScreenName = value; }
        }

        public string LevelName {
            get { return mLevelName; }
            set { mLevelName = value; }
        }

        public string Description {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public double TopTime {
            get { return mTopTime; }
            set { mTopTime = value; }
        }

        public string TopPlayer {
            get { return mTopPlayer; }
            set { mTopPlayer = value; }
        }

        public bool TrialLock {
            get { return mTrialLock; }
            set { mTrialLock = value; }
        }

        public SynapseGaming.LightingSystem.Rendering.SceneObject Model {
            get { return mModel; }
            set { mModel = value; }
        }

        public float YRotationVelocity {
            get { return mYRotationVelocity; }
            set { mYRotationVelocity = value; }
        }
    }
}
