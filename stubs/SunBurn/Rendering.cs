// Stand-in for SunBurn (SynapseGaming.LightingSystem.Rendering): scene, scene objects, sprite containers
// and render managers keep what they are given and draw nothing. The splash shows nothing for 1 s of game time.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Culling;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Shadows;

namespace SynapseGaming.LightingSystem.Rendering
{
    // A light rig loaded from content.
    public class Scene { }

    public class SceneInterface
    {
        public SceneInterface(GraphicsDeviceManager gdm) { }

        public BaseRenderManager RenderManager { get; private set; }
        public PostProcessManager PostProcessManager { get; private set; }
        public ResourceManager ResourceManager { get; } = new ResourceManager();
        public LightingSystemEditor Editor { get; } = new LightingSystemEditor();
        public ObjectManager ObjectManager { get; } = new ObjectManager();
        public LightManager LightManager { get; } = new LightManager();
        public readonly List<SpriteManager> Managers = new List<SpriteManager>();

        public void CreateDefaultManagers(bool deferred)
        {
            RenderManager = deferred ? new Deferred.DeferredRenderManager() : new Forward.ForwardRenderManager();
            PostProcessManager = new PostProcessManager();
        }

        public void AddManager(SpriteManager manager) { Managers.Add(manager); }
        public void Update(GameTime gameTime) { }
        public void BeginFrameRendering(SceneState state) { }
        public void EndFrameRendering() { }

        public void Clear()
        {
            ObjectManager.Objects.Clear();
            LightManager.Rigs.Clear();
        }

        public void Unload() { Clear(); }
    }

    public class BaseRenderManager
    {
        public bool ClearBackBufferEnabled { get; set; }
        public void Render() { }
    }

    public class RenderableMesh
    {
        public BaseRenderableEffect Effect { get; set; }
    }

    public class SceneObject
    {
        public SceneObject(Model model) { Model = model; }

        public SceneObject(Model model, Effect effect, string name) : this(model)
        {
            Effect = effect;
            Name = name;
        }

        public Model Model { get; private set; }
        public Effect Effect { get; private set; }
        public string Name { get; private set; }
        public UpdateType UpdateType { get; set; }
        public Matrix World { get; set; }
        // Nothing is drawn, so no meshes are made from the model.
        public readonly List<RenderableMesh> RenderableMeshes = new List<RenderableMesh>();
    }

    public class SpriteManager
    {
        public SpriteManager(GraphicsDeviceManager gdm) { }
        public SpriteContainer CreateSpriteContainer() { return new SpriteContainer(); }
    }

    public class SpriteContainer
    {
        public readonly List<(BaseRenderableEffect Material, Vector2 Size, Vector2 Position, float Rotation, float Depth)> Sprites =
            new List<(BaseRenderableEffect, Vector2, Vector2, float, float)>();
        public Matrix World { get; set; }
        public ObjectVisibility Visibility { get; set; }

        public void Begin() { Sprites.Clear(); }
        public void End() { }

        public void Add(BaseRenderableEffect material, Vector2 size, Vector2 position, float rotation, float depth)
        {
            Sprites.Add((material, size, position, rotation, depth));
        }
    }

    public class SplashScreenGameComponent : GameComponent
    {
        static readonly TimeSpan sDisplayTime = TimeSpan.FromSeconds(1);
        TimeSpan mShown;

        public SplashScreenGameComponent(Game game, GraphicsDeviceManager gdm) : base(game) { DisplayComplete = false; }

        public static bool DisplayComplete { get; private set; }
        public bool ShowDuringDevelopment { get; set; }

        public override void Update(GameTime gameTime)
        {
            mShown += gameTime.ElapsedGameTime;
            if (mShown >= sDisplayTime)
                DisplayComplete = true;
        }
    }
}

namespace SynapseGaming.LightingSystem.Rendering.Deferred
{
    public class DeferredRenderManager : BaseRenderManager
    {
        public bool DepthFillOptimizationEnabled { get; set; }
        public bool OcclusionQueryEnabled { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Rendering.Forward
{
    public class ForwardRenderManager : BaseRenderManager { }
}
