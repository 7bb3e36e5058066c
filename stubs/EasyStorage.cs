// Stand-in for EasyStorage, a third-party XNA save library that no registry serves. Only the members
// that _Core.Storage calls: files in a save folder, one folder per container name, read and written
// through the streams Storage hands it. The device is ready at once.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    /// <summary>
    /// Save files live under the user's local application data folder, in SavedGames, then the
    /// container name, then the file name; Save creates the folder first, and PromptForDevice
    /// raises DeviceSelected at once, with no prompt shown.
    /// </summary>
    public enum Language { English, French, German, Italian }

    public static class EasyStorageSettings
    {
        public static void SetSupportedLanguages(params Language[] languages) { }
    }

    public enum SaveDeviceEventResponse { Nothing, Prompt, Force }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public delegate void FileAction(Stream stream);

    public interface ISaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, FileAction action);
        void Save(string containerName, string fileName, FileAction action);
    }

    public class SaveDevice : ISaveDevice
    {
        public bool IsReady { get { return true; } }

        static string PathOf(string containerName, string fileName)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return Path.Combine(root, "SavedGames", containerName, fileName);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(PathOf(containerName, fileName));
        }

        public void Load(string containerName, string fileName, FileAction action)
        {
            using (FileStream stream = File.OpenRead(PathOf(containerName, fileName)))
                action(stream);
        }

        public void Save(string containerName, string fileName, FileAction action)
        {
            string path = PathOf(containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                action(stream);
        }
    }

    public class SharedSaveDevice : SaveDevice, IGameComponent
    {
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event EventHandler DeviceSelected;

        public void Initialize() { }

        public void PromptForDevice()
        {
            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }
    }
}
