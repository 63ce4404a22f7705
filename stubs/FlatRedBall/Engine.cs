// Stand-in for the FlatRedBall engine core: draws nothing and touches no disk (loads hand blank
// placeholders), but time, per-frame integration of managed objects, attachments and the camera's
// perspective are real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Instructions;

namespace FlatRedBall
{
    public static class FlatRedBallServices
    {
        internal static GraphicsDeviceManager sGdm;
        static Texture2D sBlank;

        public static Game Game { get; private set; }
        public static GraphicsDevice GraphicsDevice => Game.GraphicsDevice;
        public static GraphicsOptions GraphicsOptions { get; } = new GraphicsOptions();
        public static string GlobalContentManager => "Global";
        public static Random Random { get; } = new Random();

        public static void InitializeFlatRedBall(Game game, GraphicsDeviceManager graphics)
        {
            Game = game;
            sGdm = graphics;
        }

        public static T Load<T>(string assetName) => Load<T>(assetName, GlobalContentManager);

        // Texture2D: one shared blank 32x32; Model: empty; anything else: a new instance.
        public static T Load<T>(string assetName, string contentManagerName)
        {
            // FlatRedBall reads the named asset through its content manager; this stub reads
            // nothing and ignores both names.
            if (typeof(T) == typeof(Texture2D))
                return (T)(object)(sBlank ??= new Texture2D(GraphicsDevice, 32, 32));
            if (typeof(T) == typeof(Model))
                return (T)(object)new Model(GraphicsDevice, new List<ModelBone>(), new List<ModelMesh>());
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        public static void Update(GameTime gameTime)
        {
            TimeManager.Update(gameTime);
            Input.InputManager.Update();
            var all = SpriteManager.Managed.ToArray();
            foreach (var o in all)
            {
                o.RunInstructions();
                o.Step(TimeManager.SecondDifference);
            }
            foreach (var o in all) o.UpdateDependencies();
        }

        /// <summary>
        /// Renders nothing, whereas FlatRedBall's Draw renders the camera's sprites, texts, shapes
        /// and drawable batches.
        /// </summary>
        public static void Draw() { }
    }

    public class GraphicsOptions
    {
        public void SetResolution(int width, int height)
        {
            FlatRedBallServices.sGdm.PreferredBackBufferWidth = width;
            FlatRedBallServices.sGdm.PreferredBackBufferHeight = height;
            FlatRedBallServices.sGdm.ApplyChanges();
            SpriteManager.Camera.mPixelWidth = width;
            SpriteManager.Camera.mPixelHeight = height;
        }
    }

    // Time comes from the GameTime handed to FlatRedBallServices.Update.
    public static class TimeManager
    {
        public static double CurrentTime { get; private set; }
        public static float SecondDifference { get; private set; }
        /// <summary>
        /// Gives this frame's difference, whereas FlatRedBall gives the difference from the frame
        /// before.
        /// </summary>
        public static float LastSecondDifference => SecondDifference;
        public static GameTime LastUpdateGameTime { get; private set; } = new GameTime();

        public static double SecondsSince(double time) => CurrentTime - time;

        internal static void Update(GameTime t)
        {
            LastUpdateGameTime = t;
            CurrentTime = t.TotalGameTime.TotalSeconds;
            SecondDifference = (float)t.ElapsedGameTime.TotalSeconds;
        }
    }

    public class PositionedObject
    {
        public Vector3 Position;
        public Vector3 Velocity;
        internal Vector3 mRelative;
        internal PositionedObject mParent;
        internal Layer mLayer;

        public float X { get => Position.X; set => Position.X = value; }
        public float Y { get => Position.Y; set => Position.Y = value; }
        public float Z { get => Position.Z; set => Position.Z = value; }
        public float XVelocity { get => Velocity.X; set => Velocity.X = value; }
        public float YVelocity { get => Velocity.Y; set => Velocity.Y = value; }
        public float RelativeX { get => mRelative.X; set => mRelative.X = value; }
        public float RelativeY { get => mRelative.Y; set => mRelative.Y = value; }
        public float RelativeZ { get => mRelative.Z; set => mRelative.Z = value; }
        public float RotationZ { get; set; }
        public float RelativeRotationZ { get; set; }
        public float RelativeRotationZVelocity { get; set; }
        public bool ParentRotationChangesPosition { get; set; } = true;
        public bool ParentRotationChangesRotation { get; set; } = true;
        public InstructionList Instructions { get; } = new InstructionList();

