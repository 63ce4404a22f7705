// Stand-in for the XNA video device (MonoGame's VideoPlayer throws on DesktopGL): plays nothing,
// keeps State and the flags, and hands a blank texture made on the running game's GraphicsDevice.
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace VideoDevice
{
    public class Video { }

    public class VideoPlayer
    {
        Texture2D mTexture;

        public MediaState State { get; private set; } = MediaState.Stopped;
        public bool IsLooped { get; set; }
        public bool IsMuted { get; set; }

        public void Play(Video video) => State = MediaState.Playing;
        public void Pause() => State = MediaState.Paused;
        public void Resume() => State = MediaState.Playing;
        public void Stop() => State = MediaState.Stopped;
        public void Dispose() => mTexture?.Dispose();

        // MonoGame has no public way to the running Game, so its internal Game.Instance is read.
        public Texture2D GetTexture() => mTexture ??= new Texture2D(((Game)typeof(Game)
            .GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GraphicsDevice, 1, 1);
    }
}
