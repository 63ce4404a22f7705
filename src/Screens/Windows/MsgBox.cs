/*
 * Declares a callback type that receives the gamepad for input handling, and two button layouts:
 * Ok on its own, or Yes and No.
 */
using ZenriTec.Objects.Base;
using FlatRedBall;
using ZenriTec.Screens.Levels;
using ZenriTec.Screens.Base;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Math.Splines;
using ZenriTec.ParticleEngine;
using FlatRedBall.Math.Geometry;
using ZenriTec.Objects.Font;
using FlatRedBall.Math;
using ZenriTec.Sounds;

namespace ZenriTec.Screens.Windows
{
    public delegate void MsgBoxInputCallback(Xbox360GamePad gamePad);
    public enum MsgBoxStyle { Ok, YesNo }
}