        // changeRelative: keep the current absolute position by working out the offset from the parent.
        public void AttachTo(PositionedObject parent, bool changeRelative)
        {
            mParent = parent;
            if (!changeRelative) return;
            parent.UpdateDependencies();
            mRelative = ParentRotationChangesPosition
                ? Vector3.Transform(Position - parent.Position, Matrix.CreateRotationZ(-parent.RotationZ))
                : Position - parent.Position;
            RelativeRotationZ = RotationZ - (ParentRotationChangesRotation ? parent.RotationZ : 0);
        }

        public void Detach() => mParent = null;

        // Absolute position and rotation from the parent chain.
        internal void UpdateDependencies()
        {
            if (mParent == null) return;
            mParent.UpdateDependencies();
            float r = mParent.RotationZ;
            Position = mParent.Position + (ParentRotationChangesPosition ? Vector3.Transform(mRelative, Matrix.CreateRotationZ(r)) : mRelative);
            RotationZ = RelativeRotationZ + (ParentRotationChangesRotation ? r : 0);
        }

        internal void RunInstructions()
        {
            for (int i = 0; i < Instructions.Count; i++)
            {
                var ins = Instructions[i];
                if (ins.mFrozen || ins.mTime > TimeManager.CurrentTime) continue;
                Instructions.RemoveAt(i--);
                ins.Execute();
            }
        }

        // Attached objects move with their parent; only their relative spin integrates.
        internal virtual void Step(float dt)
        {
            if (mParent == null) Position += Velocity * dt;
            else RelativeRotationZ += RelativeRotationZVelocity * dt;
        }

        // Stops what is moving; the returned action (given the paused seconds) restores each
        // value unless the game set a new one meanwhile, and shifts the frozen instructions.
        internal virtual Action<double> Freeze()
        {
            var v = Velocity;
            float s = RelativeRotationZVelocity;
            var ins = Instructions.ToArray();
            Velocity = Vector3.Zero;
            RelativeRotationZVelocity = 0;
            foreach (var i in ins) i.mFrozen = true;
            return d =>
            {
                if (Velocity == Vector3.Zero) Velocity = v;
                RelativeRotationZVelocity = Keep(RelativeRotationZVelocity, s);
                foreach (var i in ins) { i.mFrozen = false; i.mTime += d; }
            };
        }

        internal static float Keep(float now, float was) => now == 0 ? was : now;
    }

    public class Sprite : PositionedObject
    {
        float mAlpha = 1, mFrameTime;
        int mFrame;

        public Texture2D Texture { get; set; }
        public bool Visible { get; set; } = true;
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float ScaleXVelocity { get; set; }
        public float ScaleYVelocity { get; set; }
        public float Alpha { get => mAlpha; set => mAlpha = MathHelper.Clamp(value, 0, 1); }
        public float AlphaRate { get; set; }
        public float Red { get; set; } = 1;
        public float Green { get; set; } = 1;
        public float Blue { get; set; } = 1;
        public ColorOperation ColorOperation { get; set; }
        public float LeftTextureCoordinate { get; set; }
        public float RightTextureCoordinate { get; set; } = 1;
        public bool Animate { get; set; }
        public AnimationChain CurrentChain { get; private set; }
        public bool JustCycled { get; private set; }

        public void SetAnimationChain(AnimationChain chain)
        {
            CurrentChain = chain;
            mFrame = 0;
            mFrameTime = 0;
            // Only the first frame's texture is applied; FlatRedBall's sprite also takes the
            // frame's texture coordinates, which stay unchanged here.
            if (chain.Count > 0) Texture = chain[0].Texture;
        }

