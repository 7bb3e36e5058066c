/*
 * Queues one read or write of an IStorageUser and carries it out on a later Update, once the
 * EasyStorage save device is ready. Initialize must run first: it creates a shared save device,
 * adds it to the game's components and prompts the player for a device. Read and Write only record
 * the user and file name and raise a flag. Update polls the device each frame and performs a
 * pending read before a pending write. Both requests share the same storageUser and fileName
 * fields, so a later call replaces the target of an earlier one not yet done. All storage
 * exceptions are swallowed.
 */
namespace _Core
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Storage;
    using System;
    using System.IO;

    public class Storage 
    {
    #region Private Data

        private const int storageFileVersion = 1;
        private EasyStorage.ISaveDevice saveDevice;
        /// <summary>
        /// Guards against adding a second save device component on repeated Initialize calls.
        /// </summary>
        private bool initialized;

        private readonly string storageContainerName;
        private string fileName;

        private bool timeToWrite;
        private bool timeToRead;

        private IStorageUser storageUser;
    #endregion

    #region Accessors
        public Storage(string _storageContainerName)
        {
            storageContainerName = _storageContainerName; 
        }

    #endregion

        public void Initialize(Game game)
        {
            if (!initialized)
            {
                EasyStorage.EasyStorageSettings.SetSupportedLanguages(
                    EasyStorage.Language.English ,
                    EasyStorage.Language.French ,
                    EasyStorage.Language.German ,
                    EasyStorage.Language.Italian
                    );

                EasyStorage.SharedSaveDevice d = new EasyStorage.SharedSaveDevice();
                game.Components.Add(d);

                saveDevice = d;

                // Cancelling the selector or disconnecting the device replies Force, so the player
                // is made to choose a device again.
                d.DeviceSelectorCanceled += delegate(object s, EasyStorage.SaveDeviceEventArgs e)
                {
                    e.Response = EasyStorage.SaveDeviceEventResponse.Force;
                };

                d.DeviceDisconnected += delegate(object s, EasyStorage.SaveDeviceEventArgs e)
                {
                    e.Response = EasyStorage.SaveDeviceEventResponse.Force;
                };

                d.PromptForDevice();

                // Subscribed after the prompt; when a device is picked it becomes the device used
                // by the later calls.
                d.DeviceSelected += delegate(object s, System.EventArgs e)
                {
                    //save device has been selected:
                    saveDevice = (EasyStorage.SaveDevice)s;
                };


                initialized = true;
            }
        }

        public bool FileExists(string fileName)
        {
            // Before Initialize, saveDevice is null; the resulting exception is caught and false
            // is returned.
            try
            {
                if (saveDevice.IsReady)
                {
                    return saveDevice.FileExists(storageContainerName, fileName);
                }
            }
            catch { }

            return false;
        }

        public bool CanSave()
        {
            try
            {
                if (saveDevice.IsReady)
                {
                    return true;
                }
            }
            catch { }
    
            return false;
        }

        public void Update()
        {
            if (timeToRead)
            {
                try
                {
                    // Is the storage container available for reading yet?
                    if ( saveDevice.IsReady)
                    {
                        // The flag is cleared before loading, so a missing file or a failed load
                        // ends the request instead of retrying every frame.
                        timeToRead = false;

                        if ( saveDevice.FileExists(storageContainerName, fileName))
                        {
                            saveDevice.Load(storageContainerName, fileName, delegate(Stream stream)
                                {
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        storageUser.Read(reader);
                                    }
                                }
                            );
                        }
                    }
                }
                catch { }
            }

            if (timeToWrite)
            {
                try
                {
                    // Is the storage container available for writing yet?
                    if (saveDevice.IsReady)
                    {
                        // Cleared before saving for the same reason: a failed save is dropped, not
                        // retried.
                        timeToWrite = false;

                        saveDevice.Save(storageContainerName, fileName, delegate(Stream stream)
                            {
                                using (StreamWriter writer = new StreamWriter(stream))
                                {
                                    storageUser.Write(writer);
                                }
                            }
                        );
                    }
                }
                catch { }
            }
        }

        public void Read(IStorageUser _storageUser, string _fileName)
        {
            storageUser = _storageUser;
            fileName = _fileName;

            timeToRead = true;
        }

        public void Write(IStorageUser _storageUser, string _fileName)
        {
            storageUser = _storageUser;
            fileName = _fileName;

            timeToWrite = true;
        }
    }
}
