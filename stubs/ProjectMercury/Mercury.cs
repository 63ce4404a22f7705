// Stand-in for ProjectMercury: holds settings, draws nothing.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Controllers;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace ProjectMercury
{
    public record struct Range(float Min, float Max) { public static implicit operator Range(float v) => new(v, v); }
    public struct RotationRange { public Range Roll { get; set; } }
    public struct ColourRange
    {
        public Range Red { get; set; }
        public Range Green { get; set; }
        public Range Blue { get; set; }
        public static implicit operator ColourRange(Vector3 c) => new() { Red = c.X, Green = c.Y, Blue = c.Z };
    }
    public enum EmitterBlendMode { Additive }
    public enum BillboardStyle { Perspective }
    public class EmitterCollection : List<AbstractEmitter> { }
    public class ParticleEffect
    {
        public EmitterCollection Emitters { get; set; } = new();
        /// <summary>
        /// Trigger releases no particles and Update advances none in this stub, unlike
        /// ProjectMercury, where Trigger emits particles from each emitter at the position and
        /// Update moves the live ones.
        /// </summary>
        public void Trigger(float dt, ref Vector3 position) { }
        public void Update(float dt) { }
    }
}

namespace ProjectMercury.Controllers
{
    public class CooldownController { public float CooldownPeriod { get; set; } }
}

namespace ProjectMercury.Emitters
{
    public abstract class AbstractEmitter
    {
        public int Budget { get; set; }
        public float Term { get; set; }
        public int ReleaseQuantity { get; set; }
        public EmitterBlendMode BlendMode { get; set; }
        public BillboardStyle BillboardStyle { get; set; }
        public RotationRange ReleaseRotation { get; set; }
        public Range ReleaseScale { get; set; }
        public Range ReleaseSpeed { get; set; }
        public ColourRange ReleaseColour { get; set; }
        public Range ReleaseOpacity { get; set; }
        public Texture2D ParticleTexture { get; set; }
        public ModifierCollection Modifiers { get; set; }
        public LinkedList<CooldownController> Controllers { get; } = new();
        /// <summary>
        /// Initialise allocates nothing here, unlike ProjectMercury, where it creates each
        /// emitter's particle buffer sized by Budget.
        /// </summary>
        public void Initialise() { }
        public void Terminate() { }
    }
    public class PointEmitter : AbstractEmitter { }
    public class BoxEmitter : AbstractEmitter { public float Width { get; set; } public float Height { get; set; } }
    public class CircleEmitter : AbstractEmitter { public float Radius { get; set; } public bool Radiate { get; set; } }
    public class LineEmitter : AbstractEmitter
    {
        public float Length { get; set; }
        public bool EmitBothWays { get; set; }
        public bool Rectilinear { get; set; }
        public bool ConstrainToPlane { get; set; }
    }
    public class MaskEmitter : AbstractEmitter
    {
        Texture2D mask;
        public float Threshold { get; set; }
        public void ApplyMaskTexture(Texture2D texture) => mask = texture;
    }
}

namespace ProjectMercury.Modifiers
{
    public abstract class Modifier { }
    public class ModifierCollection : List<Modifier> { }
    public class OpacityFastFadeModifier : Modifier { public float InitialOpacity { get; set; } }
    public class DampingModifier : Modifier { public float DampingCoefficient { get; set; } }
    public class ColourInterpolator2 : Modifier { public Vector3 InitialColour { get; set; } public Vector3 FinalColour { get; set; } }
    public class ScaleInterpolator2 : Modifier { public float InitialScale { get; set; } public float FinalScale { get; set; } }
    public class OpacityInterpolator3 : Modifier
    {
        public float InitialOpacity { get; set; }
        public float MedianOpacity { get; set; }
        public float FinalOpacity { get; set; }
    }
    public class LinearGravityModifier : Modifier { public Vector3 GravityVector { get; set; } public float Strength { get; set; } }
}

namespace ProjectMercury.Renderers
{
    public abstract class AbstractRenderer
    {
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }
        public void LoadContent(ContentManager content) { }
        public void RenderEffect(ParticleEffect effect, ref Matrix world, ref Matrix view, ref Matrix projection, ref Vector3 cameraPosition) { }
    }
    public class QuadRenderer : AbstractRenderer { }
    public class SpriteBatchRenderer : AbstractRenderer { public Matrix Transformation { get; set; } }
}

namespace ProjectMercury.Proxies
{
    public class PointToPointProxy(ParticleEffect effect)
    {
        readonly ParticleEffect effect = effect;
        public Vector3 Start { get; set; }
        public Vector3 End { get; set; }
        public float OriginalEffectSize { get; set; }
        public bool UseCustomColour { get; set; }
        public Vector3 ReleaseColour { get; set; }
        public void Trigger(float dt) { }
    }
}
