/*
 * Saves and loads one XML-serialized game data object to console storage as a polled state
 * machine. Save and Load only set request flags. Update, called each frame, runs GetDevice once
 * the system guide is closed; GetDevice signs a player in and reuses or asks for a storage device,
 * then GetContainer opens the container and runs SaveData or LoadData. InitializeFileManager must
 * run first and only once, since it fixes the file name, container name and serializer type. A
 * save asked for while another is in progress is queued through _saveFlag and started again when
 * the first one finishes.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace DaldeRio.engineCore.file
{
    public class FileManager
    {
        static IAsyncResult _result;
        static StorageDevice _device;
        static StorageContainer _container;
        static Stream _stream;
        /// <summary>
        /// Built from the type given at initialization, so it must match the object GameData.Get
        /// returns and GameData.Set takes.
        /// </summary>
        static XmlSerializer _serializer;

        private static bool _initialized = false;
		static Object _selectorState;
        static bool _deviceRequested;
        static bool _saving;
        static bool _loading;
        private static bool _accessFlag;
        private static bool _saveFlag;

        static string _filename    = "file.sav";
        static string _displayname = "FILE";
		public static PlayerIndex playerIndex = PlayerIndex.One;

        public static bool saving { get { return _saving; } }
        public static bool loading { get { return _loading; } }

        public static void InitializeFileManager(string filename, string displayname, Type datatype)
        {
            if (_initialized) { throw new ArgumentException("FILEMANAGER INITIALIZEFILEMANAGER: FileManager already initialized!"); }
            _filename = filename;
            _displayname = displayname;
            _serializer = new XmlSerializer(datatype);
            _initialized = true;
        }

        protected static void CheckInitialization()
        {
            // If it isn't initialized, then something is wrong!
            if (!_initialized) { throw new ArgumentException("Error: FileManager not initialized! Please initialize the FileManager!"); }
        }

        public static void Save()
        {
            CheckInitialization();
            // A Save during an ongoing save only marks one more to follow, so several such calls
            // still give one extra save.
            if (_accessFlag) { _saveFlag = true; return; }
            _deviceRequested = true;
            _accessFlag = _saving = true;
        }

        public static void Load()
        {
            CheckInitialization();
            _deviceRequested = true;
            _loading = true;
            
        }

        public static bool AccessingDevice()
        {
            return _accessFlag;
        }

        /// <summary>
        /// Device work only starts while the guide is closed, since sign-in and the storage
        /// selector show guide UI. A pending request simply waits for a later Update.
        /// </summary>
        public static void Update()
        {
            // Fix for the StorageDevice exceptions bugging out the game..
            if (_deviceRequested && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
            {
                GetDevice();
            }
        }

        private static void GetDevice()
        {
            try
            {
                // The request is cleared first. The paths below that need a retry set it again, so
                // Update tries once more on a later frame.
                _deviceRequested = false;

                // Sign-in only required on Xbox 360
                if (GameData.XBOX)
                {
                    bool gamerSignedIn = GameData.LoggedInGamer(FileManager.playerIndex);

                    // If this player is not logged in, sign someone in now!
                    if (!gamerSignedIn)
                    {
                        // Keeps the request alive and opens sign-in, so the next Update after the
                        // guide closes checks again.
                        _deviceRequested = true;
                        GameData.SignInPlayer(FileManager.playerIndex);
                        return;
                    }

                    // Check to see whether the player we want is a guest
                    // We don't support saving games from guest users
                    foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                    {
                        if (gamer.PlayerIndex.Equals(playerIndex))
                        {
                            if (gamer.IsGuest)
                            {
                                // A guest player ends the request here, with nothing saved or
                                // loaded, and frees the device for later requests.
                                _saving = _loading = _accessFlag = false;
                                return;
                            }
                        }
                    }
                }

                // If there is already a device, just go with that.
                if (_device != null && _device.IsConnected)
                {
                    GetContainer();
                }
                else
                {
                    // Otherwise run the async to get the new device!
                    _selectorState = "Retrieving Device";
					// The selector runs asynchronously and calls GetDeviceComplete with the chosen
					// device.
					StorageDevice.BeginShowSelector(playerIndex, GetDeviceComplete, _selectorState);
                }
            }
            catch (Exception)
            {
                // Any failure re-arms the request, so the whole step is retried on a later Update.
                _deviceRequested = true;
            }
        }

        /// <summary>
        /// Asynchronous callback from 360
        /// </summary>
        private static void GetDeviceComplete(IAsyncResult result)
        {
            _device = StorageDevice.EndShowSelector(result);

            if (_device != null && _device.IsConnected)
            {
                GetContainer();
            }
            else
            {
                // With no usable device, a pending save or load is given up.
                _saving = _loading = _accessFlag = false;
            }
        }

        /// <summary>
        /// Opens the storage container and runs the pending save or load.
        /// </summary>
        private static void GetContainer()
        {
            try
            {
                // The open is started asynchronously but waited on right away, so this call blocks
                // until the container is ready.
                _result = _device.BeginOpenContainer(_displayname, null, null);
     
                // Wait for the WaitHandle to become signaled.
                _result.AsyncWaitHandle.WaitOne();

                _container = _device.EndOpenContainer(_result);

                // Close the wait handle.
                _result.AsyncWaitHandle.Close();

                // When both flags are set, saving wins.
                if (_saving)
                {
                    SaveData();
                }
                else if (_loading)
                {
                    LoadData();
                }
            }
            catch (Exception)
            {
                _deviceRequested = true;
            }
        }

        private static void SaveData()
        {            
            // Delete existing file if it is there already.
            if (_container.FileExists(_filename))
            {
                _container.DeleteFile(_filename);
            }

            try
            {
                // Open the save file
                _stream = _container.CreateFile(_filename);

                // Serialize the objects
                _serializer.Serialize(_stream, GameData.Get());
            }
            finally
            {
                // Closed on failure too, before the caller asks for the device again.
                if (_stream != null) _stream.Close();
                _container.Dispose();
            }
            
            _saving = false;
            _accessFlag = false;

            // Save starts a fresh device request, so the queued save runs through Update like any
            // other.
            if (_saveFlag)
            {
                _saveFlag = false;
                Save();
            }
        }

        private static void LoadData()
        {
            // If the file doesn't exist, we can just fail as the STANDARD defaults were already applied
            if (!_container.FileExists(_filename))
            {
                _loading = false;
                _container.Dispose();
                return;
            }

            // Load the file from the device
            _stream = _container.OpenFile(_filename, FileMode.Open);

            // Deserialization errors are swallowed, leaving the current game data as it is.
            try
            {
                object obj = _serializer.Deserialize(_stream);
                // GameData.Check decides whether the object read is acceptable. If it is not,
                // SaveData overwrites the file with the current GameData.Get() data.
                if (GameData.Check(obj))
                {
                    GameData.Set(obj);
                }
                else
                {
                    // Save file error! Bad version! Overwrite it.
                    _stream.Close();
                    _loading = false;

                    SaveData();
                }
                
            }
            catch
            {
                // Who cares if it fails, just keep going!
            }

            // Close
            _stream.Close();
            _container.Dispose();

            _loading = false;
        }
    }
}
