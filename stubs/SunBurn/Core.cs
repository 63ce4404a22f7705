// Stand-in for SunBurn (SynapseGaming.LightingSystem): settings, environment and managers that keep
// what they are given; nothing is lit, shadowed or drawn. Content readers hand blank objects.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;

namespace SynapseGaming.LightingSystem
{
    public class ResourceManager
    {
        public readonly List<FrameBuffers> Owned = new List<FrameBuffers>();
        public void AssignOwnership(FrameBuffers buffers) { Owned.Add(buffers); }
    }

    // Placeholder .xnb files name these readers; Scene, SceneEnvironment and materials carry no data.
    class BlankReader<T> : ContentTypeReader<T> where T : new()
    {
        protected override T Read(ContentReader input, T existing) { return new T(); }
    }

    class BlankEffectReader : ContentTypeReader<Effect>
    {
        protected override Effect Read(ContentReader input, Effect existing)
        {
            var gds = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return new BasicEffect(gds.GraphicsDevice);
        }
    }
}

namespace SynapseGaming.LightingSystem.Core
{
    public enum UpdateType { None, Automatic, SceneChange, Dynamic }
    public enum DetailPreference { Low, Medium, High }
    public enum SamplingPreference { Anisotropic }
    public enum ObjectVisibility { Rendered }

    public class SceneEnvironment
    {
        public bool DynamicRangeEnabled { get; set; }
    }

    public class SceneState
    {
        public SceneEnvironment Environment { get; private set; }

        // A null environment is replaced by a blank one, so Environment is never null once a frame began.
        public void BeginFrameRendering(Matrix view, Matrix projection, GameTime gameTime,
            SceneEnvironment environment, FrameBuffers frameBuffers, bool renderingToScreen)
        {
            Environment = environment ?? new SceneEnvironment();
        }

        public void EndFrameRendering() { }
    }

    public class FrameBuffers
    {
        public FrameBuffers(GraphicsDeviceManager gdm, DetailPreference hdrBuffers, DetailPreference softBuffers)
        {
            HdrBuffers = hdrBuffers;
            SoftBuffers = softBuffers;
        }

        public DetailPreference HdrBuffers { get; private set; }
        public DetailPreference SoftBuffers { get; private set; }
    }

    public class LightingSystemManager
    {
        public LightingSystemManager(GameServiceContainer services, ContentManager content)
        {
            Services = services;
            Content = content;
        }

        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; private set; }
        public void Unload() { }
    }

    public class LightingSystemPreferences
    {
        public DetailPreference LightingDetail { get; set; }
        public DetailPreference EffectDetail { get; set; }
        public DetailPreference ShadowDetail { get; set; }
        public DetailPreference PostProcessingDetail { get; set; }
        public int MaxAnisotropy { get; set; }
        public float ShadowQuality { get; set; }
        public SamplingPreference TextureSampling { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Culling
{
    public class ObjectManager
    {
        public readonly List<object> Objects = new List<object>();
        public void Submit(Rendering.SceneObject obj) { Objects.Add(obj); }
        public void Submit(Rendering.SpriteContainer container) { Objects.Add(container); }
        public void Remove(Rendering.SceneObject obj) { Objects.Remove(obj); }
    }
}

namespace SynapseGaming.LightingSystem.Shadows
{
    public class LightManager
    {
        public readonly List<Rendering.Scene> Rigs = new List<Rendering.Scene>();
        public void Submit(Rendering.Scene rig) { Rigs.Add(rig); }
    }
}

namespace SynapseGaming.LightingSystem.Editor
{
    public class LightingSystemEditor
    {
        public Keys LaunchKey { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Effects
{
    public class BaseRenderableEffect
    {
        public BaseRenderableEffect Clone() { return (BaseRenderableEffect)MemberwiseClone(); }
        public void Dispose() { }
    }

    public class BaseMaterialEffect : BaseRenderableEffect
    {
        public Vector3 EmissiveColor { get; set; }
    }

    public class HighDynamicRangePostProcessor
    {
        public HighDynamicRangePostProcessor(GraphicsDeviceManager gdm) { }
    }

    public class PostProcessManager
    {
        public readonly List<HighDynamicRangePostProcessor> Processors = new List<HighDynamicRangePostProcessor>();
        public void AddPostProcessor(HighDynamicRangePostProcessor processor) { Processors.Add(processor); }
    }
}
