/*
 * Public fields holding sound and music volumes plus vibration and hint toggles.
 */
using System.Xml.Serialization;

namespace ZenriTec.Storage
{
    public class OptionsSaveData
    {
        public int SoundFxVolume;
        public int MusicVolume;
        public bool Vibration;
        public bool Hints;
    }
}
