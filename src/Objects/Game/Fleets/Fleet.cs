/*
 * A fleet of ships owned by a player, flying in a straight line from a homeworld or satellite
 * toward a homeworld or satellite destination. The constructor builds its two coloured ship
 * sprites, a collision circle, a ship-count label, two engine anchors and a shield sprite.
 * AddToManagers and RemoveFromManagers register and unregister these with the engine's managers,
 * so one instance can be hidden and reused. Activity is meant to run each frame: it expires the
 * shield and emits thruster particles at the anchors. For both start position and heading, a
 * homeworld reference takes precedence over a satellite one.
 */
namespace ZenriTec.Objects.Game.Fleets
{
    #region Using directives ...

    using System;

    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math.Geometry;
    using FlatRedBall.Instructions;
    
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    using global::ZenriTec.Objects.Game;
    using global::ZenriTec.Objects.Font;
    using global::ZenriTec.Objects.Game.Satellites;
    using global::ZenriTec.Objects.Game.FX;
    using global::ZenriTec.Objects.Base;
    using global::ZenriTec.ParticleEngine;
    using global::ZenriTec.Sounds;
    using global::ZenriTec.Screens;
    
    #endregion

    public class Fleet : PositionedObject, IPoolable
    {

        /// <summary>
        /// Subtracted from the atan2 angle so that a sprite drawn pointing along +Y faces the
        /// direction of travel; atan2 is 0 along +X, so a target straight up (angle π/2) gives
        /// RotationZ 0.
        /// </summary>
        private const float mFacingOffset = MathHelper.PiOver2;

        private Homeworld mHwSource;
        private Satellite mSatSource; 

        private Satellite mSatDest;
        private Homeworld mHwDest;
        
        private int mShipCount;
        private Player mOwner;
        private float mSpeed = 1.0f;
        private bool mShieldActive;
        /// <summary>
        /// Seconds the shield stays up after enableShield, in the same units as
        /// TimeManager.CurrentTime.
        /// </summary>
        private double mShieldUptime = 5;
        /// <summary>
        /// Absolute time at which Activity turns the shield off; disableShield resets it to 0.
        /// </summary>
        private double mShieldDisableTime;
        /// <summary>
        /// Only one of the two ship sprites is visible at a time, chosen by whether the owner is
        /// the first player.
        /// </summary>
        private readonly Sprite mSpriteRed;
        private readonly Sprite mSpriteBlue;
        private readonly Sprite mShield;
        private readonly Circle mCollisionShape;
        private readonly Text mShipCountLabel;
        /// <summary>
        /// Invisible children that mark the engine positions for the thruster particles.
        /// </summary>
        private readonly PositionedObject mEngineAnchor1;
        private readonly PositionedObject mEngineAnchor2;

