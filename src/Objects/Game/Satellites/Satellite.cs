/*
 * Runs one capturable satellite in the game: a spinning 3D model with a hidden collision circle
 * and a text label showing its ship count, owned by a player or neutral. The constructor loads the
 * mesh and builds the circle and label, but the scene model exists only after AddToManagers, so
 * that must run before Battle, Activity or Destroy. Battle settles an arriving fleet by
 * reinforcing, subtracting or capturing, and retints the model on capture. Activity applies the
 * satellite's timed effect by type (ship growth, energy or healing) and then spins the model.
 * Pause and UnPause shift the timers so paused time does not count.
 */
using System.Collections.Generic;
using ZenriTec.Awardments;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Font;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.SunBurn;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;
using Color = Microsoft.Xna.Framework.Color;

namespace ZenriTec.Objects.Game.Satellites
{
    /// <summary>
    /// Shared timers are measured in TimeManager.CurrentTime seconds.
    /// </summary>
    public class Satellite : PositionedObject, IPausable
    {
        #region Member Variables

        private readonly Model mModelMsh;
        private SceneObject mModel;
        /// <summary>
        /// Degrees per millisecond of game time, as used by Rotate.
        /// </summary>
        private float mYRotationVelocity;
        /// <summary>
        /// Accumulated Y rotation in degrees; never wrapped.
        /// </summary>
        private float mYAngle;
        private float mScale;
        private readonly Circle mCollisionShape;
        private readonly Text mCurrentShipsLabel;
        /// <summary>
        /// Needs at least three entries: index 2 holds the label, and the last entry is passed to
        /// the Medic unlock.
        /// </summary>
        private readonly List<Layer> mLayers;
        private Player mOwner;
        private int mTechBonus;
        private int mEnergyBonus;
        private double mNextEnergyTick;
        private int mCurrentShipCount;
        private int mMaxShipCount = 100;
        private double mShipGrowRate = 2;
        /// <summary>
        /// Zero means the satellite has never grown, which lets the first growth happen at once.
        /// </summary>
        private double mLastShipUpdate;
        private bool mGrowWhenNeutral;
        private int mShipGrowAmount = 2;
        private int mHealthBonus;
        private double mNextHealthTick;
        private SatelliteType mType;

        #endregion

        #region Constructor, Initialization, Public Methods

        public Satellite(
            SatelliteType satType, 
            int energyBonus, 
            int initialShipCount, 
            int growAmount, 
            double growRate, 
            int maxShipCount, 
            bool growWhenNeutral, 
            string model, 
            List<Layer> layers)
        {
            mCurrentShipCount = initialShipCount;
            mShipGrowRate = growRate;
            mShipGrowAmount = growAmount;
            mMaxShipCount = maxShipCount;
            mGrowWhenNeutral = growWhenNeutral;
            mEnergyBonus = energyBonus;
            // Starting both timers at the current time makes the first energy or heal tick fire on
            // the first Activity call once the satellite has an owner.
            mNextEnergyTick = mNextHealthTick = TimeManager.CurrentTime;
            mType = satType;
            mLayers = layers;

            mModelMsh = SunBurnManager.Instance.CM.Load<Model>(model);

            // mScale is still zero here, so the radius starts at 1 until setScale is called.
            mCollisionShape = new Circle {Radius = mScale + 1};
            mCollisionShape.AttachTo(this, false);
            mCollisionShape.Visible = false;

            mCurrentShipsLabel = new Text();
            mCurrentShipsLabel.AttachTo(this, true);
            // Keeps the label upright while the parent model spins.
            mCurrentShipsLabel.ParentRotationChangesRotation = false;
            mCurrentShipsLabel.AdjustPositionForPixelPerfectDrawing = true;
            mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
            mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();
            mCurrentShipsLabel.HorizontalAlignment = HorizontalAlignment.Center;
            mCurrentShipsLabel.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
        }

