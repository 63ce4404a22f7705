/*
 * Shows the intro video across the full configured resolution and then moves on to the screen
 * named by the static NextScreen. The video batch is registered with SpriteManager and carries a
 * timed instruction that calls ActivityIsOver 15 seconds after start. Activity draws the video
 * each frame and ends the screen early when any gamepad pushes A, B, X, Y or Start. Both exits
 * mark the splash as complete in ConfigManager and copy NextScreen into the base class. Destroy
 * stops the video and removes it from both managers.
 */
using System.Linq;

using ZenriTec.Config;
using ZenriTec.Objects.Base;
using ZenriTec.Screens.Base;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Screens
{
    public class SplashScreen : Screen
    {
        VideoBatch mVideoBatch;
        /// <summary>
        /// Hides the base NextScreen. It must be set before this screen finishes, because both exit
        /// paths copy it into base.NextScreen.
        /// </summary>
        public new static string NextScreen;

        public SplashScreen()
            : base("SplashScreen")
        {
        }

        public override void Initialize()
        {
            SpriteManager.Camera.BackgroundColor = new Color(123, 146, 155);

            mVideoBatch = new VideoBatch(
                ContentPaths.Content_movie_intro,
                new Rectangle(0, 0, ConfigManager.Instance.ResX, ConfigManager.Instance.ResY),
                Color.White,
                false,
                false
                );

            mVideoBatch.Start();
            SpriteManager.AddDrawableBatch(mVideoBatch);
            SpriteManager.AddPositionedObject(mVideoBatch);
            // MethodInstruction finds ActivityIsOver by name, so the private method must keep that
            // name and take no arguments.
            mVideoBatch.Instructions.Add(new MethodInstruction<SplashScreen>(this, "ActivityIsOver", new object[0],
                                                                             TimeManager.CurrentTime + 15));

            base.Initialize();
        }

        static bool AnyXbox360ButtonsPushed()
        {
            return InputManager.Xbox360GamePads.Any(t =>
                                                    t.ButtonPushed(Xbox360GamePad.Button.A) ||
                                                    t.ButtonPushed(Xbox360GamePad.Button.B) ||
                                                    t.ButtonPushed(Xbox360GamePad.Button.X) ||
                                                    t.ButtonPushed(Xbox360GamePad.Button.Y) ||
                                                    t.ButtonPushed(Xbox360GamePad.Button.Start));
        }

        void ActivityIsOver()
        {
            ConfigManager.Instance.DraretroSplashDisplayComplete = true;
            IsActivityFinished = true;
            base.NextScreen = NextScreen;
        }

        public override void Activity(bool firstTimeCalled)
        {
            mVideoBatch.Draw(SpriteManager.Camera);

            base.Activity(firstTimeCalled);

            if (AnyXbox360ButtonsPushed())
            {
                // Clearing the instructions drops the pending 15-second call, so ActivityIsOver
                // does not run again after an early exit.
                mVideoBatch.Instructions.Clear();
                ConfigManager.Instance.DraretroSplashDisplayComplete = true;
                IsActivityFinished = true;
                base.NextScreen = NextScreen;
            }
        }

        public override void Destroy()
        {
            mVideoBatch.Stop();
            SpriteManager.RemoveDrawableBatch(mVideoBatch);
            SpriteManager.RemovePositionedObject(mVideoBatch);
            base.Destroy();
        }
    }
}