        /// <summary>
        /// cmName names the content manager that the textures are loaded into. Nothing is added to
        /// a manager here; AddToManagers must be called before the fleet is drawn or moved by the
        /// engine.
        /// </summary>
        public Fleet(Player owner, Homeworld hwSource, Satellite satSource, Homeworld hwDest, Satellite satDest, int shipCount, string cmName)
        {
            mOwner = owner;
            mHwSource = hwSource;
            mSatSource = satSource;
            mHwDest = hwDest;
            mSatDest = satDest;
            mShipCount = shipCount;

            mSpriteRed = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\shipRed", cmName) };
            mSpriteRed.AttachTo(this, false);
            // Scale is a half-extent: the texture size in pixels is converted to world units at
            // the sprite's depth, then halved twice, so the sprite shows at half its texture size.
            // A 64-pixel texture at 32 pixels per unit gives 0.5*64/32*0.5 = 0.5, one world unit
            // across.
            mSpriteRed.ScaleX = 0.5f*mSpriteRed.Texture.Width/SpriteManager.Camera.PixelsPerUnitAt(mSpriteRed.Z)*0.5f;
            mSpriteRed.ScaleY = 0.5f*mSpriteRed.Texture.Height/SpriteManager.Camera.PixelsPerUnitAt(mSpriteRed.Z)*0.5f;

            mSpriteBlue = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\shipBlue", cmName) };
            mSpriteBlue.AttachTo(this, false);
            mSpriteBlue.ScaleX = 0.5f*mSpriteBlue.Texture.Width/SpriteManager.Camera.PixelsPerUnitAt(mSpriteBlue.Z)*0.5f;
            mSpriteBlue.ScaleY = 0.5f*mSpriteBlue.Texture.Height/SpriteManager.Camera.PixelsPerUnitAt(mSpriteBlue.Z)*0.5f;

            mCollisionShape = new Circle();
            mCollisionShape.AttachTo(this, false);
            // The radius takes the larger half-extent of the red sprite, so the circle covers the
            // sprite's longer side; setScale keeps the same rule.
            mCollisionShape.Radius = mSpriteRed.ScaleX > mSpriteRed.ScaleY
                                         ? mSpriteRed.ScaleX
                                         : mSpriteRed.ScaleY;
            // Hidden so it serves collision checks through CollisionShape without being drawn.
            mCollisionShape.Visible = false;


            // If neither source is set, the fleet keeps its current position.
            if (mHwSource != null)
            {
                X = mHwSource.X;
                Y = mHwSource.Y;
            }
            else if(mSatSource != null)
            {
                X = mSatSource.X;
                Y = mSatSource.Y;
            }

            if (mHwDest != null)
            {
                // Velocity is the unit vector toward the destination times mSpeed, so the fleet
                // moves at mSpeed regardless of distance. The heading is set once here and changes
                // only when UpdateDirection is called.
                RotationZ = (float)Math.Atan2(mHwDest.Y - Y, mHwDest.X - X) - mFacingOffset;

                Velocity = Vector3.Normalize(mHwDest.Position - Position)*mSpeed;
            }
            else if (mSatDest != null)
            {
                RotationZ = (float)Math.Atan2(mSatDest.Y - Y, mSatDest.X - X) - mFacingOffset;

                Velocity = Vector3.Normalize(mSatDest.Position - Position)*mSpeed;
            }

            // ParentRotationChangesRotation is false so the ship count stays upright while the
            // fleet turns.
            mShipCountLabel = new Text()
                                  {
                                      ParentRotationChangesRotation = false,
                                      AdjustPositionForPixelPerfectDrawing = true,
                                  };
            mShipCountLabel.SetPixelPerfectScale(SpriteManager.Camera);
            mShipCountLabel.DisplayText = mShipCount.ToString();
            mShipCountLabel.HorizontalAlignment = HorizontalAlignment.Center;
            mShipCountLabel.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mShipCountLabel.SetColor(1,1,1);
            mShipCountLabel.RelativeY = -1;

            // The first player in PlayerManager gets the red sprite; any other owner, including
            // null, gets the blue one.
            if (mOwner == PlayerManager.Instance.Players[0])
            {
                mSpriteRed.Visible = true;
                mSpriteBlue.Visible = false;
            }
            else
            {
                mSpriteRed.Visible = false;
                mSpriteBlue.Visible = true;
            }

            mEngineAnchor1 = new PositionedObject();
            //invisible child
            mEngineAnchor1.AttachTo(this, false);

            mEngineAnchor2 = new PositionedObject();
            //invisible child
            mEngineAnchor2.AttachTo(this, false);
            
            // The shield ignores the parent's rotation for both orientation and position, so it
            // stays centred and unrotated. It starts hidden until enableShield is called.
            mShield = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\shieldGreen", cmName) };
            mShield.AttachTo(this, false);
            mShield.ParentRotationChangesRotation = false;
            mShield.ParentRotationChangesPosition = false;
            mShield.Visible = false;
        }

        #region IPoolable Members