        /// <summary>
        /// Creates the scene model and registers everything with the engines; the World matrix set
        /// here is replaced by Rotate on every Activity call.
        /// </summary>
        public void AddToManagers()
        {
            mModel = new SceneObject(mModelMsh)
                         {
                             UpdateType = UpdateType.Dynamic,
                             World =
                                 Matrix.CreateScale(mScale) *
                                 Matrix.CreateTranslation(X, Y, Z)
                         };

            // Loaded models come from the content manager's cache and share effect instances, so
            // cloning keeps the emissive tint set in Battle from recoloring other satellites that
            // use the same mesh.
            foreach (RenderableMesh m in mModel.RenderableMeshes)
                m.Effect = m.Effect.Clone();

            SpriteManager.AddPositionedObject(this);

            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mModel);

            TextManager.AddText(mCurrentShipsLabel, mLayers[2]);
        }

        /// <summary>
        /// Keeps the collision radius one unit larger than the model scale; the Scale property
        /// setter changes only mScale and leaves the radius alone.
        /// </summary>
        public void setScale(float x)
        {
            mScale = x;
            mCollisionShape.Radius = x + 1;
        }

        /// <summary>
        /// Returns the collision radius, not mScale: after setScale(2) this gives 3.
        /// </summary>
        public float GetScale()
        {
            return mCollisionShape.Radius;
        }

        /// <summary>
        /// A friendly fleet reinforces the satellite. A hostile fleet is subtracted, and if it
        /// outnumbers the defenders, the satellite changes hands with the surplus.
        /// </summary>
        public void Battle(Fleet f)
        {
            if (f.Owner == mOwner)
            {
                UpdateShipCount(f.ShipCount);
                return;
            }

            int previousShipCount = mCurrentShipCount;
            // Example: 10 defenders against 15 attackers gives diff -5, so the fleet's owner takes
            // the satellite with 5 ships; with 15 each, diff is 0, the count drops to 0 and the
            // owner stays.
            int diff = mCurrentShipCount - f.ShipCount;

            //we won the battle fully
            if (diff < 0)
            {
                // The previous owner is told before mOwner is overwritten.
                if (mOwner != null)
                    mOwner.UpdateSelector(this);

                mOwner = f.Owner;
                // The captured count is assigned directly, without the clamp to mMaxShipCount that
                // UpdateShipCount applies.
                mCurrentShipCount = -diff;
                mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();

                if (mOwner != null)
                {
                    // Tint marks the owner: red for Players[0], blue for any other player, black
                    // for no owner.
                    if (mOwner == PlayerManager.Instance.Players[0])
                    {
                        foreach (RenderableMesh m in mModel.RenderableMeshes)
                        {
                            if (m.Effect is BaseMaterialEffect)
                                (m.Effect as BaseMaterialEffect).EmissiveColor = new Vector3(1, 0, 0);
                        }
                    }
                    else
                    {
                        foreach (RenderableMesh m in mModel.RenderableMeshes)
                        {
                            if (m.Effect is BaseMaterialEffect)
                                (m.Effect as BaseMaterialEffect).EmissiveColor = new Vector3(0, 0, 1);
                        }
                    }
                }
                else
                {
                    foreach (RenderableMesh m in mModel.RenderableMeshes)
                    {
                        if (m.Effect is BaseMaterialEffect)
                            (m.Effect as BaseMaterialEffect).EmissiveColor = new Vector3(0, 0, 0);
                    }
                }

                mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
            }
            else
                UpdateShipCount(-f.ShipCount);

            // No explosion is shown when the satellite had no ships to defend with.
            if (previousShipCount > 0)
                FXManager.Instance.AddExplosion(ExplosionType.SmallSprite, f.Position);
        }

        /// <summary>
        /// Adds a signed delta and clamps the result to 0..mMaxShipCount, e.g. 95 + 10 with max 100
        /// gives 100, and 3 - 8 gives 0, then refreshes the label.
        /// </summary>
        public void UpdateShipCount(int count)
        {
            mCurrentShipCount += count;

            if (mCurrentShipCount > mMaxShipCount)
                mCurrentShipCount = mMaxShipCount;
            else if (mCurrentShipCount < 0)
                mCurrentShipCount = 0;

            mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();
            mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
        }