        internal override void Step(float dt)
        {
            base.Step(dt);
            Alpha += AlphaRate * dt;
            ScaleX += ScaleXVelocity * dt;
            ScaleY += ScaleYVelocity * dt;
            JustCycled = false;
            if (!Animate || CurrentChain == null || CurrentChain.Count == 0) return;
            mFrameTime += dt;
            // Frames advance, but Texture stays at the first frame's, unlike FlatRedBall, which
            // shows each frame's texture as its time comes.
            while (mFrameTime >= CurrentChain[mFrame].mFrameLength)
            {
                mFrameTime -= CurrentChain[mFrame].mFrameLength;
                if (++mFrame >= CurrentChain.Count) { mFrame = 0; JustCycled = true; }
            }
        }

        internal override Action<double> Freeze()
        {
            var b = base.Freeze();
            float a = AlphaRate, sx = ScaleXVelocity, sy = ScaleYVelocity;
            bool an = Animate;
            AlphaRate = ScaleXVelocity = ScaleYVelocity = 0;
            Animate = false;
            return d =>
            {
                b(d);
                AlphaRate = Keep(AlphaRate, a);
                ScaleXVelocity = Keep(ScaleXVelocity, sx);
                ScaleYVelocity = Keep(ScaleYVelocity, sy);
                Animate |= an;
            };
        }
    }

    // Perspective camera looking down -Z; at Z = 40 the view is 12.5 units high each side of z = 0.
    public class Camera : PositionedObject
    {
        const float TanHalfFov = 12.5f / 40f;
        internal int mPixelWidth = 1280, mPixelHeight = 720;

        public Camera() { Z = 40; }

        public Color BackgroundColor { get; set; }
        public bool ClearsDepthBuffer { get; set; }
        public Matrix View => Matrix.CreateLookAt(Position, Position - Vector3.UnitZ, Vector3.Up);
        public Matrix Projection => Matrix.CreatePerspectiveFieldOfView(2 * MathF.Atan(TanHalfFov), (float)mPixelWidth / mPixelHeight, 1, 1000);

        public float PixelsPerUnitAt(float absoluteZ) => mPixelHeight / (2 * TanHalfFov * MathF.Abs(Z - absoluteZ));
    }

    // Managed objects (sprites, texts, positioned objects) are integrated by FlatRedBallServices.Update.
    public static class SpriteManager
    {
        internal static readonly List<PositionedObject> Managed = new List<PositionedObject>();
        static readonly List<Layer> sLayers = new List<Layer>();
        static readonly List<IDrawableBatch> sBatches = new List<IDrawableBatch>();

        public static Camera Camera { get; } = new Camera();

        public static void AddSprite(Sprite sprite) => Add(sprite);

        public static Sprite AddSprite(string textureName, string contentManagerName, Layer layer)
        {
            var s = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(textureName, contentManagerName) };
            Add(s);
            AddToLayer(s, layer);
            return s;
        }

        public static void RemoveSprite(Sprite sprite) => Remove(sprite);
        public static void AddToLayer(Sprite sprite, Layer layer) => layer.Add(sprite);
        public static void AddPositionedObject(PositionedObject po) => Add(po);
        public static void RemovePositionedObject(PositionedObject po) => Remove(po);
        /// <summary>
        /// Does nothing here, whereas FlatRedBall's ManualUpdate performs a one-time update on a
        /// sprite that is not updated automatically.
        /// </summary>
        public static void ManualUpdate(Sprite sprite) { }
        /// <summary>
        /// Batches are only stored here, and their Update and Draw are never called. FlatRedBall
        /// updates the batches that set UpdateEveryFrame each frame and draws them all.
        /// </summary>
        public static void AddDrawableBatch(IDrawableBatch batch) => sBatches.Add(batch);
        public static void RemoveDrawableBatch(IDrawableBatch batch) => sBatches.Remove(batch);
        public static void RemoveLayer(Layer layer) => sLayers.Remove(layer);

        public static Layer AddLayer()
        {
            var l = new Layer();
            sLayers.Add(l);
            return l;
        }

        internal static void Add(PositionedObject po)
        {
            if (!Managed.Contains(po)) Managed.Add(po);
        }

        internal static void Remove(PositionedObject po)
        {
            // The game removes sprites it may never have made (MpLevelSelectScreen.Destroy).
            if (po == null) return;
            Managed.Remove(po);
            po.mLayer?.mObjects.Remove(po);
            po.mLayer = null;
        }
    }
}
