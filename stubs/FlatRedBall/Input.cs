// Stand-in for FlatRedBall.Input: each frame InputManager.Update reads MonoGame's GamePad for the four
// indexes; pad one also answers to the keyboard and counts as connected through it. A pad's
// SimulatedState (for tests), when set, replaces device and keyboard (GamePadState.Default = unplugged).
// Keyboard for pad one: arrows = D-pad, Enter = Start, Escape or Backspace = Back, A/B/X/Y = A/B/X/Y,
// Q = LeftShoulder, E = RightShoulder, 1 = LeftTrigger, 3 = RightTrigger,
// I/J/K/L = left stick up/left/down/right, F = left stick click.
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FlatRedBall.Input
{
    public static class InputManager
    {
        public static Xbox360GamePad[] Xbox360GamePads { get; } = Enumerable.Range(0, 4).Select(i => new Xbox360GamePad(i)).ToArray();

        public static void Update()
        {
            KeyboardState kb = Keyboard.GetState();
            foreach (Xbox360GamePad pad in Xbox360GamePads) pad.Update(kb);
        }
    }

    public class AnalogStick
    {
        Vector2 mLast;
        public Vector2 Position { get; private set; }

        internal void Set(Vector2 p) { mLast = Position; Position = p; }

        // Edge: the stick crossed 0.5 in that direction this frame.
        public bool AsDPadPushed(Xbox360GamePad.DPadDirection d) => Past(Position, d) && !Past(mLast, d);

        static bool Past(Vector2 p, Xbox360GamePad.DPadDirection d) => d switch
        {
            Xbox360GamePad.DPadDirection.Up => p.Y > .5f,
            Xbox360GamePad.DPadDirection.Down => p.Y < -.5f,
            Xbox360GamePad.DPadDirection.Left => p.X < -.5f,
            _ => p.X > .5f
        };
    }

    public class Xbox360GamePad
    {
        public enum Button
        {
            A = Buttons.A, B = Buttons.B, X = Buttons.X, Y = Buttons.Y, Start = Buttons.Start, Back = Buttons.Back,
            DPadUp = Buttons.DPadUp, DPadDown = Buttons.DPadDown, DPadLeft = Buttons.DPadLeft, DPadRight = Buttons.DPadRight,
            LeftShoulder = Buttons.LeftShoulder, RightShoulder = Buttons.RightShoulder,
            LeftTrigger = Buttons.LeftTrigger, RightTrigger = Buttons.RightTrigger, LeftStick = Buttons.LeftStick
        }

        public enum DPadDirection { Up, Down, Left, Right }

        static readonly (Keys, Buttons)[] sKeys =
        {
            (Keys.Up, Buttons.DPadUp), (Keys.Down, Buttons.DPadDown), (Keys.Left, Buttons.DPadLeft), (Keys.Right, Buttons.DPadRight),
            (Keys.Enter, Buttons.Start), (Keys.Escape, Buttons.Back), (Keys.Back, Buttons.Back),
            (Keys.A, Buttons.A), (Keys.B, Buttons.B), (Keys.X, Buttons.X), (Keys.Y, Buttons.Y),
            (Keys.Q, Buttons.LeftShoulder), (Keys.E, Buttons.RightShoulder), (Keys.D1, Buttons.LeftTrigger),
            (Keys.D3, Buttons.RightTrigger), (Keys.F, Buttons.LeftStick)
        };

        readonly int mIndex;
        Buttons mNow, mLast;
        bool mWasConnected;

        internal Xbox360GamePad(int index) { mIndex = index; }

        public GamePadState? SimulatedState { get; set; }
        public AnalogStick LeftStick { get; } = new AnalogStick();
        public bool IsConnected { get; private set; }
        public bool WasConnectedThisFrame => IsConnected && !mWasConnected;
        public bool WasDisconnectedThisFrame => !IsConnected && mWasConnected;

        public bool ButtonDown(Button b) => (mNow & (Buttons)b) != 0;
        public bool ButtonPushed(Button b) => ButtonDown(b) && (mLast & (Buttons)b) == 0;
        public bool AnyButtonPushed() => (mNow & ~mLast) != 0;
        public void SetVibration(float left, float right) => GamePad.SetVibration(mIndex, left, right);

        internal void Update(KeyboardState kb)
        {
            GamePadState s = SimulatedState ?? GamePad.GetState(mIndex);
            bool keys = SimulatedState == null && mIndex == 0;
            mLast = mNow;
            mWasConnected = IsConnected;
            mNow = 0;
            foreach (Button b in Enum.GetValues<Button>())
                if (s.IsButtonDown((Buttons)b)) mNow |= (Buttons)b;
            if (s.Triggers.Left > .5f) mNow |= Buttons.LeftTrigger;
            if (s.Triggers.Right > .5f) mNow |= Buttons.RightTrigger;
            Vector2 p = s.ThumbSticks.Left;
            if (keys)
            {
                foreach ((Keys k, Buttons b) in sKeys)
                    if (kb.IsKeyDown(k)) mNow |= b;
                p += new Vector2(Key(kb, Keys.L) - Key(kb, Keys.J), Key(kb, Keys.I) - Key(kb, Keys.K));
            }
            LeftStick.Set(Vector2.Clamp(p, -Vector2.One, Vector2.One));
            IsConnected = s.IsConnected || keys;
        }

        static int Key(KeyboardState kb, Keys k) => kb.IsKeyDown(k) ? 1 : 0;
    }
}