        /// <summary>
        /// Each satellite type has its own timer, and only the branch for mType runs; rotation
        /// happens on every call whatever the type.
        /// </summary>
        public void Activity()
        {
            switch (mType)
            {
                case SatelliteType.Ship:
                    // Grows when owned, or when neutral with mGrowWhenNeutral set. Growth happens
                    // at once the first time, then only after more than mShipGrowRate seconds, and
                    // only while below the cap.
                    if ((mOwner != null || (mOwner == null && mGrowWhenNeutral)) && 
                        (mLastShipUpdate == 0 || TimeManager.CurrentTime - mLastShipUpdate > mShipGrowRate) &&
                        mCurrentShipCount < mMaxShipCount)

                    {
                        mLastShipUpdate = TimeManager.CurrentTime;
                        mCurrentShipCount += mShipGrowAmount;

                        // Example: with amount 2 and max 100, a count of 99 becomes 101 and is
                        // clamped to 100.
                        if (mCurrentShipCount >= mMaxShipCount)
                            mCurrentShipCount = mMaxShipCount;
                        else if (mCurrentShipCount < 0)
                            mCurrentShipCount = 0;

                        // The floating "+N" text is shown only to non-AI owners.
                        if (mOwner != null && mOwner.Type != PlayerType.AI)
                            FXManager.Instance.AddFlyText("+" + mShipGrowAmount, new Vector3(Position.X, Position.Y + 1.5f, Position.Z + 0.1f), new Vector3(0, 255, 0), 1, -0.3f, 0.85f);

                        mCurrentShipsLabel.DisplayText = mCurrentShipCount.ToString();
                        mCurrentShipsLabel.SetPixelPerfectScale(SpriteManager.Camera);
                    }
                    break;
                case SatelliteType.Energy:
                    // Grants energy only when the owner has a CB; unlike the other branches, the
                    // fly text appears whatever the owner type.
                    if (mOwner != null && mOwner.CB != null)
                    {
                        if (TimeManager.CurrentTime >= mNextEnergyTick)
                        {
                            mOwner.CB.EnergyBar.Update(mEnergyBonus);

                            FXManager.Instance.AddFlyText("+" + mEnergyBonus, new Vector3(Position.X, Position.Y + 1.5f, Position.Z + 0.1f), new Vector3(0, 255, 0), 1, -0.3f, 0.85f);

                            // Energy and healing both tick on a fixed five-second interval rather
                            // than a configurable rate.
                            mNextEnergyTick = TimeManager.CurrentTime + 5;
                        }
                    }
                    break;
                case SatelliteType.Heal:
                    if (mOwner != null)
                    {
                        if (TimeManager.CurrentTime >= mNextHealthTick)
                        {
                            bool awardHealerAwardment = false;

                            // The Medic awardment needs Players[0] to own the satellite,
                            // Players[1] to be AI, and the home planet to be below full health
                            // before this heal.
                            if (mOwner == PlayerManager.Instance.Players[0] &&
                                PlayerManager.Instance.Players[1].Type == PlayerType.AI &&
                                mOwner.HomePlanet.HealthBar.Current < mOwner.HomePlanet.HealthBar.Max)
                            {
                                awardHealerAwardment = true;
                            }

                            mOwner.HomePlanet.HealthBar.Update(mHealthBonus);

                            if (mOwner.Type != PlayerType.AI)
                                FXManager.Instance.AddFlyText("+" + mHealthBonus, new Vector3(Position.X, Position.Y + 1.5f, Position.Z + 0.1f), new Vector3(0, 255, 0), 1, -0.3f, 0.85f);

                            // The unlock fires only when this heal brings health exactly to max.
                            if (awardHealerAwardment && mOwner.HomePlanet.HealthBar.Current == mOwner.HomePlanet.HealthBar.Max)
                                AwardmentManager.Instance.Unlock(AwardmentId.Medic, true, mLayers[mLayers.Count - 1]);

                            mNextHealthTick = TimeManager.CurrentTime + 5;
                        }
                    }
                    break;
            }

            Rotate();
        }

