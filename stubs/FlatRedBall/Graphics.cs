// Stand-in for FlatRedBall.Graphics and .Animation: texts, layers, fonts and animation chains hold
// their settings and draw nothing; text fades and animation frame stepping are real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics.Animation;

namespace FlatRedBall.Graphics
{
    public enum HorizontalAlignment { Left, Center, Right }
    /// <summary>
    /// Only Top exists here; FlatRedBall also has Center and Bottom.
    /// </summary>
    public enum VerticalAlignment { Top }
    public enum ColorOperation { Modulate, Add, ColorTextureAlpha, Modulate2X, Modulate4X }
    public enum MaxWidthBehavior { Wrap }

    public class Layer
    {
        internal readonly List<PositionedObject> mObjects = new List<PositionedObject>();

        internal void Add(PositionedObject po)
        {
            po.mLayer?.mObjects.Remove(po);
            mObjects.Add(po);
            po.mLayer = this;
        }
    }

    public class BitmapFont
    {
        /// <summary>
        /// Loads nothing, whereas FlatRedBall's BitmapFont reads the font texture and the font
        /// file.
        /// </summary>
        public BitmapFont(string textureFile, string fontFile, string contentManagerName) { }
    }

    public interface IDrawableBatch
    {
        bool UpdateEveryFrame { get; }
        void Draw(Camera camera);
        void Update();
        void Destroy();
    }

    public static class Renderer
    {
        public static bool UseRenderTargets { get; set; }
    }

    public class Text : PositionedObject
    {
        float mAlpha = 1;

        public string DisplayText { get; set; }
        public BitmapFont Font { get; set; }
        public bool Visible { get; set; } = true;
        public bool AdjustPositionForPixelPerfectDrawing { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public float MaxWidth { get; set; }
        public MaxWidthBehavior MaxWidthBehavior { get; set; }
        public float Alpha { get => mAlpha; set => mAlpha = MathHelper.Clamp(value, 0, 1); }
        public float AlphaRate { get; set; }
        public float ScaleX => 0; // no font metrics here

        /// <summary>
        /// Ignores the color, unlike FlatRedBall, which sets the text's red, green and blue.
        /// </summary>
        public void SetColor(float red, float green, float blue) { }
        /// <summary>
        /// Changes nothing, whereas FlatRedBall sets the text's scale and spacing so one texel
        /// draws as one pixel at the camera's distance.
        /// </summary>
        public void SetPixelPerfectScale(Camera camera) { }

        internal override void Step(float dt)
        {
            base.Step(dt);
            Alpha += AlphaRate * dt;
        }

        internal override Action<double> Freeze()
        {
            var b = base.Freeze();
            float a = AlphaRate;
            AlphaRate = 0;
            return d => { b(d); AlphaRate = Keep(AlphaRate, a); };
        }
    }

    public static class TextManager
    {
        public static Text AddText(Text text)
        {
            SpriteManager.Add(text);
            return text;
        }

        public static Text AddText(Text text, Layer layer)
        {
            AddToLayer(AddText(text), layer);
            return text;
        }

        public static Text AddText(string text, BitmapFont font) => AddText(new Text { DisplayText = text, Font = font });
        public static Text AddText(string text, Layer layer) => AddText(new Text { DisplayText = text }, layer);
        public static void RemoveText(Text text) => SpriteManager.Remove(text);
        public static void AddToLayer(Text text, Layer layer) => layer.Add(text);
    }
}

namespace FlatRedBall.Graphics.Animation
{
    public class AnimationChain : List<AnimationFrame> { }

    public class AnimationFrame
    {
        internal readonly float mFrameLength;

        public AnimationFrame(string textureName, float frameLength, string contentManagerName)
        {
            Texture = FlatRedBallServices.Load<Texture2D>(textureName, contentManagerName);
            mFrameLength = frameLength;
        }

        public Texture2D Texture { get; }
        public float LeftCoordinate { get; set; }
        public float RightCoordinate { get; set; } = 1;
        public float TopCoordinate { get; set; }
        public float BottomCoordinate { get; set; } = 1;
    }
}