        /// <summary>
        /// Attachments and label settings are reapplied on each call, so a reused fleet returns to
        /// the same state as a new one, showing the current mShipCount.
        /// </summary>
        public void AddToManagers()
        {
            SpriteManager.AddPositionedObject(this);
            
            SpriteManager.AddSprite(mSpriteRed);
            mSpriteRed.AttachTo(this, false);
            
            SpriteManager.AddSprite(mSpriteBlue);
            mSpriteBlue.AttachTo(this, false);
            
            TextManager.AddText(mShipCountLabel);
            mShipCountLabel.AttachTo(this, false);
            mShipCountLabel.ParentRotationChangesRotation = false;
            mShipCountLabel.AdjustPositionForPixelPerfectDrawing = true;
            mShipCountLabel.SetPixelPerfectScale(SpriteManager.Camera);
            mShipCountLabel.DisplayText = mShipCount.ToString();
            mShipCountLabel.HorizontalAlignment = HorizontalAlignment.Center;
            mShipCountLabel.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mShipCountLabel.SetColor(1, 1, 1);
            mShipCountLabel.RelativeY = -1;

            // The anchors sit 0.75 units to either side of the centre and 0.2 units back in local
            // space, so they turn with the fleet.
            SpriteManager.AddPositionedObject(mEngineAnchor1);
            mEngineAnchor1.AttachTo(this, false);
            mEngineAnchor1.RelativeX = -0.75f;
            mEngineAnchor1.RelativeY = -0.2f;

            SpriteManager.AddPositionedObject(mEngineAnchor2);
            mEngineAnchor2.AttachTo(this, false);
            mEngineAnchor2.RelativeX = 0.75f;
            mEngineAnchor2.RelativeY = -0.2f;

            SpriteManager.AddSprite(mShield);
            mShield.AttachTo(this, false);
        }

        /// <summary>
        /// Undoes AddToManagers so the fleet stops being drawn and updated, while its child objects
        /// stay alive for reuse.
        /// </summary>
        public void RemoveFromManagers()
        {
            SpriteManager.RemovePositionedObject(this);

            SpriteManager.RemoveSprite(mSpriteRed);
            SpriteManager.RemoveSprite(mSpriteBlue);

            ShapeManager.Remove(mCollisionShape);

            TextManager.RemoveText(mShipCountLabel);

            SpriteManager.RemovePositionedObject(mEngineAnchor1);
            SpriteManager.RemovePositionedObject(mEngineAnchor2);

            SpriteManager.RemoveSprite(mShield);
        }
        #endregion

        /// <summary>
        /// Tints the shield green, shows it and schedules its end mShieldUptime seconds from now.
        /// Called at 40.0 with the default uptime of 5, the shield goes down at 45.0. Calling it
        /// again while the shield is up restarts the timer.
        /// </summary>
        public void enableShield()
        {
            mShield.Red = 0.2f;
            mShield.Green = 0.8f;
            mShield.Blue = 0.2f;

            SoundManager.Instance.PlaySoundFx("SFX033", true);

            // ColorTextureAlpha takes colour from Red, Green and Blue and alpha from the texture,
            // so the shield's shape is drawn in the tint.
            mShield.ColorOperation = ColorOperation.ColorTextureAlpha;
            mShieldActive = true;
            mShield.Visible = true;

            mShieldDisableTime = TimeManager.CurrentTime + mShieldUptime;
        }

        /// <summary>
        /// Plays a sound, hides the shield and clears the deadline; Activity calls this once the
        /// deadline is reached.
        /// </summary>
        public void disableShield()
        {
            SoundManager.Instance.PlaySoundFx("SFX001", true);

            mShield.Visible = false;
            mShieldActive = false;

            mShieldDisableTime = 0;
        }

        /// <summary>
        /// Recomputes heading and velocity from the current position. It is needed after the
        /// destination moves or is changed through HwDest or SatDest, because those setters do not
        /// turn the fleet.
        /// </summary>
        public void UpdateDirection()
        {
            if (mHwDest != null)
            {
                RotationZ = (float)Math.Atan2(mHwDest.Y - Y, mHwDest.X - X) - mFacingOffset;
                Velocity = Vector3.Normalize(mHwDest.Position - Position) * mSpeed;
            }
            else if (mSatDest != null)
            {
                RotationZ = (float)Math.Atan2(mSatDest.Y - Y, mSatDest.X - X) - mFacingOffset;
                Velocity = Vector3.Normalize(mSatDest.Position - Position) * mSpeed;
            }
        }

