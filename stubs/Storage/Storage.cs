// Small working replacement for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame
// lacks: the storage device is a folder on disk (under the user's local application data),
// and a container is a subfolder of it named after the container.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        readonly string rootPath;

        StorageDevice(string rootPath) { this.rootPath = rootPath; }

        /// <summary>Where the device keeps its containers; DALVAVO_STORAGE overrides it.</summary>
        public static string RootPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("DALVAVO_STORAGE");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalvaVo");
                return path;
            }
        }

        /// <summary>There is one device and no selector UI: it is chosen at once.</summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return new StorageDevice(RootPath);
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(callback, displayName);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            string path = Path.Combine(rootPath, (string)result.AsyncState);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }

        static IAsyncResult Complete(AsyncCallback callback, object state)
        {
            Result result = new Result(state);
            if (callback != null) callback(result);
            return result;
        }

        class Result : IAsyncResult
        {
            readonly ManualResetEvent handle = new ManualResetEvent(true);
            public Result(object state) { AsyncState = state; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return handle; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }

        /// <summary>The folder that holds this container's files.</summary>
        public string Path { get; private set; }

        public void Dispose() { }
    }
}
