using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using ZenriTec.Objects.Game.FX;

namespace ZenriTec.Objects.Game.Missiles
{
	#region XML Docs
	/// <summary>
    /// Quantum Missile, slow but strong sphere shape
    /// </summary>
	#endregion
	public class QuantumBomb : Missile
	{
        /// <summary>
        /// Main body sprite; its half-size in world units also sets the collision radius.
        /// </summary>
        private readonly Sprite mSprite;
        private readonly Sprite mFlare;
        /// <summary>
        /// Half-width of the body sprite in world units; the flare pulses between this plus 1.2 and
        /// this plus 2.
        /// </summary>
        private readonly float mFlareBaseScale;
        private readonly EnergyBar mHealthBar;

	    /// <summary>
	    /// Sets the bomb's damage, speed and health before any sprite is built, because the health
	    /// bar below reads mBaseHealth.
	    /// </summary>
	    public QuantumBomb(Homeworld origin, Homeworld target, string cmName)
			: base(origin, target, cmName)
		{
		    mType = MissileType.QuantumBomb;
            mHealthDamage = 50;
            mBaseSpeed = 0.9f;
            UpdateDirection();
            mBaseHealth = 30;

            // Set sprite
            mSprite = new Sprite {Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\rocket2", cmName)};

            // Add it to this object so it gets moved with us
            mSprite.AttachTo(this, false);

            // Since this is where the sprite is moved to, set it up here for later use
            mFlareBaseScale = mSprite.ScaleX = 0.5f * mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z);
            // Halving the texture size over pixels per unit gives a scale that draws the texture
            // pixel for pixel at this depth.
            mSprite.ScaleY = 0.5f * mSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z);

            mFlare = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\LensFlare", cmName) };

            // Add it to this object so it gets moved with us
            mFlare.AttachTo(this, false);

            // Leave it be a bit behind the object, so it moves some
            mFlare.Z = 0.001f;
            // Same pixel-for-pixel scale as the body, shrunk to 80 percent so the flare starts a
            // bit smaller.
            mFlare.ScaleX = 0.5f * mFlare.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z) * 0.8f;
            mFlare.ScaleY = 0.5f * mFlare.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z) * 0.8f;
            
            // Set the collision size
            mCollisionShape.Radius = mSprite.ScaleX;


            // Create the healthbar
            mHealthBar = new EnergyBar(@"Content\sprite\barEmpty", @"Content\sprite\barFull", 50, 8, mBaseHealth, mBaseHealth, new Vector3(1f, 0.2f, 0.2f), true, false, false, cmName);
            // The bar sits one unit above the bomb and keeps its own rotation and offset, so it
            // stays level while the bomb turns.
            mHealthBar.AttachTo(this, false);
            mHealthBar.RelativeY = 1f;
            mHealthBar.ParentRotationChangesRotation = false;
            mHealthBar.ParentRotationChangesPosition = false;
		}

        /// <summary>
        /// Called on each respawn; health and speed go back to base because earlier use may have
        /// changed them.
        /// </summary>
        public override void AddToManagers()
        {
            // Set health and speed to base, for the base values could have been modified but we respawn at base now
            mHealth = mBaseHealth;
            mSpeed = mBaseSpeed;

            // Add us to the sprite manager
            SpriteManager.AddSprite(mFlare);
            // Attach it at the back of the motor
            mFlare.AttachTo(this, false);
            // Puts the flare 0.8 units behind the bomb's centre, at the back of the motor.
            mFlare.RelativeY = -0.8f;


            // Add us to the sprite manager
            SpriteManager.AddSprite(mSprite);
            // Add it to this object so it gets moved with us
            mSprite.AttachTo(this, false);

            // Add the healthbar
            mHealthBar.AddToManagers();
            // Fills the bar to full so a respawned bomb does not show the health left over from
            // its last life.
            mHealthBar.Update(mBaseHealth);
            mHealthBar.ShowPercentage = false;
            mHealthBar.ShowCurrentPoints = false;
            mHealthBar.AttachTo(this, false);
            // Set again after re-attaching, so the bar stays one unit above the bomb.
            mHealthBar.RelativeY = 1f;

            // The base call comes last, after every sprite has been added and attached.
            base.AddToManagers();
        }

        /// <summary>
        /// Removes the health bar and both sprites before the base cleanup runs.
        /// </summary>
        public override void RemoveFromManagers()
        {
            // Remove healthbar
            mHealthBar.Destroy();

            // Remove us from the manager
            SpriteManager.RemoveSprite(mSprite);
            SpriteManager.RemoveSprite(mFlare);

            base.RemoveFromManagers();
        }

        /// <summary>
        /// The flare takes the same scale as the body, so its pulse in Activity starts again from
        /// this size.
        /// </summary>
        public override void setScale(float x, float y)
        {
            mSprite.ScaleX = x;
            mSprite.ScaleY = y;
            mFlare.ScaleX = x;
            mFlare.ScaleY = y;
            base.setScale(x, y);
        }

        public override void Explode()
        {
            FXManager.Instance.AddExplosion(ExplosionType.SmallParticle, Position);
        }

        public override void Activity()
        {
            ParticleEngine.ParticleManager.Instance.TriggerEffect("SmallRocketTrail", mFlare.Position);
            // Flare movement
            if (mFlare.ScaleX >= mFlareBaseScale + 2f)
            {
                // Above base plus 2 the flare shrinks at a random rate between 1 and 4 units per
                // second, and below base plus 1.2 it grows at the same range. With a base of 1,
                // for example, it swings between 2.2 and 3.
                mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = -4f + (float)FlatRedBallServices.Random.NextDouble() * 3f;
            }
            else if (mFlare.ScaleX <= mFlareBaseScale + 1.2f)
            {
                mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = 4f - (float)FlatRedBallServices.Random.NextDouble() * 3f;
            }
            
        }

        public EnergyBar HealthBar
        {
            get
            {
                return mHealthBar;
            }
        }
	}
}