        /// <summary>
        /// Replaces the construction-time scale of both ship sprites and sets the collision radius
        /// to the larger value; the shield and label are not resized.
        /// </summary>
        public void setScale(float x, float y)
        {
            mSpriteRed.ScaleX = x;
            mSpriteRed.ScaleY = y;
            
            mSpriteBlue.ScaleX = x;
            mSpriteBlue.ScaleY = y;

            mCollisionShape.Radius = x > y ? x : y;
        }

        public void Activity()
        {
            // The deadline is absolute, so the shield turns off on the first frame at or after
            // mShieldDisableTime, however long that frame was.
            if(mShieldActive && mShieldDisableTime <= TimeManager.CurrentTime)
            {
                disableShield();
            }

            // The anchor positions are world positions, so the particles follow the fleet's
            // rotation.
            ParticleManager.Instance.TriggerEffect("ShipThruster", mEngineAnchor1.Position);
            ParticleManager.Instance.TriggerEffect("ShipThruster", mEngineAnchor2.Position);
        }

        /// <summary>
        /// Spawns a small sprite explosion at the current position; it does not remove the fleet
        /// from the managers.
        /// </summary>
        public void Explode()
        {
            FXManager.Instance.AddExplosion(ExplosionType.SmallSprite, Position);
        }

        #region Properties
        public Satellite SatSource
        {
            get { return mSatSource; }
            // Setting a source moves the fleet onto it at once, and a null leaves the position
            // unchanged. Velocity is not recomputed.
            set
            {
                mSatSource = value;
                if (value != null)
                {
                    Position = value.Position;
                }
            }
        }

        public Homeworld HwSource
        {
            get { return mHwSource; }
            set
            {
                mHwSource = value;
                if (value != null)
                {
                    Position = value.Position;
                }
            } 
        }

        public Satellite SatDest
        {
            get { return mSatDest; }
            set
            {
                // Does not turn the fleet; call UpdateDirection afterwards.
                mSatDest = value;
            }
        }

        public Homeworld HwDest
        {
            get { return mHwDest; }
            set
            {
                mHwDest = value;
            }
        }

        public int ShipCount
        {
            get { return mShipCount; }
            set
            {
                // The label text updates at once, and its pixel-perfect scale is reapplied.
                mShipCount = value;
                mShipCountLabel.DisplayText = mShipCount.ToString();
                mShipCountLabel.SetPixelPerfectScale(SpriteManager.Camera);
            }
        }

        public Player Owner
        {
            set
            {
                mOwner = value;
                // Uses the same first-player rule as the constructor to choose the visible sprite.
                if (mOwner == PlayerManager.Instance.Players[0])
                {
                    mSpriteRed.Visible = true;
                    mSpriteBlue.Visible = false;
                }
                else
                {
                    mSpriteRed.Visible = false;
                    mSpriteBlue.Visible = true;
                }
            }
            get { return mOwner; }
        }

        public float Speed
        {
            get { return mSpeed; }
            set { mSpeed = value; }
        }
        #endregion

        #region IPoolable Properties

        /// <summary>
        /// Read and written through IPoolable; Fleet itself never uses them.
        /// </summary>
        public int Index { get; set; }

        public bool Used { get; set; }

        #endregion

        public Circle CollisionShape
        {
            get { return mCollisionShape; }
        }

        public bool ShieldActive
        {
            get { return mShieldActive; }
            set { mShieldActive = value; }
        }

        public double ShieldUptime
        {
            get { return mShieldUptime; }
            // Affects only the next enableShield; a shield that is already up keeps its scheduled
            // end.
            set { mShieldUptime = value; }
        }

        public double ShieldDisableTime
        {
            get { return mShieldDisableTime; }
            // Writing this moves the deadline that Activity checks, even while the shield is up.
            set { mShieldDisableTime = value; }
        }

        public Sprite Shield
        {
            get
            {
                return mShield;
            }
        }
    }
}
