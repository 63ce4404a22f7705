// Stand-in for EasyStorage (Xbox save devices): a working replacement keeping real files, one folder
// per container under $ZENRITEC_SAVE_DIR, else <LocalApplicationData>/ZenriTec. There is no device
// picker (PromptForDevice makes it ready, the events are never raised); Load and SaveAsync finish
// their callbacks before they return.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum SaveDeviceEventResponse { Force }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string container, string file);
        void Load(string container, string file, Action<Stream> load);
        void SaveAsync(string container, string file, Action<Stream> save);
    }

    public class SharedSaveDevice : IGameComponent, IAsyncSaveDevice
    {
#pragma warning disable CS0067
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
#pragma warning restore CS0067

        public bool IsReady { get; private set; }

        public void Initialize() { }
        public void PromptForDevice() => IsReady = true;
        public bool FileExists(string container, string file) => File.Exists(PathOf(container, file));

        public void Load(string container, string file, Action<Stream> load)
        {
            using (Stream s = File.OpenRead(PathOf(container, file))) load(s);
        }

        public void SaveAsync(string container, string file, Action<Stream> save)
        {
            string path = PathOf(container, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream s = File.Create(path)) save(s);
        }

        static string PathOf(string container, string file)
        {
            string root = Environment.GetEnvironmentVariable("ZENRITEC_SAVE_DIR");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenriTec");
            return Path.Combine(root, container, file);
        }
    }
}
