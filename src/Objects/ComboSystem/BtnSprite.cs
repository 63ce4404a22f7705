/*
 * Pairs a textured sprite with a positioned object so the sprite follows it. The sprite is built
 * in the constructor but only appears once AddToManagers attaches it and registers both objects
 * with the sprite manager. RemoveFromManagers takes both registrations out again.
 */
using System;
using ZenriTec.Objects.Base;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace ZenriTec.Objects.ComboSystem
{
	public class BtnSprite : PositionedObject, IPoolable
	{
		#region Variables

		protected Sprite mSprite;
		protected bool mVisible;
		protected char mType;

		#endregion

		#region Properties

		public int Index { get; set;}

		#endregion

		#region Public Methods

		public BtnSprite(char type, string img)
		{
			Texture2D tex = FlatRedBallServices.Load<Texture2D>(img);
			mSprite = new Sprite();
			mSprite.Texture = tex;
			mSprite.Position = Vector3.Zero;
			mSprite.Z = 1f/1000f;
			mType = type;
		}

		public bool Used { get; set; }

		public void Dim (bool dim)
		{
			// A dimmed button drops to 10% opacity, and an undimmed one returns to full opacity.
			mSprite.Alpha = (dim) ? .1f : 1;
		}

		public void AddToManagers ()
		{
			mSprite.AttachTo (this, true);
			SpriteManager.AddPositionedObject (this);
			SpriteManager.AddSprite (mSprite);
		}

		public void RemoveFromManagers ()
		{
			SpriteManager.RemovePositionedObject (this);
			SpriteManager.RemoveSprite (mSprite);
		}

		public void setScale (float scale)
		{
			mSprite.ScaleX = mSprite.ScaleY = scale;
		}
		#endregion

		#region Properties

		public bool Visible { 
			get{
				return mVisible;
			}
			set{
				// Keeps the cached flag and the sprite's own visibility in step, so the getter
				// matches what is drawn.
				mVisible = mSprite.Visible = value;
			}
		}

		public FlatRedBall.Sprite Sprite {
			get {
				return mSprite;
			}
			set {
				mSprite = value;
			}
		}

		public char Type {
			get {
				return mType;
			}
			set {
				mType = value;
			}
		}
		#endregion

	}
}