        /// <summary>
        /// Unregisters from every manager; mModel must already exist, so AddToManagers has to have
        /// run.
        /// </summary>
        public void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Remove(mModel);
            // The effects cloned in AddToManagers belong to this satellite alone.
            foreach (RenderableMesh m in mModel.RenderableMeshes)
                m.Effect.Dispose();
            ShapeManager.Remove(mCollisionShape);
            TextManager.RemoveText(mCurrentShipsLabel);
        }

        private void Rotate()
        {
            // Example: a 16 ms frame at 0.05 degrees per millisecond adds 0.8 degrees.
            mYAngle += TimeManager.LastUpdateGameTime.ElapsedGameTime.Milliseconds*mYRotationVelocity;

            // Scale, then Y rotation, then translation, so the model spins in place around its own
            // centre at the satellite's position.
            mModel.World =
                                 Matrix.CreateScale(mScale) *
                                 Matrix.CreateRotationY(MathHelper.ToRadians(mYAngle)) *
                                 Matrix.CreateTranslation(X, Y, Z);
        }

        /// <summary>
        /// Only sets the flag; the timers are adjusted later in UnPause.
        /// </summary>
        public void Pause()
        {
            isPaused = true;
        }

        /// <summary>
        /// diff is the paused duration in seconds; adding it to each timer makes pending ticks fire
        /// as late as they would have without the pause. A never-grown satellite's zero
        /// mLastShipUpdate also becomes diff, so its first growth then waits for the normal
        /// interval.
        /// </summary>
        public void UnPause(double diff)
        {
            isPaused = false;
            mNextEnergyTick += diff;
            mNextHealthTick += diff;
            mLastShipUpdate += diff;
        }

        #endregion

        #region Properties

        public Circle CollisionShape
        {
            get { return mCollisionShape; }
        }

        /// <summary>
        /// Setting the owner here does not retint the model or notify the previous owner, unlike a
        /// capture in Battle.
        /// </summary>
        public Player Owner
        {
            get
            {
                return mOwner;
            }
            set { mOwner = value; }
        }

        public int EnergyBonus
        {
            get { return mEnergyBonus; }
            set { mEnergyBonus = value; }
        }

        public int TechBonus
        {
            get { return mTechBonus; }
            set { mTechBonus = value; }
        }

        public double ShipGrowRate
        {
            get { return mShipGrowRate; }
            set { mShipGrowRate = value; }
        }

        /// <summary>
        /// The setter bypasses the clamp and does not refresh the label.
        /// </summary>
        public int CurrentShipCount
        {
            get { return mCurrentShipCount; }
            set { mCurrentShipCount = value; }
        }

        public int MaxShipCount
        {
            get { return mMaxShipCount; }
            set { mMaxShipCount = value; }
        }

        public bool GrowWhenNeutral
        {
            get { return mGrowWhenNeutral; }
            set { mGrowWhenNeutral = value; }
        }

        public SatelliteType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public int ShipGrowAmount
        {
            get { return mShipGrowAmount; }
            set { mShipGrowAmount = value; }
        }

        public SceneObject Model
        {
            get { return mModel; }
            set { mModel = value; }
        }

        public float YRotationVelocity
        {
            get { return mYRotationVelocity; }
            set { mYRotationVelocity = value; }
        }

        public float Scale
        {
            get { return mScale; }
            set { mScale = value; }
        }

        public int HealthBonus
        {
            get { return mHealthBonus; }
            set { mHealthBonus = value; }
        }

        public double NextHealthTick
        {
            get { return mNextHealthTick; }
            set { mNextHealthTick = value; }
        }

        public bool isPaused
        {
            get; set;
        }

        #endregion

    }
}
