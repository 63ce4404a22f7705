/*
 * Holds the game's option values in one process-wide instance and moves four of them to and from
 * an XML stream. SaveOptions copies sound-effect volume, music volume, vibration and hints into a
 * new OptionsSaveData through PrepareData and serializes it. LoadOptions deserializes one and
 * writes the same four values back through SetData. Resolution, game name and the splash flag live
 * only in memory and start from their field defaults on each run.
 */
using System.IO;
using System.Xml.Serialization;
using ZenriTec.Storage;

namespace ZenriTec.Config
{
    public sealed class ConfigManager
    {


        private bool mDRARETROSplashDisplayComplete;

        public static ConfigManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// These resolution defaults stay in effect until a caller sets them; they are not part of
        /// OptionsSaveData, so loading options never changes them.
        /// </summary>
        private int mResX = 1280;
        private int mResY = 720;

        /// <summary>
        /// These are the starting values before any load; a successful LoadOptions overwrites both
        /// volumes and the two flags below.
        /// </summary>
        private int mMusicVolume = 10;
        private int mSoundFxVolume = 10;

        private bool mVibration = true;
        private bool mHints = true;

        private string mGameName = "ZenriTec";

        /// <summary>
        /// Created once per instance and reused by both save and load, because the serializer is
        /// bound to the OptionsSaveData type.
        /// </summary>
        private readonly XmlSerializer mSerializer = new XmlSerializer(typeof(OptionsSaveData));

        /// <summary>
        /// The static initializer creates this object before Instance is first read; with the
        /// constructor private, outside code can only reach this one object.
        /// </summary>
        private static readonly ConfigManager mInstance = new ConfigManager();
        private ConfigManager()
        {
        }


        public void SaveOptions(Stream stream)
        {
            OptionsSaveData sd = new OptionsSaveData();
            PrepareData(ref sd);

            // An exception thrown by the serializer is caught here and is not passed on to the
            // caller.
            try
            {
                mSerializer.Serialize(stream, sd);
            }
            catch
            {
            }

        }

        public void LoadOptions(Stream stream)
        {

            try
            {
                // If the result is null, SetData throws on its first read of sd; that exception
                // and any parse error both land in the catch below, and because the first
                // assignment is the one that fails, none of the four fields change.
                OptionsSaveData sd = mSerializer.Deserialize(stream) as OptionsSaveData;
                SetData(sd);
            }
            catch
            {

            }
        }

        public void PrepareData(ref OptionsSaveData sd)
        {
            sd.SoundFxVolume = mSoundFxVolume;
            sd.MusicVolume = mMusicVolume;

            sd.Vibration = mVibration;
            sd.Hints = mHints;
        }

        public void SetData(OptionsSaveData sd)
        {
            mSoundFxVolume = sd.SoundFxVolume;
            mMusicVolume = sd.MusicVolume;

            mVibration = sd.Vibration;
            mHints = sd.Hints;
        }

        /// <summary>
        /// ResX Property
        /// </summary>
        public int ResX
        {
            get
            {
                return mResX;
            }
            set
            {
                mResX = value;
            }
        }

        /// <summary>
        /// ResY Property
        /// </summary>
        public int ResY
        {
            get
            {
                return mResY;
            }
            set
            {
                mResY = value;
            }
        }


        /// <summary>
        /// Name of the game/application.
        /// </summary>
        public string GameName
        {
            get
            {
                return mGameName;
            }
            set
            {
                mGameName = value;
            }
        }

        /// <summary>
        /// Music volume Property
        /// </summary>
        public int MusicVolume
        {
            get
            {
                return mMusicVolume;
            }
            set
            {
                mMusicVolume = value;
            }
        }

        /// <summary>
        /// Sound effects volume Property
        /// </summary>
        public int SoundFxVolume
        {
            get
            {
                return mSoundFxVolume;
            }
            set
            {
                mSoundFxVolume = value;
            }
        }

        /// <summary>
        /// Vibration Property
        /// </summary>
        public bool Vibration
        {
            get
            {
                return mVibration;
            }
            set
            {
                mVibration = value;
            }
        }

        /// <summary>
        /// WWhether hints are displayed.
        /// </summary>
        public bool Hints
        {
            get
            {
                return mHints;
            }
            set
            {
                mHints = value;
            }
        }

        // Whether the splash screen has already been shown during this session (not persisted).
        public bool DraretroSplashDisplayComplete
        {
            get
            {
                return mDRARETROSplashDisplayComplete;
            }
            set
            {
                mDRARETROSplashDisplayComplete = value;
            }
        }

    }
}
