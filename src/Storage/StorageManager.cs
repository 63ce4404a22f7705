using System.IO;
using System.Xml.Serialization;
using EasyStorage;
using ZenriTec.Config;
using ZenriTec.Objects.Game;

namespace ZenriTec.Storage
{
    /// <summary>
    /// Thread-Safe Storage Manager Class. Uses EasyStorage to manage reading/writing data
    /// to flash and save devices.
    /// </summary>
    public sealed class StorageManager
    {
        #region Singleton
        /// <summary>
        /// Static, thread-safe singleton instance
        /// </summary>
        private static readonly StorageManager mInstance = new StorageManager();

        /// <summary>
        /// The single instance of the Storage Manager
        /// </summary>
        public static StorageManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Storage Manager implemented as a Singleton Pattern
        /// </summary>
        private StorageManager()
        {
        }
        #endregion

        #region Private Constants
        /// <summary>
        /// Name of the container that all files will be stored into
        /// </summary>
        private const string mContainerName = "ZenriTec";
        
        /// <summary>
        /// File name used to store data to the save device
        /// </summary>
        private const string mOptionsFileName = "options.dat";

        /// <summary>
        /// Single-player progress is kept in its own file so it can be saved and loaded separately
        /// from options.
        /// </summary>
        private const string mSpFileName = "sp.dat";
        #endregion

        #region Private Fields
        /// <summary>
        /// Save device used when saving/loading data
        /// </summary>
        private IAsyncSaveDevice mDevice;
        #endregion

        #region Public Methods

        public void InitDevice(IAsyncSaveDevice saveDevice)
        {
            mDevice = saveDevice;

            // The cast assumes the device passed in is a SharedSaveDevice; any other
            // implementation throws here.
            SharedSaveDevice device = (SharedSaveDevice)mDevice;

            // Cancelling the device picker forces it to show again, so play cannot continue
            // without a chosen storage device.
            device.DeviceSelectorCanceled += delegate(object s, SaveDeviceEventArgs e)
            {
                e.Response = SaveDeviceEventResponse.Force;
            };

            // Unplugging the device likewise forces a new selection instead of letting the game
            // run without storage.
            device.DeviceDisconnected += delegate(object s, SaveDeviceEventArgs e)
            {
                e.Response = SaveDeviceEventResponse.Force;
            };

            // Selection is asynchronous; saves and loads silently do nothing until IsReady becomes
            // true.
            device.PromptForDevice();
        }

        /// <summary>
        /// Save the Mini Game's Options
        /// </summary>
        public void SaveOptions()
        {
            // Saving is skipped without a ready device, so changes made before selection finishes
            // are lost unless saved again.
            if (mDevice.IsReady)
            {
                mDevice.SaveAsync(mContainerName, mOptionsFileName, ConfigManager.Instance.SaveOptions);
            }
        }

        /// <summary>
        /// Load the Mini Game's Options
        /// </summary>
        public void LoadOptions()
        {
            // A missing file leaves the current in-memory options untouched, which is the
            // first-run case.
            if (mDevice.IsReady && mDevice.FileExists(mContainerName, mOptionsFileName))
            {
                // Load saved game data
                mDevice.Load(mContainerName, mOptionsFileName, ConfigManager.Instance.LoadOptions);
            }
        }

        public void SaveSpData()
        {
            if (mDevice.IsReady)
            {
                mDevice.SaveAsync(mContainerName, mSpFileName, PlayerManager.Instance.SaveSpData);
            }
        }
        
        public void LoadSpData()
        {
            if (mDevice.IsReady && mDevice.FileExists(mContainerName, mSpFileName))
            {
                // Load saved game data
                mDevice.Load(mContainerName, mSpFileName, PlayerManager.Instance.LoadSpData);
            }
        }
        #endregion
    }
}
