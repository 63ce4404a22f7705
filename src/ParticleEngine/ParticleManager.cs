/*
 * Builds, holds and runs every named particle effect the game uses, through one shared instance
 * reached via Instance. Init picks a Mercury renderer, fills the effect dictionary with the
 * built-in effects from LoadEffects, prepares every emitter and then loads the renderer's content,
 * so Init must run once before anything is triggered or drawn. At run time TriggerEffect releases
 * particles at a world position, Update advances all effects by the frame's elapsed seconds unless
 * paused, and Draw renders them with the current camera matrices. AddEffect and RemoveEffect
 * change the same dictionary after start-up, and SaveRenderStates and RestoreRenderStates bracket
 * drawing so the device's blend and depth settings are put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using ProjectMercury;
using ProjectMercury.Renderers;
using FlatRedBall;
using Microsoft.Xna.Framework.Input;
using ProjectMercury.Controllers;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ZenriTec.Objects.Base;
using Range = ProjectMercury.Range;

namespace ZenriTec.ParticleEngine
{
    /// <summary>
    /// Sealed singleton: the only constructor is private, so the static mInstance is the one
    /// object, and all effect state, the renderer and the pause flag are shared by every caller. It
    /// implements IPausable through Pause, UnPause, isPaused and the X, Y, Z and UpdateEveryFrame
    /// members found further down.
    /// </summary>
    public sealed class ParticleManager : IPausable
    {
        /// <summary>
        /// Name-to-effect registry that is read by every public method. Keys use the default string
        /// comparer, which is ordinal and case-sensitive, so "blinkyStars" and "BlinkyStars" are
        /// different names; the built-in names mix lower and upper case and callers must match them
        /// exactly. Dictionary.Add throws on a duplicate key, so a name can only be registered
        /// once.
        /// </summary>
        private readonly Dictionary<string, ParticleEffect> mEffects = new Dictionary<string, ParticleEffect>();

        /// <summary>
        /// Created by the static field initializer when the type is first used; because the
        /// instance field initializers for the view and projection matrices run here too,
        /// SpriteManager.Camera must already exist at that moment.
        /// </summary>
        private static readonly ParticleManager mInstance = new ParticleManager();
        /// <summary>
        /// Remains null until Init runs, so calling Draw before Init fails on the first registered
        /// effect; once set, it is the same renderer for the lifetime of the process.
        /// </summary>
        private AbstractRenderer mAbstractRenderer;

        /// <summary>
        /// World transform handed to the renderer for every effect; it stays the identity, so
        /// particle positions given to TriggerEffect are drawn as world coordinates without any
        /// extra offset or scale.
        /// </summary>
        private Matrix mWorldMatrix = Matrix.Identity;

        /// <summary>
        /// Starting copy of the camera view matrix taken when the singleton is built; Draw
        /// overwrites it every call, so its value only matters until the first frame is drawn. It
        /// is a field rather than a local because the renderer takes it by ref.
        /// </summary>
        private Matrix mViewMatrix = SpriteManager.Camera.View;


        /// <summary>
        /// Starting copy of the camera projection; like the view matrix it is refreshed at the top
        /// of every Draw so a camera zoom or resize is picked up on the next frame.
        /// </summary>
        private Matrix mProjectionMatrix = SpriteManager.Camera.Projection;

        /// <summary>
        /// Holds the device blend state captured by SaveRenderStates; it only has meaning after
        /// SaveRenderStates has been called at least once.
        /// </summary>
        private BlendState mOldBlendState;
        /// <summary>
        /// Holds the device depth-stencil state captured alongside the blend state, so the two are
        /// always saved and restored as a pair.
        /// </summary>
        private DepthStencilState mOldDepthStencilState;

        /// <summary>
        /// Private and empty, so no other code can make a second manager; all set-up work lives in
        /// Init instead of here.
        /// </summary>
        private ParticleManager()
        {
        }

        #region Initialize

        /// <summary>
        /// Must be called once, with a GraphicsDeviceManager whose device is ready, before
        /// TriggerEffect, Update or Draw. A second call fails, because LoadEffects adds the
        /// built-in names again and Dictionary.Add throws on "ScreenMidLine", which already exists.
        /// Effects added earlier through AddEffect survive and have their emitters prepared a
        /// second time by the loop below.
        /// </summary>
        public void Init(GraphicsDeviceManager graphics, ParticleRenderer renderer)
        {
            // Only QuadRenderer selects the quad renderer; every other ParticleRenderer value
            // falls through to the sprite batch renderer. The sprite batch renderer gets a
            // translation to the viewport centre, so its origin sits mid-screen: with a 1280 by
            // 720 viewport the translation is (640, 360, 0), and a particle at (0, 0) is drawn at
            // the screen centre.
            if (renderer == ParticleRenderer.QuadRenderer)
                mAbstractRenderer = new QuadRenderer() { GraphicsDeviceService = graphics };

            else
                mAbstractRenderer = new SpriteBatchRenderer()
                {
                    GraphicsDeviceService = graphics,
                    Transformation = Matrix.CreateTranslation(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f, 0),
                }; 

            // Runs before the emitter loop, so the built-in effects exist in the dictionary when
            // their emitters are prepared; every texture load inside LoadEffects happens here too,
            // so all the particle texture assets must be present when Init is called.
            LoadEffects();


            // SelectMany flattens the emitters of all registered effects into one sequence, so
            // each emitter of each effect is visited once, whether it came from LoadEffects or
            // from an earlier AddEffect.
            foreach (AbstractEmitter emitter in mEffects.SelectMany(kvp => kvp.Value.Emitters))
            {
                // Forces perspective billboarding on every emitter, overriding whatever style an
                // effect definition set, so the BillboardStyle written in some definitions has no
                // lasting effect.
                emitter.BillboardStyle = BillboardStyle.Perspective;
                // Prepares the emitter so it can accept triggers and updates; AddEffect repeats
                // this same pair of steps for effects registered later. After the loop, the
                // renderer loads its own content from the game's content manager, which is the
                // last step of start-up.
                emitter.Initialise();
            }

            // intialize the renderer
            mAbstractRenderer.LoadContent(FlatRedBallServices.Game.Content);
        }

        /// <summary>
        /// Defines the built-in effects in code and registers each under a fixed name. Every block
        /// follows the same pattern: build a ParticleEffect with one or more emitters, attach
        /// modifiers and any controllers or mask, then Add it to mEffects. In Mercury, Budget is
        /// the number of particles an emitter can hold at once, Term is each particle's lifetime in
        /// seconds, and ReleaseQuantity is how many particles one trigger releases; Range(a, a)
        /// gives a fixed value and Range(a, b) a random value between the two.
        /// </summary>
        private void LoadEffects()
        {
            #region ScreenMidLine
            // Single line emitter, 60 units long, emitting to both sides of the line with additive
            // blending and a steel blue tint. Rectilinear is false here but true in LinkLine and
            // BarrierSparkles, which is the main difference in how the three line effects release
            // particles.
            ParticleEffect screenMidLine = new ParticleEffect
            {
                Emitters = new EmitterCollection()
               {
                    new LineEmitter()
                   {
                        // One particle per trigger living 10 seconds: triggered once per frame at
                        // 60 frames a second it would want 600 particles alive, more than the 500
                        // budget, so at that rate the budget caps the effect.
                        Budget = 500,
                        Term = 10,
                        
                        Length=60,
                        EmitBothWays = true,

                        
                        BlendMode = EmitterBlendMode.Additive,
                        ReleaseQuantity = 1,
                        ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                        ReleaseScale = new Range(0.4f, 1.6f),
                        ReleaseSpeed = new Range(0.8f, 2f),
                        ReleaseColour = Color.SteelBlue.ToVector3(),
                       
                        ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\LensFlare"),
                       
                        Rectilinear = false,
                        
                        
                       
                        Modifiers = new ModifierCollection()
                        {
                            new OpacityFastFadeModifier()
                            {
                                // Particles start at half opacity and fade out over their
                                // lifetime; with additive blending the fade also dims their
                                // contribution to whatever is behind them.
                                InitialOpacity=.5f,
                                
                            }

                        }
                        
                        
                        
                      

                   }
               }
            };
            // Registered as "ScreenMidLine"; this and every other key is the string callers pass
            // to TriggerEffect, GetEffect and RemoveEffect.
            mEffects.Add("ScreenMidLine", screenMidLine);
            #endregion

            #region LinkLine
            
        


            // Long line emitter, 800 units, emitting both ways with rectilinear release and a
            // plane constraint, tinted steel blue at full release opacity. Its BillboardStyle
            // setting is overridden to perspective in Init anyway.
            ParticleEffect linkLine = new ParticleEffect()
                                          {
                                              Emitters = new EmitterCollection()
                                                             {
                                                                 new LineEmitter()
                                                                     {
                                                                         // Particles live only one second, so even triggered
                                                                         // every frame at 60 frames a second about 60
                                                                         // particles are alive at a time, far below the 800
                                                                         // budget.
                                                                         Budget = 800,
                                                                         Term = 1,

                                                                         BillboardStyle = BillboardStyle.Perspective,
                                                                         
                                                                         Length = 800,
                                                                         EmitBothWays = true,
                                                                         ConstrainToPlane = true,
                                                                         Rectilinear = true,
                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                         ReleaseColour = Color.SteelBlue.ToVector3(),
                                                                         ReleaseOpacity = 1f,
                                                                         ReleaseQuantity = 1,
                                                                         ReleaseScale = new Range(0.8f, 2f),
                                                                         ReleaseSpeed = new Range(1, 2),
                                                                        
                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle002"), 
                                                                         Modifiers = new ModifierCollection()
                                                                                         {
                                                                                             new OpacityFastFadeModifier()
                                                                                                 {
                                                                                                     // Fade starts from 0.5 even though ReleaseOpacity is
                                                                                                     // 1, so the fade modifier rather than the release
                                                                                                     // value decides how bright the line looks.
                                                                                                     InitialOpacity = 0.5f,

                                                                                                 }

                                                                                         }
                                                                     }
                                                             }
                                          };
            // Registered as "LinkLine".
            mEffects.Add("LinkLine", linkLine);
            #endregion

            #region MainSubTitle
            // create the effect collection and store in dictionary

            ParticleEffect mainSubtitle = new ParticleEffect()
                                          {
                                              Emitters = new EmitterCollection()
                                                             {
                                                                 new MaskEmitter()
                                                                     {
                                                                         // A MaskEmitter releases particles in the shape of
                                                                         // the mask texture applied after construction.
                                                                         // Colour channels are drawn per particle: red 0.9 to
                                                                         // 1, green 0.2 to 0.3, blue 0, giving strongly red
                                                                         // particles with a little green. Threshold is set to
                                                                         // 1 for the mask test. At 27 particles per trigger
                                                                         // with a 0.8 second life, triggering once per frame
                                                                         // at 60 frames a second would want 27 × 60 × 0.8 ≈
                                                                         // 1296 particles, just over the 1250 budget.
                                                                         Budget = 1250,
                                                                         Term = .8f,
                                                                         BillboardStyle = BillboardStyle.Perspective,
                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                         ReleaseColour =
                                                                             new ColourRange
                                                                                 {
                                                                                     Blue = new Range(0, 0),
                                                                                     Green = new Range(0.2f, .3f),
                                                                                     Red = new Range(.9f, 1f)
                                                                                 },
                                                                         ReleaseOpacity = 1f,
                                                                         ReleaseQuantity = 27,
                                                                         ReleaseScale = new Range(.5f, .7f),
                                                                         ReleaseSpeed = new Range(0.2f, .3f),

                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle001"),
                                                                          Threshold = 1,
                                                                         Modifiers = new ModifierCollection()
                                                                                         {

                                                                                             new OpacityFastFadeModifier()
                                                                                                 {
                                                                                                     // Two modifiers run per particle: the fade from full
                                                                                                     // opacity to zero, then a constant gravity of (0.3,
                                                                                                     // 0.4, 0) at strength 1, which drifts every particle
                                                                                                     // up and to the right in world space as it fades.
                                                                                                     InitialOpacity = 1,

                                                                                                 },
                                                                                             new LinearGravityModifier()
                                                                                                 {
                                                                                                     GravityVector =
                                                                                                         new Vector3(0.3f,
                                                                                                                     .4f,
                                                                                                                     0),
                                                                                                     Strength = 1
                                                                                                 }
                                                                                         }
                                                                     }
                                                             }
                                          };

            (mainSubtitle.Emitters[0] as MaskEmitter).ApplyMaskTexture(FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\velridexMask")); 
            // The mask is applied after the effect is built through an 'as' cast on the first
            // emitter, so emitter 0 of this effect must stay a MaskEmitter; any other type there
            // makes the cast yield null and the call throw. The mask texture load also happens
            // here, at Init time.
            mEffects.Add("MainSubTitle", mainSubtitle);
           #endregion

                                          #region blinkyStars
                                          // Two box emitters over the same 60 by 40 area using the
                                          // Star texture in white: the first releases slow,
                                          // randomly rotated stars, the second faster, unrotated
                                          // ones. Both are throttled by cooldown controllers added
                                          // after construction.
                                          ParticleEffect blinkyStars = new ParticleEffect()
                                                                           {
                                                                               Emitters = new EmitterCollection()
                                                                                              {
                                                                                                  new BoxEmitter()
                                                                                                      {
                                                                                                          // Emitter 0: 2 stars per release, 10 second life,
                                                                                                          // speed fixed at 0.05 so they barely move, and roll
                                                                                                          // drawn anywhere in a full turn from -π to π.
                                                                                                          Budget = 50,
                                                                                                          Term = 10,
                                                                                                          
                                                                                                          Width = 60,
                                                                                                          Height = 40,
                                                                                                          
                                                                                                          BlendMode = EmitterBlendMode.Additive,
                                                                                                          ReleaseQuantity = 2,
                                                                                                          ReleaseRotation = new RotationRange {Roll = new Range(-MathHelper.Pi, MathHelper.Pi)},
                                                                                                          ReleaseScale = new Range(0.2f, 0.4f),
                                                                                                          ReleaseSpeed = new Range(.05f, .05f),
                                                                                                          ReleaseColour = Color.White.ToVector3(),
                                                                                                          ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Star"), 
                                                                                                          Modifiers = new ModifierCollection()
                                                                                                                          {
                                                                                                                              new OpacityFastFadeModifier()
                                                                                                                                  {
                                                                                                                                      // The slow stars fade from full opacity to zero over
                                                                                                                                      // their 10 seconds, which with the cooldown gives
                                                                                                                                      // the blinking look as new ones appear and old ones
                                                                                                                                      // fade.
                                                                                                                                      InitialOpacity = 1,

                                                                                                                                  }

                                                                                                                             
                                                                                                                          }
                                                                                                          
                                                                                                          
                                                                                                      },
                                                                                                  new BoxEmitter()
                                                                                                      {
                                                                                                          Budget = 20,
                                                                                                          Term = 4,
                                                                                                          
                                                                                                          Width = 60,
                                                                                                          Height = 40,
                                                                                                          
                                                                                                          BlendMode = EmitterBlendMode.Additive,
                                                                                                          ReleaseQuantity = 1,
                                                                                                          ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                          ReleaseScale = new Range(0.4f, 0.5f),
                                                                                                          ReleaseSpeed = new Range(2f, 4f),
                                                                                                          ReleaseColour = Color.White.ToVector3(),
                                                                                                          ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Star"), 
                                                                                                          Modifiers = new ModifierCollection()
                                                                                                                          {
                                                                                                                              new OpacityFastFadeModifier()
                                                                                                                                  {
                                                                                                                                      // Emitter 1 starts its fade at 0.8; its stars live 4
                                                                                                                                      // seconds, move at speed 2 to 4 and keep zero roll,
                                                                                                                                      // one per release with a budget of 20.
                                                                                                                                      InitialOpacity = 0.8f,

                                                                                                                                  }

                                                                                                                             
                                                                                                                          }
                                                                                                          
                                                                                                          
                                                                                                      }
                                                                                              }
                                                                           };

                                          (blinkyStars.Emitters[0].Controllers).AddLast(new CooldownController {CooldownPeriod = .8f});
                                              (blinkyStars.Emitters[1].Controllers).AddLast(new CooldownController { CooldownPeriod = .8f });
                                          // Each emitter gets its own cooldown of 0.8 seconds, so
                                          // repeated triggers within that window are ignored.
                                          // Worked through: emitter 0 releases at most 2 stars per
                                          // 0.8 s and they live 10 s, so about 10 / 0.8 × 2 = 25
                                          // are alive, half its budget of 50; emitter 1 holds
                                          // about 4 / 0.8 × 1 = 5, inside its 20. The controllers
                                          // are appended after the effect literal, so they are in
                                          // place before Init prepares the emitters.
                                          mEffects.Add("blinkyStars", blinkyStars);
                                          #endregion

                                          #region explosion1
                                          // Five layered emitters fired together by one trigger: a
                                          // grey cloud ring, a dense coloured burst, fast sparks,
                                          // a single bright flash particle and an expanding ring
                                          // sprite. All use additive blending, so overlapping
                                          // layers brighten each other.
                                          ParticleEffect explosion1 = new ParticleEffect()
                                                                          {
                                                                              Emitters = new EmitterCollection()
                                                                                             {

                                                                                                 new CircleEmitter()
                                                                                                     {
                                                                                                         // Cloud layer: 16 particles per trigger from a
                                                                                                         // circle of radius 1, radiating outward at speed 0
                                                                                                         // to 4 and random roll. With a 2 second life and a
                                                                                                         // budget of 5000, about 5000 / 16 ≈ 312 triggers can
                                                                                                         // be alive in any two seconds before the budget is
                                                                                                         // reached.
                                                                                                         Budget = 5000,
                                                                                                         Term = 2,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 16,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(-MathHelper.Pi, MathHelper.Pi)},
                                                                                                         ReleaseScale = new Range(.6f,.8f),
                                                                                                         ReleaseSpeed = new Range(0, 4),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(.5f, .5f ),
                                                                                                             Green = new Range(.5f,.5f),
                                                                                                             Red = new Range(.5f,.5f)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Cloud001"),
                                                                                                         Radius = 1,
                                                                                                         Radiate = true,
                                                                                                         Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Clouds start at 0.3 opacity and fade, grow from
                                                                                                                                     // scale 1 to 4 over their life, and blend their
                                                                                                                                     // colour from the given starting colour toward mid
                                                                                                                                     // grey (0.5, 0.5, 0.5), overriding the fixed 0.5
                                                                                                                                     // release colour once the interpolator runs.
                                                                                                                                     InitialOpacity = .3f,

                                                                                                                                 },
                                                                                                                             new ScaleInterpolator2()
                                                                                                                                 {
                                                                                                                                     InitialScale = 1,
                                                                                                                                     FinalScale = 4,
                                                                                                                                 },
                                                                                                                             new ColourInterpolator2()
                                                                                                                                 {
                                                                                                                                     InitialColour = new Vector3(.30588f,.2549f,.21176f),
                                                                                                                                     FinalColour = new Vector3(.5f, .5f ,.5f)
                                                                                                                                 }
                                                                                                                         }
                                                                                                     },
                                                                                                 new CircleEmitter()
                                                                                                     {
                                                                                                         Budget = 3000,
                                                                                                         Term = 1.5f,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 64,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(1,6),
                                                                                                         ReleaseSpeed = new Range(0, 4),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(.3f, .3f ),
                                                                                                             Green = new Range(.3f,.6f),
                                                                                                             Red = new Range(.6f,.8f)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle004"),
                                                                                                         Radius = 1,
                                                                                                         Radiate = true,
                                                                                                         Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Burst layer: 64 particles per trigger, scale 1 to
                                                                                                                                     // 6, reddish colours (red 0.6 to 0.8, green 0.3 to
                                                                                                                                     // 0.6, blue 0.3), living 1.5 s and fading from 0.6.
                                                                                                                                     // Damping with coefficient 1 slows their outward
                                                                                                                                     // speed over time so the burst decelerates instead
                                                                                                                                     // of flying apart at a constant rate.
                                                                                                                                     InitialOpacity = .6f,

                                                                                                                                 },
                                                                                                                             new DampingModifier()
                                                                                                                                 {
                                                                                                                                     DampingCoefficient = 1
                                                                                                                                    
                                                                                                                                 }
                                                                                                                            
                                                                                                                         }
                                                                                                     },
                                                                                                 new PointEmitter()
                                                                                                     {
                                                                                                         Budget = 1000,
                                                                                                         Term = 2,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 30,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(.2f,.3f),
                                                                                                         ReleaseSpeed = new Range(0,15),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(.75f, .75f ),
                                                                                                             Green = new Range(.88f,.88f),
                                                                                                             Red = new Range(1,1)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
                                                                                                         
                                                                                                         Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Spark layer: 30 small points per trigger at speed
                                                                                                                                     // 0 to 15, the fastest in this effect, fading from
                                                                                                                                     // 0.75 with a stronger damping coefficient of 2 so
                                                                                                                                     // the quick ones slow down sharply; the budget of
                                                                                                                                     // 1000 allows about 33 triggers inside their 2
                                                                                                                                     // second life.
                                                                                                                                     InitialOpacity = .75f,

                                                                                                                                 },
                                                                                                                             new DampingModifier()
                                                                                                                                 {
                                                                                                                                     DampingCoefficient = 2
                                                                                                                                    
                                                                                                                                 }
                                                                                                                            
                                                                                                                         }
                                                                                                     },
                                                                                                 new PointEmitter()
                                                                                                     {
                                                                                                         Budget = 250,
                                                                                                         Term = 1,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 1,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(2,2),
                                                                                                         ReleaseSpeed = new Range(4,4),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(1, 1 ),
                                                                                                             Green = new Range(1,1),
                                                                                                             Red = new Range(1,1)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
                                                                                                        Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Flash layer: one white particle of scale 2 at
                                                                                                                                     // speed 4 per trigger, living one second and fading
                                                                                                                                     // from full opacity, on a 250 budget.
                                                                                                                                     InitialOpacity = 1,

                                                                                                                                 }

                                                                                                                         }
                                                                                                     },
                                                                                                 new PointEmitter()
                                                                                                     {
                                                                                                         Budget = 50,
                                                                                                         Term = 1,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 1,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(1,1),
                                                                                                         ReleaseSpeed = new Range(0,0),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(1, 1 ),
                                                                                                             Green = new Range(.7f,.7f),
                                                                                                             Red = new Range(.7f,.7f)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\ring002"),
                                                                                                        Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Ring layer: one stationary ring per trigger tinted
                                                                                                                                     // blue-white (red and green 0.7, blue 1), fading
                                                                                                                                     // from 0.6 while its scale grows from 1 to 12 over
                                                                                                                                     // one second, which gives an expanding shock ring.
                                                                                                                                     // This fifth emitter is the part explosion2 does not
                                                                                                                                     // have.
                                                                                                                                     InitialOpacity = .6f,

                                                                                                                                 },
                                                                                                                             new ScaleInterpolator2()
                                                                                                                                 {
                                                                                                                                     FinalScale = 12,
                                                                                                                                     InitialScale = 1
                                                                                                                                 }

                                                                                                                         }
                                                                                                     },

                                                                                             }
                                                                          };
                                          // Registered as "explosion1".
                                          mEffects.Add("explosion1", explosion1);
                                          #endregion

                                          #region explosion2
                                          // Same layout as explosion1 minus the ring: the cloud,
                                          // spark and flash layers are identical, and only the
                                          // second emitter's colours, scale and speed differ,
                                          // giving a bluish rather than reddish burst.
                                          ParticleEffect explosion2 = new ParticleEffect()
                                                                          {
                                                                              Emitters = new EmitterCollection()
                                                                                             {

                                                                                                 new CircleEmitter()
                                                                                                     {
                                                                                                         // Cloud layer matching explosion1: 16 radiating
                                                                                                         // particles from radius 1, 2 second life, 5000
                                                                                                         // budget.
                                                                                                         Budget = 5000,
                                                                                                         Term = 2,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 16,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(-MathHelper.Pi, MathHelper.Pi)},
                                                                                                         ReleaseScale = new Range(.6f,.8f),
                                                                                                         ReleaseSpeed = new Range(0, 4),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(.5f, .5f ),
                                                                                                             Green = new Range(.5f,.5f),
                                                                                                             Red = new Range(.5f,.5f)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Cloud001"),
                                                                                                         Radius = 1,
                                                                                                         Radiate = true,
                                                                                                         Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Same fade, growth from scale 1 to 4 and colour
                                                                                                                                     // blend toward mid grey as the explosion1 clouds, so
                                                                                                                                     // both explosions share their smoke.
                                                                                                                                     InitialOpacity = .3f,

                                                                                                                                 },
                                                                                                                             new ScaleInterpolator2()
                                                                                                                                 {
                                                                                                                                     InitialScale = 1,
                                                                                                                                     FinalScale = 4,
                                                                                                                                 },
                                                                                                                             new ColourInterpolator2()
                                                                                                                                 {
                                                                                                                                     InitialColour = new Vector3(.30588f,.2549f,.21176f),
                                                                                                                                     FinalColour = new Vector3(.5f, .5f ,.5f)
                                                                                                                                 }
                                                                                                                         }
                                                                                                     },
                                                                                                 new CircleEmitter()
                                                                                                     {
                                                                                                         Budget = 3000,
                                                                                                         Term = 1.5f,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 64,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(.8f,4),
                                                                                                         ReleaseSpeed = new Range(0, 6),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(.6f, .8f ),
                                                                                                             Green = new Range(.3f,.5f),
                                                                                                             Red = new Range(.3f,.3f)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle004"),
                                                                                                         Radius = 1,
                                                                                                         Radiate = true,
                                                                                                         Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Burst layer here is bluish (blue 0.6 to 0.8, green
                                                                                                                                     // 0.3 to 0.5, red 0.3), scale 0.8 to 4, and faster
                                                                                                                                     // at 0 to 6; damping coefficient 1 still slows it
                                                                                                                                     // over its 1.5 second life.
                                                                                                                                     InitialOpacity = .6f,

                                                                                                                                 },
                                                                                                                             new DampingModifier()
                                                                                                                                 {
                                                                                                                                     DampingCoefficient = 1
                                                                                                                                    
                                                                                                                                 }
                                                                                                                            
                                                                                                                         }
                                                                                                     },
                                                                                                 new PointEmitter()
                                                                                                     {
                                                                                                         Budget = 1000,
                                                                                                         Term = 2,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 30,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(.2f,.3f),
                                                                                                         ReleaseSpeed = new Range(0,15),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(.75f, .75f ),
                                                                                                             Green = new Range(.88f,.88f),
                                                                                                             Red = new Range(1,1)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
                                                                                                         
                                                                                                         Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Spark layer identical to explosion1: 30 particles
                                                                                                                                     // at speed 0 to 15, fading from 0.75 with damping 2.
                                                                                                                                     InitialOpacity = .75f,

                                                                                                                                 },
                                                                                                                             new DampingModifier()
                                                                                                                                 {
                                                                                                                                     DampingCoefficient = 2
                                                                                                                                    
                                                                                                                                 }
                                                                                                                            
                                                                                                                         }
                                                                                                     },
                                                                                                 new PointEmitter()
                                                                                                     {
                                                                                                         Budget = 250,
                                                                                                         Term = 1,
                                                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                                                         ReleaseQuantity = 1,
                                                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                         ReleaseScale = new Range(2,2),
                                                                                                         ReleaseSpeed = new Range(4,4),
                                                                                                         ReleaseColour = new ColourRange{Blue = new Range(1, 1 ),
                                                                                                             Green = new Range(1,1),
                                                                                                             Red = new Range(1,1)},
                                                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
                                                                                                        Modifiers = new ModifierCollection()
                                                                                                                         {
                                                                                                                             new OpacityFastFadeModifier()
                                                                                                                                 {
                                                                                                                                     // Flash layer identical to explosion1: one white
                                                                                                                                     // particle of scale 2 at speed 4, one second life,
                                                                                                                                     // full-opacity fade; this is the last emitter, so
                                                                                                                                     // explosion2 has four in total.
                                                                                                                                     InitialOpacity = 1,

                                                                                                                                 }

                                                                                                                         }
                                                                                                     },


                                                                                             }
                                                                          };
                                          // Registered as "explosion2".
                                          mEffects.Add("explosion2", explosion2);
                                          #endregion

                                          #region stars1
                                          // Two point emitters of white stars that shift toward
                                          // yellow as they age: the first fades in and out and is
                                          // heavily damped, the second bursts out more numerous
                                          // and fades straight down.
                                          ParticleEffect stars1 = new ParticleEffect()
                                                                      {
                                                                          Emitters = new EmitterCollection()
                                                                                         {
                                                                                             new PointEmitter()
                                                                                                 {
                                                                                                     // First emitter: 3 stars per trigger, random roll,
                                                                                                     // scale and speed each 1 to 3, one second life. The
                                                                                                     // 2000 budget allows roughly 660 triggers inside one
                                                                                                     // second.
                                                                                                     Budget = 2000,
                                                                                                     Term = 1,
                                                                                                     BlendMode = EmitterBlendMode.Additive,
                                                                                                     ReleaseQuantity = 3,
                                                                                                     ReleaseRotation = new RotationRange {Roll = new Range(-MathHelper.Pi, MathHelper.Pi)},
                                                                                                     ReleaseScale = new Range(1,3),
                                                                                                     ReleaseSpeed = new Range(1,3),
                                                                                                     ReleaseColour = new ColourRange{Blue = new Range(1, 1 ),
                                                                                                         Green = new Range(1,1),
                                                                                                         Red = new Range(1,1)},
                                                                                                     ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Star"), 
                                                                                                     Modifiers = new ModifierCollection()
                                                                                                                     {
                                                                                                                         new OpacityInterpolator3()
                                                                                                                             {
                                                                                                                                 // OpacityInterpolator3 runs 0 → 1 → 0, so each star
                                                                                                                                 // fades in to full opacity around mid-life and back
                                                                                                                                 // out to nothing by its end, instead of starting
                                                                                                                                 // bright. The colour then blends from white (1, 1,
                                                                                                                                 // 1) to (1, 1, 0.5), a pale yellow, and damping
                                                                                                                                 // coefficient 4, the strongest in the file, brakes
                                                                                                                                 // the stars quickly.
                                                                                                                                 FinalOpacity = 0,
                                                                                                                                 InitialOpacity = 0,
                                                                                                                                 MedianOpacity = 1
                                                                                                                             },
                                                                                                                         new ColourInterpolator2()
                                                                                                                             {
                                                                                                                                 InitialColour =new Vector3(1,1,1),
                                                                                                                                 FinalColour = new Vector3(1,1,.5f)
                                                                                                                             },
                                                                                                                         new DampingModifier()
                                                                                                                             {
                                                                                                                                 DampingCoefficient = 4
                                                                                                                             }
                                                                                                                     }
                                                                                                     },
                                                                                             new PointEmitter()
                                                                                                 {
                                                                                                     Budget = 4000,
                                                                                                     Term = 1,
                                                                                                     BlendMode = EmitterBlendMode.Additive,
                                                                                                     ReleaseQuantity = 8,
                                                                                                     ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                                                     ReleaseScale = new Range(1,1),
                                                                                                     ReleaseSpeed = new Range(0,5),
                                                                                                     ReleaseColour = new ColourRange{Blue = new Range(1, 1 ),
                                                                                                         Green = new Range(1,1),
                                                                                                         Red = new Range(1,1)},
                                                                                                     ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Star"), 
                                                                                                     Modifiers = new ModifierCollection()
                                                                                                                     {
                                                                                                                         new OpacityFastFadeModifier()
                                                                                                                             {
                                                                                                                                 // Second emitter: 8 unrotated stars per trigger at
                                                                                                                                 // speed 0 to 5, fading from full opacity and turning
                                                                                                                                 // the same pale yellow, without damping so they keep
                                                                                                                                 // their release speed.
                                                                                                                                 InitialOpacity = 1,

                                                                                                                             },
                                                                                                                         new ColourInterpolator2()
                                                                                                                             {
                                                                                                                                 InitialColour =new Vector3(1,1,1),
                                                                                                                                 FinalColour = new Vector3(1,1,.5f)
                                                                                                                             }
                                                                                                                     }
                                                                                                 },

                                                                                         }
                                                                      };
                                          // Registered as "stars1".
                                          mEffects.Add("stars1", stars1);
                                          #endregion

                                          #region SmallRocketTrail
                                          // Small circle emitter with radius 0.1 radiating grey
                                          // cloud puffs, meant to be triggered repeatedly at a
                                          // moving position. Its release colour is a single fixed
                                          // Vector3 and its opacity a fixed Range(1, 1), so each
                                          // puff starts the same before modifiers act.
                                          ParticleEffect SmallRocketTrail = new ParticleEffect()
                                                                                {
                                                                                    Emitters = new EmitterCollection()
                                                                                                   {
                                                                                                       new CircleEmitter()
                                                                                                           {
                                                                                                               // Three puffs per trigger at fixed scale 0.4 and
                                                                                                               // speed 0.4, living one second: triggered once per
                                                                                                               // frame at 60 frames a second about 180 puffs are
                                                                                                               // alive, well within the 2500 budget.
                                                                                                               Budget = 2500,
                                                                                                               Term = 1,
                                                                                                               ReleaseQuantity = 3,
                                                                                                               ReleaseScale = new Range(.4f,.4f),
                                                                                                               ReleaseSpeed = new Range(.4f,.4f),
                                                                                                               ReleaseColour = new Vector3(.6f, .6f , .6f)  ,
                                                                                                               ReleaseOpacity = new Range(1,1),
                                                                                                               ReleaseRotation = new RotationRange{Roll = new Range(0,0)},
                                                                                                               ParticleTexture =
                                                                                                                   FlatRedBallServices.Load<Texture2D>(
                                                                                                                       @"Content\sprite\particles\Cloud002"),
                                                                                                               BlendMode = EmitterBlendMode.Additive,
                                                                                                               Radius = 0.1f,
                                                                                                               Radiate = true,
                                                                                                               Modifiers  = new ModifierCollection()
                                                                                                                                {
                                                                                                                                    new OpacityFastFadeModifier()
                                                                                                                                        {
                                                                                                                                            // Four modifiers per puff: fade from 0.75, growth
                                                                                                                                            // from scale 0.4 to 0.6, damping coefficient 1, and
                                                                                                                                            // a colour blend from (0.3, 0.2, 0.2) toward mid
                                                                                                                                            // grey (0.5, 0.5, 0.5), which replaces the fixed 0.6
                                                                                                                                            // grey release colour once applied.
                                                                                                                                            InitialOpacity = .75f,

                                                                                                                                        },
                                                                                                                                    new ScaleInterpolator2()
                                                                                                                                        {
                                                                                                                                            InitialScale = 0.4f,
                                                                                                                                            FinalScale = 0.6f,
                                                                                                                                        },
                                                                                                                                    new DampingModifier()
                                                                                                                                        {
                                                                                                                                            DampingCoefficient = 1
                                                                                                                                           
                                                                                                                                        },
                                                                                                                                        new ColourInterpolator2()
                                                                                                                                            {
                                                                                                                                                InitialColour =new Vector3(.30f, .20f, .20f),
                                                                                                                                                FinalColour = new Vector3(.5f, .5f , .5f)
                                                                                                                                            }
                                                                                                                                   
                                                                                                                                }
                                                                                                           }
                                                                                                   }
                                                                                }; 
                                          // Registered as "SmallRocketTrail".
                                          mEffects.Add("SmallRocketTrail", SmallRocketTrail);
                                          #endregion

                                          #region BarrierSparkles
                                          // Line emitter 400 units long emitting both ways with
                                          // rectilinear release, using the LensFlare texture in
                                          // steel blue like ScreenMidLine, but with random roll
                                          // across a full turn.
                                          ParticleEffect BarrierSparkles = new ParticleEffect()
                                          {
                                              Emitters = new EmitterCollection()
                                                             {
                                                                  new LineEmitter()
                                                                     {
                                                                         // One particle per trigger living 8 seconds:
                                                                         // triggered every frame at 60 frames a second it
                                                                         // would want 480 alive, just inside the 500 budget.
                                                                         Budget = 500,
                                                                         Term = 8,

                                                                      
                                                                         
                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                         ReleaseQuantity = 1,
                                                                         ReleaseRotation = new RotationRange {Roll = new Range(-MathHelper.Pi, MathHelper.Pi)},
                                                                         ReleaseScale = new Range(0.4f, 1.5f),
                                                                         ReleaseSpeed = new Range(.5f, 1.2f),
                                                                         ReleaseColour = Color.SteelBlue.ToVector3(),



                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\LensFlare"),

                                                                         Rectilinear = true,

                                                                         Length = 400,
                                                                         EmitBothWays = true,



                                                                         Modifiers = new ModifierCollection()
                                                                                         {
                                                                                             new OpacityFastFadeModifier()
                                                                                                 {
                                                                                                     // Particles fade from 0.8 to zero over their 8
                                                                                                     // second life.
                                                                                                     InitialOpacity = 0.8f,

                                                                                                 }

                                                                                         }




                                                                     }
                                                             }
                                          };
                                          // Registered as "BarrierSparkles".
                                          mEffects.Add("BarrierSparkles", BarrierSparkles);
                                          #endregion

                                          #region pulsar1
                                          // Three emitters forming a smaller burst: a bluish
                                          // circle burst, medium sparks and a single flash,
                                          // structured like the explosion layers but with smaller
                                          // counts and speeds.
                                          ParticleEffect pulsar1 = new ParticleEffect()
                                          {
                                              Emitters = new EmitterCollection()
                                                             {
                                                                 new CircleEmitter()
                                                                     {
                                                                         // Circle burst: 32 particles per trigger, half of
                                                                         // the explosion bursts, from radius 1 at speed 0 to
                                                                         // 2, coloured blue 0.7 with red and green 0.5,
                                                                         // living 1.5 s on a 3000 budget.
                                                                         Budget = 3000,
                                                                         Term = 1.5f,
                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                         ReleaseQuantity = 32,
                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                         ReleaseScale = new Range(.8f, 1),
                                                                         ReleaseSpeed = new Range(0, 2),
                                                                         ReleaseColour = new ColourRange{Blue = new Range(.7f, .7f ),
                                                                             Green = new Range(.5f,.5f),
                                                                             Red = new Range(.5f,.5f)},
                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle004"),
                                                                         Radius = 1,
                                                                         Radiate = true,
                                                                         Modifiers = new ModifierCollection()
                                                                                         {
                                                                                             new OpacityFastFadeModifier()
                                                                                                 {
                                                                                                     // Starts at 0.6 opacity and fades, while damping
                                                                                                     // coefficient 1 slows the outward motion.
                                                                                                     InitialOpacity = .6f,

                                                                                                 },
                                                                                             new DampingModifier()
                                                                                                 {
                                                                                                     DampingCoefficient = 1
                                                                                                    
                                                                                                 }
                                                                                            
                                                                                         }
                                                                     },
                                                                 
                                                                 new PointEmitter()
                                                                     {
                                                                         Budget = 1000,
                                                                         Term = 1,
                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                         ReleaseQuantity = 20,
                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                         ReleaseScale = new Range(.3f,.4f),
                                                                         ReleaseSpeed = new Range(0,8),
                                                                         ReleaseColour = new ColourRange{Blue = new Range(.75f, .75f ),
                                                                             Green = new Range(.88f,.88f),
                                                                             Red = new Range(1,1)},
                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
                                                                         
                                                                         Modifiers = new ModifierCollection()
                                                                                         {
                                                                                             new OpacityFastFadeModifier()
                                                                                                 {
                                                                                                     // Spark layer: 20 particles per trigger at speed 0
                                                                                                     // to 8, scale 0.3 to 0.4, fading from 0.75 and
                                                                                                     // slowed by damping coefficient 2.
                                                                                                     InitialOpacity = .75f,

                                                                                                 },
                                                                                             new DampingModifier()
                                                                                                 {
                                                                                                     DampingCoefficient = 2
                                                                                                    
                                                                                                 }
                                                                                            
                                                                                         }
                                                                     },
                                                                 new PointEmitter()
                                                                     {
                                                                         Budget = 250,
                                                                         Term = 1,
                                                                         BlendMode = EmitterBlendMode.Additive,
                                                                         ReleaseQuantity = 1,
                                                                         ReleaseRotation = new RotationRange {Roll = new Range(0, 0)},
                                                                         ReleaseScale = new Range(1,1),
                                                                         ReleaseSpeed = new Range(2,2),
                                                                         ReleaseColour = new ColourRange{Blue = new Range(1, 1 ),
                                                                             Green = new Range(1,1),
                                                                             Red = new Range(1,1)},
                                                                         ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
                                                                         Modifiers = new ModifierCollection()
                                                                                         {
                                                                                             new OpacityFastFadeModifier()
                                                                                                 {
                                                                                                     // Flash layer: one white particle of scale 1 at
                                                                                                     // speed 2 per trigger, fading from 0.8 over one
                                                                                                     // second.
                                                                                                     InitialOpacity = .8f,

                                                                                                 }

                                                                                         }
                                                                     },


                                                             }
                                          }; 
                                          // Registered as "pulsar1".
                                          mEffects.Add("pulsar1", pulsar1);
                                          #endregion

                                         #region ShipThruster
                                         // Thruster exhaust built like SmallRocketTrail: a radius
                                         // 0.1 circle radiating Cloud002 puffs with a fixed
                                         // release colour and opacity, but pale blue and without
                                         // scale growth.
                                         ParticleEffect ShipThruster = new ParticleEffect()
                                                                           {
                                                                               Emitters = new EmitterCollection()
                                                                                              {
                                                                                                  new CircleEmitter()
                                                                                                      {
                                                                                                          // Two puffs per trigger at fixed scale 0.3 and speed
                                                                                                          // 0.2, living one second: triggered every frame at
                                                                                                          // 60 frames a second about 120 are alive against a
                                                                                                          // 2500 budget.
                                                                                                          Budget = 2500,
                                                                                                          Term = 1,
                                                                                                          ReleaseQuantity = 2,
                                                                                                          ReleaseScale = new Range(.3f,.3f),
                                                                                                          ReleaseSpeed = new Range(.2f,.2f),
                                                                                                          ReleaseColour = new Vector3(.7f, .7f , 1) ,
                                                                                                          ReleaseOpacity = new Range(1,1),
                                                                                                          ReleaseRotation = new RotationRange{Roll = new Range(0,0)},
                                                                                                          ParticleTexture =
                                                                                                              FlatRedBallServices.Load<Texture2D>(
                                                                                                                  @"Content\sprite\particles\Cloud002"),
                                                                                                          BlendMode = EmitterBlendMode.Additive,
                                                                                                          Radius = 0.1f,
                                                                                                          Radiate = true,
                                                                                                          Modifiers  = new ModifierCollection()
                                                                                                                           {
                                                                                                                               new OpacityFastFadeModifier()
                                                                                                                                   {
                                                                                                                                       // Fade from 0.75, damping coefficient 1, and a
                                                                                                                                       // colour blend from the same pale blue (0.7, 0.7, 1)
                                                                                                                                       // used at release down to dark grey (0.4, 0.4, 0.4),
                                                                                                                                       // so the exhaust cools from blue to grey as it ages.
                                                                                                                                       InitialOpacity = .75f,

                                                                                                                                   },
                                                                                                                               new DampingModifier()
                                                                                                                                   {
                                                                                                                                       DampingCoefficient = 1
                                                                                                                                      
                                                                                                                                   },
                                                                                                                                   new ColourInterpolator2()
                                                                                                                                       {
                                                                                                                                          InitialColour = new Vector3(.7f, .7f , 1),
                                                                                                                                          FinalColour = new Vector3(.4f, .4f , .4f) 
                                                                                                                                       }
                                                                                                                              
                                                                                                                           }
                                                                                                      }
                                                                                              }
                                                                           };
                                         // Registered as "ShipThruster", the last built-in effect;
                                         // after this the dictionary holds eleven effects unless
                                         // AddEffect has added more.
                                         mEffects.Add("ShipThruster", ShipThruster);
                                           #endregion
                                          }
        #endregion

        /// <summary>
        /// The only way to reach the manager; it always returns the same object, so effects
        /// registered by one caller are visible to every other.
        /// </summary>
        public static ParticleManager Instance
        {
            // Never null, because the instance is created by the static field initializer before
            // any access can complete.
            get { return mInstance; }
        }
        #region Methods
        // trigger the effect, emitting particles at the specified position
        // in world space
        public void TriggerEffect(string name, Vector3 position)
        {
            // Unknown names are ignored without error, so a mistyped or case-mismatched name
            // produces no particles and no exception; a null name throws ArgumentNullException
            // from the dictionary instead.
            if (mEffects.ContainsKey(name))
            {
                // Triggers every emitter of the effect at the given position, passing the frame's
                // elapsed seconds from TimeManager as the timing argument. Position is passed by
                // ref only because the Mercury call takes it that way; the argument is a local
                // copy, so the caller's vector is not changed.
                mEffects[name].Trigger(TimeManager.LastSecondDifference, ref position);
            }
        }

        /// <summary>
        /// Returns the registered effect for direct adjustment, for example to reposition or retune
        /// its emitters, or null when no effect has that name, so callers must check the result.
        /// </summary>
        public ParticleEffect GetEffect(string name)
        {
            // Same lookup rules as TriggerEffect: ordinal, case-sensitive, and a null name throws
            // rather than returning null.
            if (!mEffects.ContainsKey(name))
                return null;
            // Returns the object stored in the dictionary, so changes made through it show up in
            // the next Update and Draw.
            return mEffects[name];
        }

        // need camera view and projection matrices before rendering
        public void Draw(Camera camera)
        {
            // View and projection are read from SpriteManager.Camera on every call, just before
            // rendering, so camera moves made earlier in the frame are reflected; the stored
            // fields are needed because the renderer takes them by ref.
            mViewMatrix = SpriteManager.Camera.View;
            // Refreshed together with the view so the two matrices always describe the same camera
            // state when passed to the renderer.
            mProjectionMatrix = SpriteManager.Camera.Projection;

            // Renders every registered effect each call, whether or not it currently has live
            // particles and whether or not the manager is paused, so a paused scene still shows
            // its frozen particles.
            foreach (KeyValuePair<string, ParticleEffect> kvp in mEffects)
            {
                // Each effect is drawn with the identity world matrix, the fresh view and
                // projection, and the camera position, which the perspective billboarding set in
                // Init uses to orient particles. Callers should wrap this in SaveRenderStates and
                // RestoreRenderStates so the device settings the renderer changes are put back.
                mAbstractRenderer.RenderEffect(kvp.Value, ref mWorldMatrix, ref mViewMatrix, ref mProjectionMatrix, ref SpriteManager.Camera.Position);
            }
        }

        #endregion

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        /// <summary>
        /// Part of the IPausable contract; it is a constant, so there is no setting that makes the
        /// manager skip frames.
        /// </summary>
        public bool UpdateEveryFrame
        {
            // Always true.
            get { return true; }
        }

        #region Save and Restore RenderState
        /// <summary>
        /// Call before Draw: it captures the device's blend and depth-stencil states so
        /// RestoreRenderStates can put them back after particle rendering changes them. Calling it
        /// again overwrites the previous capture, so save and restore should be paired once per
        /// draw.
        /// </summary>
        public void SaveRenderStates()
        {
            // Captures the blend state; additive particle blending would otherwise leak into
            // whatever is drawn next.
            mOldBlendState = FlatRedBallServices.GraphicsDevice.BlendState;
            // Captures the depth-stencil state at the same moment, so both are restored as a
            // matching pair.
            mOldDepthStencilState = FlatRedBallServices.GraphicsDevice.DepthStencilState;
        }

        /// <summary>
        /// Call after Draw and only after SaveRenderStates has run, since it writes back whatever
        /// the two fields hold at that time.
        /// </summary>
        public void RestoreRenderStates()
        {
            // Puts back the blend state captured by the last SaveRenderStates.
            FlatRedBallServices.GraphicsDevice.BlendState = mOldBlendState;
            // Puts back the depth-stencil state captured with it.
            FlatRedBallServices.GraphicsDevice.DepthStencilState = mOldDepthStencilState;
        }
        #endregion

        #region Update, Destroy and Reset
        /// <summary>
        /// Advances every registered effect by the frame's elapsed seconds unless paused; it should
        /// run once per frame, since each call moves particles forward by a full frame's time.
        /// </summary>
        public void Update()
        {
            // While paused no effect is updated, so particles keep their position, age and opacity
            // until UnPause; Draw keeps rendering them in that frozen state.
            if (!isPaused)
            {
                // Every effect is updated, including ones with no live particles, so the cost
                // grows with the number of registered effects, not only with active ones.
                foreach (KeyValuePair<string, ParticleEffect> kvp in mEffects)
                {
                    // Uses the same TimeManager.LastSecondDifference as TriggerEffect, so particle
                    // ages and the elapsed time passed at trigger stay on one clock; at 60 frames
                    // a second that is about 0.0167 seconds per call.
                    kvp.Value.Update(TimeManager.LastSecondDifference);
                }
            }

        }

        public void Destroy()
        {

        }

        // reset all effects
        public void Reset()
        {
            // Clears live particles from every emitter of every effect through the same SelectMany
            // flattening used in Init; the effects stay registered and prepared, so they can be
            // triggered again at once.
            foreach (AbstractEmitter emitter in mEffects.SelectMany(kvp => kvp.Value.Emitters))
            {
                // Terminate only ends the emitter's current particles; budgets, modifiers and
                // controllers remain as configured.
                emitter.Terminate();
            }
        }
        #endregion

        /// <summary>
        /// Pause flag read by Update; it is public and settable, so setting it directly has the
        /// same effect as Pause or UnPause.
        /// </summary>
        public bool isPaused { get; set; }

        /// <summary>
        /// Stops particle updates from the next Update call on; triggers are still accepted and
        /// drawing continues.
        /// </summary>
        public void Pause()
        {
            // Nothing else changes, so pausing twice is harmless and one UnPause undoes it.
            isPaused = true;
        }

        /// <summary>
        /// Clears the pause flag so the next Update advances effects again.
        /// </summary>
        public void UnPause(double diff)
        {
            // Effects resume from where they froze; Update only uses the current frame's elapsed
            // seconds, so the time spent paused is not added to particle ages.
            isPaused = false;
        }
        /// <summary>
        /// Registers a caller-built effect under a new name and prepares its emitters the same way
        /// Init prepares the built-in ones. Returns true on success and false when the name is
        /// already taken, in which case neither the dictionary nor the passed effect is touched. A
        /// null name throws from the dictionary lookup.
        /// </summary>
        public bool AddEffect(string name, ParticleEffect effect)
        {
            // The check happens before Add, so a duplicate name returns false instead of letting
            // Dictionary.Add throw.
            if (!mEffects.ContainsKey(name))
            {
                // The effect is stored before its emitters are prepared; if preparation throws,
                // the effect stays registered under its name.
                mEffects.Add(name, effect);
                // Loops over only this effect's emitters, unlike the SelectMany over all effects
                // in Init.
                foreach (AbstractEmitter emitter in effect.Emitters)
                {
                    // Same forced perspective billboarding as Init, so an added effect looks
                    // consistent with the built-in ones regardless of its own BillboardStyle.
                    emitter.BillboardStyle = BillboardStyle.Perspective;
                    // Preparing here means an effect added after Init can be triggered straight
                    // away; if AddEffect runs before Init, Init prepares these emitters again in
                    // its own loop.
                    emitter.Initialise();
                }

                // True means the effect is now stored and will be updated and drawn every frame
                // from now on.
                return true;
            }
            // False means a name clash; the effect already stored under that name stays in place.
            return false;
           
        }

        /// <summary>
        /// Removes an effect by name after ending its live particles; returns true when something
        /// was removed and false when the name was not registered. A null name throws from the
        /// dictionary lookup.
        /// </summary>
        public bool RemoveEffect(string name)
        {
            // Same exact, case-sensitive match as the other lookups, so built-in effects can be
            // removed by their registered names too.
            if (mEffects.ContainsKey(name))
            {
                // Read before removal so the emitters can still be reached after the dictionary
                // entry is gone.
                ParticleEffect effect = mEffects[name];
                // Goes through each emitter of the removed effect so none keeps particles alive.
                foreach (AbstractEmitter emitter in effect.Emitters)
                {
                    // Ends the emitter's live particles first; once removed, the effect is no
                    // longer drawn or updated by this manager.
                    emitter.Terminate();
                }

                // After this the name is free again, so AddEffect can register a new effect under
                // it.
                mEffects.Remove(name);
                // True tells the caller the name existed and is now gone; later TriggerEffect
                // calls with that name do nothing.
                return true;
            }
            else
                return false;

           

        }
    }
}
