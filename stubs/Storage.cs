/*
 * Stand-in for Microsoft.Xna.Framework.Storage, the console's storage device, which MonoGame
 * lacks and which is not rebuilt here. The device is always connected, the Begin/End calls
 * complete at once (the callback runs before Begin returns), and a container is a real folder
 * named after it under the save root: $STORAGE_SAVE_ROOT if set, else
 * <local application data, e.g. ~/.local/share>/SavedGames.
 */
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal static string SaveRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("STORAGE_SAVE_ROOT");
                if (!string.IsNullOrEmpty(root)) { return root; }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames");
            }
        }

        StorageDevice()
        {
        }

        public bool IsConnected { get { return true; } }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(new StorageContainer(Path.Combine(SaveRoot, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }

        /// <summary>
        /// An operation that has already finished; its wait handle is signalled.
        /// </summary>
        sealed class CompletedResult : IAsyncResult
        {
            readonly object _state;
            ManualResetEvent _waitHandle;

            internal readonly object Value;

            CompletedResult(object value, object state)
            {
                Value = value;
                _state = state;
            }

            internal static IAsyncResult Complete(object value, AsyncCallback callback, object state)
            {
                CompletedResult result = new CompletedResult(value, state);
                if (callback != null) { callback(result); }
                return result;
            }

            public object AsyncState { get { return _state; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    if (_waitHandle == null) { _waitHandle = new ManualResetEvent(true); }
                    return _waitHandle;
                }
            }
        }
    }

    /// <summary>
    /// A folder on disk, created when the container is opened. File names are relative to it.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        readonly string _path;

        internal StorageContainer(string path)
        {
            _path = path;
            Directory.CreateDirectory(_path);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(_path, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(_path, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(_path, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(_path, file), mode);
        }

        /// <summary>
        /// Nothing to release: each file is closed through its own stream.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
