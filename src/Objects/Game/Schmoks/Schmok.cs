/*
 * Represents a poolable object drawn as a row of button sprites over a tinted backdrop. It carries
 * either energy or tech points, plus a sequence string and birth and life times for outside code
 * to read. setType picks the payload and the backdrop color, setScale lays the buttons side by
 * side and stretches the backdrop to span them, and Dim fades the whole row. AddToManagers and
 * RemoveFromManagers add and remove the backdrop, every button and the object itself.
 */
using System.Collections.Generic;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.ComboSystem;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace ZenriTec.Objects.Game.Schmoks
{
    public class Schmok : PositionedObject, IPoolable
    {
        string mSequence;

        double mLifeTime;
        double mBirthTime;

        int mEnergy;
        int mTechPoints;

        Sprite mBackDrop;

        List<BtnSprite> mBtnSprites = new List<BtnSprite>(5);

        SchmokType mType;

        public Schmok(string cmName)
        {
            mBackDrop = new Sprite() { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(
                "Content\\sprite\\sqrBackWhite", cmName) };
            mBackDrop.AttachTo(this, false);
            mBackDrop.RelativeZ = 0.001f;
        }

        #region IPoolable implementation

        public int Index { get; set; }
        public bool Used { get; set; }

        #endregion

        public void AddToManagers()
        {
            // The backdrop is attached again on every add, because the object may be reused from a
            // pool.
            this.mBackDrop.AttachTo(this, false);
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mBackDrop);

            foreach (BtnSprite sprite in mBtnSprites)
                sprite.AddToManagers();
        }

        public void RemoveFromManagers()
        {
            // Children are removed before the parent object, the reverse of the order in
            // AddToManagers.
            foreach (BtnSprite sprite in mBtnSprites)
                sprite.RemoveFromManagers();

            SpriteManager.RemoveSprite(mBackDrop);

            SpriteManager.RemovePositionedObject(this);
        }

        public void Dim(bool dim)
        {
            mBackDrop.Alpha = dim ? 0.1f : 1.0f;
            foreach (BtnSprite btnSprite in mBtnSprites)
                btnSprite.Dim(dim);
        }

        public void setScale(float scale)
        {
            // Button i sits at 2 * scale * i, so buttons whose half-width is scale touch edge to
            // edge. The backdrop's half-width of scale * count and offset of scale * count - scale
            // center it on the row. With 3 buttons and scale 0.5, the buttons sit at 0, 1 and 2,
            // and the backdrop has ScaleX 1.5 at RelativeX 1.
            for (int i = 0; i < mBtnSprites.Count; i++)
            {
                mBtnSprites[i].RelativeX = scale * i * 2;
                mBtnSprites[i].setScale(1.0f * scale);
            }
            mBackDrop.ScaleX = 1.0f * scale * mBtnSprites.Count;
            mBackDrop.ScaleY = 1.0f * scale;
            mBackDrop.RelativeX = 1.0f * scale * mBtnSprites.Count - scale;
        }

        public void setType(SchmokType type, int amount)
        {
            Vector3 v = Vector3.Zero;

            // Only one payload is kept and the other is zeroed. A type with no case leaves both
            // amounts as they were and v at zero, giving a black tint.
            switch (type)
            {
                case SchmokType.Tech:
                {
                    mEnergy = 0;
                    mTechPoints = amount;
                    v = new Vector3(0f, 0.7f, 0.8f);
                } break;
                case SchmokType.Energy:
                {
                    mEnergy = amount;
                    mTechPoints = 0;
                    v = new Vector3(0.8f, 0.7f, 0f);
                } break;
            }
            mType = type;
            mBackDrop.Red = v.X;
            mBackDrop.Green = v.Y;
            mBackDrop.Blue = v.Z;
            // ColorTextureAlpha takes the color from Red, Green and Blue and only the alpha from
            // the white texture, so the tint shows wherever the texture is opaque.
            mBackDrop.ColorOperation = ColorOperation.ColorTextureAlpha;
        }

        public string Sequence
        {
            get { return this.mSequence; }
            set { this.mSequence = value; }
        }

        public int TechPoints
        {
            get { return this.mTechPoints; }
            set { this.mTechPoints = value; }
        }
        public int Energy
        {
            get { return this.mEnergy; }
            set { this.mEnergy = value; }
        }

        public double LifeTime
        {
            get { return this.mLifeTime; }
            set { this.mLifeTime = value; }
        }

        public double BirthTime
        {
            get { return this.mBirthTime; }
            set { this.mBirthTime = value; }
        }

        public List<BtnSprite> BtnSprites
        {
            get { return this.mBtnSprites; }
            set { this.mBtnSprites = value; }
        }

        public SchmokType Type
        {
            get { return this.mType; }
            set { this.mType = value; }
        }
    }
}
