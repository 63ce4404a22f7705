/*
 * Builds a home planet that holds ships, takes hits from enemy fleets and can raise a temporary
 * shield. The constructor loads the model mesh and creates the collision circle, health and shield
 * bars, shield sprite and ship-count label, all attached to this object. AddToManagers must run
 * before Activity, because it creates the scene object that Rotate updates every frame. Battle
 * resolves incoming fleets: friendly ships join the garrison, while hostile ships are absorbed
 * first by the shield, then by the garrison, and any remainder reaches the health bar. Activity
 * grows the garrison on a timer, and Pause/UnPause shift that timer so paused time is not counted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Instructions;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Rumble;
using ZenriTec.Sounds;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.SunBurn;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using ZenriTec.Objects.Font;

namespace ZenriTec.Objects.Game
{
    public class Homeworld : PositionedObject, IPausable
    {
        private bool _isPaused;
        private SceneObject mModel;
        /// <summary>
        /// Only the mesh is loaded here; the SceneObject that renders it (mModel) is built from it
        /// in AddToManagers.
        /// </summary>
        private readonly Model mModelMsh;
        private float mYAngle;
        /// <summary>
        /// Also serves as the planet's scale: setScale and GetScale read and write this radius.
        /// </summary>
        private readonly Circle mCollisionShape;
        private readonly Text mCurrentShipsLabel;

        private int mMaxHealth;
        private int mCurrentHealth;
        private readonly EnergyBar mHealthBar;

        private readonly Sprite mShield;
        private bool mShieldActive;
        private int mShieldEnergy;
        private ShieldType mActiveShieldType;
        private readonly EnergyBar mShieldBar;

        private readonly List<Layer> mLayers;

        private int mTechLevel;
        private Player mOwner;

        private int mCurrentShipCount;
        /// <summary>
        /// Upper bound for the garrison, enforced by UpdateShipCount and checked before each
        /// automatic growth step.
        /// </summary>
        private int mMaxShips = 500;

        /// <summary>
        /// Zero means no growth has happened yet, so the first Activity call with AutoGrow on adds
        /// ships at once.
        /// </summary>
        private double mLastShipUpdate;
        private double mShipGrowInterval = 1.0f;
        /// <summary>
        /// With the defaults of 2 ships every 1.0 s the garrison grows by about 120 ships per
        /// minute until it reaches mMaxShips.
        /// </summary>
        private int mShipGrowthRate = 2;
        private bool mAutoGrow;

        /// <summary>
        /// Degrees added per elapsed millisecond in Rotate.
        /// </summary>
        private float mYRotationVelocity = .02f;

        public Homeworld(string model, int maxHealth, int currentHealth, string contentManagerName, List<Layer> layers)
        {
            mLayers = layers;

            // The mesh comes from the SunBurn content manager, not from contentManagerName, which
            // is used only for the sprite textures.
            mModelMsh = SunBurnManager.Instance.CM.Load<Model>(model);

            mCollisionShape = new Circle();
            mCollisionShape.AttachTo(this, false);
            mCollisionShape.Radius = 2.2f;
            mCollisionShape.Visible = false;

            mMaxHealth = maxHealth;
            mCurrentHealth = currentHealth;
            // The bar starts from the constructor's maxHealth and currentHealth and sits below the
            // planet (RelativeY = -3).
            mHealthBar = new EnergyBar("Content\\sprite\\barEmpty", "Content\\sprite\\barFull", 100, 20, mMaxHealth, mCurrentHealth, new Vector3(1f, .2f, .2f),
                true, true, true, contentManagerName);
            mHealthBar.RelativeY = -3f;
            mHealthBar.ParentRotationChangesRotation = false;

            mShield = new Sprite();
            mShield.Texture =
                FlatRedBallServices.Load<Texture2D>("Content\\sprite\\shieldGreen",
                                                    contentManagerName);

            // The shield bar is created with 50 points and stays hidden until enableShield shows
            // it.
            mShieldBar = new EnergyBar("Content\\sprite\\barEmpty", "Content\\sprite\\barFull", 
                60, 5, 50, 50, new Vector3(.2f, 1f, .2f), false, false, false, contentManagerName);
            mShieldBar.RelativeY = 3f;
            mShieldBar.ParentRotationChangesRotation = false;
            mShieldBar.AttachTo(this, false);

            mShield.AttachTo(this, false);
            mShield.ScaleX = mShield.ScaleY = 2.5f;
            mShield.ParentRotationChangesRotation = false;
            // The shield sprite follows the planet's position but ignores its rotation in both
            // angle and offset.
            mShield.ParentRotationChangesPosition = false;
            mShield.Visible = false;

            mHealthBar.AttachTo(this, false);

            #region text labels

            mCurrentShipsLabel = new Text();
            // Passing true keeps the label's current position as its relative offset; the count is
            // shown at 0 until ships arrive.
            mCurrentShipsLabel.AttachTo(this, true);
            mCurrentShipsLabel.ParentRotationChangesRotation = false;
            mCurrentShipsLabel.AdjustPositionForPixelPerfectDrawing = true;
            mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
            mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();
            mCurrentShipsLabel.HorizontalAlignment = HorizontalAlignment.Center;
            mCurrentShipsLabel.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mCurrentShipsLabel.SetColor(1f, 1f, 1f);

            #endregion
        }

        public void AddToManagers()
        {
            // The world matrix starts as a pure translation to the current position; Rotate
            // replaces it every frame afterwards.
            this.mModel = new SceneObject(this.mModelMsh)
                              {
                                  UpdateType = UpdateType.Automatic,
                                  World = Matrix.CreateTranslation(base.X, base.Y, base.Z)
                              };

            SpriteManager.AddPositionedObject(this);

            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(this.mModel);

            mHealthBar.AddToManagers();
            mShieldBar.AddToManagers();

            SpriteManager.AddSprite(mShield);
            // Reads mLayers[2] here rather than in the constructor, so the list needs at least
            // three layers by the time this runs.
            SpriteManager.AddToLayer(mShield, mLayers[2]);

            TextManager.AddText(mCurrentShipsLabel, mLayers[2]);
        }

        /// <summary>
        /// Changes only the collision radius; the model and sprites keep their size.
        /// </summary>
        public void setScale(float x)
        {
            mCollisionShape.Radius = x;
        }

        public float GetScale()
        {
            return mCollisionShape.Radius;
        }

        /// <summary>
        /// A fleet from the same owner reinforces the planet and returns before any explosion;
        /// every hostile fleet ends with an explosion at the fleet's position.
        /// </summary>
        public void Battle(Fleet f)
        {
            if (f.Owner == mOwner)
            {
                UpdateShipCount(f.ShipCount);

                return;
            }

            if (mShieldActive)
            {
                mOwner.AddRumbleFx(RumbleFxType.SmallShieldHit);

                // The shield absorbs the whole fleet first. For example, 20 energy hit by 30 ships
                // leaves -10, and those 10 carry over to the garrison.
                mShieldEnergy -= f.ShipCount;
                // Copied before disableShield resets mShieldEnergy to 0, so the overflow is not
                // lost.
                int tempShieldEnergy = mShieldEnergy;

                // The bar is reduced by the full fleet size, even when that is more than the
                // energy that was left.
                mShieldBar.Update(-f.ShipCount);

                if (mShieldEnergy <= 0)
                {
                    disableShield();
                }

                int tempShipCount = tempShieldEnergy;

                // Continuing the example, a garrison of 4 gives 4 + (-10) = -6. The garrison is
                // clamped to 0 and 6 points go to the health bar. With no garrison, all 10
                // overflow points reach the health bar.
                if (tempShieldEnergy < 0 && mCurrentShipCount > 0)
                {
                    tempShipCount = mCurrentShipCount + tempShieldEnergy;
                    UpdateShipCount(tempShieldEnergy);
                }

                if (tempShipCount < 0)
                {
                    FXManager.Instance.AddFlyText(tempShipCount.ToString(), new Vector3(Position.X, Position.Y + 1.5f, Position.Z + 0.1f),
                                                  new Vector3(255, 0, 0), 1f, -.3f, .85f);

                    mHealthBar.Update(tempShipCount);
                }
            }
            else
            {
                // Without a shield the fleet hits the garrison directly. For example, 10 ships
                // against a 30-ship fleet gives -20, so the garrison drops to 0 and the health bar
                // loses 20. If the garrison already held 0, the full -30 is applied.
                int tempShipCount = -f.ShipCount;

                if (mCurrentShipCount > 0)
                {
                    tempShipCount = mCurrentShipCount - f.ShipCount;
                    UpdateShipCount(-f.ShipCount);
                }

                if (tempShipCount < 0)
                {
                    mOwner.AddRumbleFx(RumbleFxType.SmallPlanetHit);

                    FXManager.Instance.AddFlyText(tempShipCount.ToString(), new Vector3(Position.X, Position.Y + 1.5f, Position.Z + 0.1f),
                                                  new Vector3(255, 0, 0), 1f, -.3f, .85f);

                    mHealthBar.Update(tempShipCount);
                }
            }

            FXManager.Instance.AddExplosion(ExplosionType.SmallSprite, f.Position);
        }

        public void UpdateShipCount(int count)
        {
            // Positive counts reinforce and negative counts remove ships. The result is clamped to
            // [0, mMaxShips] and the label is refreshed.
            mCurrentShipCount += count;

            if (mCurrentShipCount > mMaxShips)
            {
                mCurrentShipCount = mMaxShips;
            }
            else if (mCurrentShipCount < 0)
            {
                mCurrentShipCount = 0;
            }
            this.mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();
            this.mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
        }

        /// <summary>
        /// Only Kinetic and Energy set a tint. Any other type keeps the sprite's previous color
        /// while still turning the shield on.
        /// </summary>
        public void enableShield(ShieldType type, int energy)
        {
            switch (type)
            {
                case ShieldType.Kinetic:
                    mShield.Red = 0.7f;
                    mShield.Green = 0.2f;
                    mShield.Blue = 0.0f;
                    break;
                case ShieldType.Energy:
                    mShield.Red = 0.2f;
                    mShield.Green = 1.0f;
                    mShield.Blue = 0.1f;
                    break;
            }

            SoundManager.Instance.PlaySoundFx("SFX033", true);
            mOwner.AddRumbleFx(RumbleFxType.ShieldUp);

            mShield.ColorOperation = ColorOperation.Add;
            mActiveShieldType = type;
            mShieldActive = true;
            // The energy argument sets the absorb capacity, while the bar below is always raised
            // by 50 regardless of it.
            mShieldEnergy = energy;
            mShield.Visible = true;

            mShieldBar.Update(50);
            mShieldBar.Visible = true;
            mShieldBar.ShowCurrentPoints = false;
            mShieldBar.ShowPercentage = false;
        }

        public void disableShield()
        {
            // The guard makes repeated calls harmless, so Battle can call this whenever energy
            // falls to zero or below.
            if (mShieldActive)
            {
                mActiveShieldType = ShieldType.None;
                mShieldActive = false;
                mShieldEnergy = 0;
                mShield.Visible = false;
                mShieldBar.Visible = false;

                // For an AI owner, records the time the shield fell on its SimpleAI, so the AI
                // behaviour must be a SimpleAI.
                if (mOwner.Type == PlayerType.AI)
                {
                    ((AI.SimpleAI) mOwner.AIBehaviour).MissileShieldWentDown = TimeManager.CurrentTime;
                }

                SoundManager.Instance.PlaySoundFx("SFX001", true);
            }
        }

        public void Activity()
        {
            if (mAutoGrow)
            {
                // Growth happens on the first call or once more than mShipGrowInterval seconds
                // have passed since the last step, and only while below mMaxShips.
                if (mLastShipUpdate == 0f || TimeManager.CurrentTime - mLastShipUpdate > mShipGrowInterval)
                {
                    if (mCurrentShipCount < mMaxShips)
                    {
                        mLastShipUpdate = TimeManager.CurrentTime;
                        mCurrentShipCount += mShipGrowthRate;

                        mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();
                        mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
                    }
                }
            }

            // Runs every frame whether or not ships grew; it needs mModel from AddToManagers.
            Rotate();
        }

        public int MaxHealth
        {
            get { return mMaxHealth; }
            set { mMaxHealth = value; }
        }

        public int CurrentHealth
        {
            get { return mCurrentHealth; }
            set { mCurrentHealth = value; }
        }

        public EnergyBar HealthBar
        {
            get { return mHealthBar; }
        }

        public Circle CollisionShape
        {
            get { return mCollisionShape; }
        }

        public bool ShieldActive
        {
            get { return mShieldActive; }
            set { mShieldActive = value; }
        }

        public int ShieldEnergy
        {
            get { return mShieldEnergy; }
            set { mShieldEnergy = value; }
        }

        public ShieldType ActiveShieldType
        {
            get { return mActiveShieldType; }
            set { mActiveShieldType = value; }
        }

        public int TechLevel
        {
            get { return mTechLevel; }
            set { mTechLevel = value; }
        }

        public Player Owner
        {
            get { return mOwner; }
            set { mOwner = value; }
        }

        public double ShipGrowInterval
        {
            get { return mShipGrowInterval; }
            set { mShipGrowInterval = value; }
        }


        public int CurrentShips
        {
            get { return mCurrentShipCount; }
            set { mCurrentShipCount = value; }
        }

        public int MaxShips
        {
            get { return mMaxShips; }
            set { mMaxShips = value; }
        }

        public bool AutoGrow
        {
            get { return mAutoGrow; }
            set { mAutoGrow = value; }
        }

        public SceneObject Model
        {
            get { return mModel; }
            set { mModel = value; }
        }

        private void Rotate()
        {
            // Adds the elapsed milliseconds times the velocity, in degrees. At 16 ms and 0.02 that
            // is 0.32° per frame, about 20° per second.
            mYAngle += TimeManager.LastUpdateGameTime.ElapsedGameTime.Milliseconds*mYRotationVelocity;
            this.mModel.World = Matrix.CreateRotationY(MathHelper.ToRadians(mYAngle)) *
                                Matrix.CreateTranslation(base.X, base.Y, base.Z);
        }

        public float YRotationVelocity
        {
            get { return mYRotationVelocity; }
            set { mYRotationVelocity = value; }
        }

        public int ShipGrowthRate
        {
            get { return mShipGrowthRate; }
            set { mShipGrowthRate = value; }
        }

        /// <summary>
        /// Removes from the managers everything this object created or registered, including the
        /// collision circle.
        /// </summary>
        public void Destroy()
        {
            SpriteManager.RemoveSprite(mShield);

            mHealthBar.Destroy();
            mShieldBar.Destroy();
            SpriteManager.RemovePositionedObject(this);

            SunBurnManager.Instance.SceneInterface.ObjectManager.Remove(mModel);
            ShapeManager.Remove(mCollisionShape);

            TextManager.RemoveText(mCurrentShipsLabel);
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void UnPause(double diff)
        {
            isPaused = false;
            // Moves the last growth time forward by the paused duration. A step at 10 s followed
            // by a 5 s pause is treated as a step at 15 s.
            mLastShipUpdate += diff;
        }

        public bool isPaused
        {
            get { return _isPaused; }
            set { _isPaused = value; }
        }

        public EnergyBar ShieldBar
        {
            get { return mShieldBar; }
        }
    }
}
