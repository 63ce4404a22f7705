// Stand-in for FlatRedBall.Audio (XACT): takes the project file names and hands out named cues that
// keep their play state and variables; nothing is loaded or played.
using System.Collections.Generic;

namespace FlatRedBall.Audio
{
    public static class AudioManager
    {
        public static void Initialize(string xgs, string xwb, string xsb) { }

        public static Sound GetSound(string cueName) => new Sound(cueName);
    }

    public class Sound
    {
        internal Sound(string name) { Name = name; }

        public string Name { get; }
        public bool IsPlaying { get; private set; }
        public Dictionary<string, float> Variables { get; } = new Dictionary<string, float>();

        public void Play() => IsPlaying = true;
        public void Stop() => IsPlaying = false;
    }
}
