/*
 * Contract for a window: add its visuals across a list of layers, handle gamepad input each frame
 * with the owning screen, then Destroy.
 */
using System.Collections.Generic;
using ZenriTec.Screens.Base;
using FlatRedBall.Input;
using ZenriTec.Objects.Base;
using FlatRedBall.Graphics;

namespace ZenriTec.Screens.Windows
{
    /// <summary>
    /// Standard window interface.
    /// </summary>
    public interface IWindow
    {
        void AddToManagers(List<Layer> layers);
        void HandleInput(Xbox360GamePad gamePad, Screen screen);
        void Destroy();
    }
}
