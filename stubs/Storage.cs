// Replacement for Microsoft.Xna.Framework.Storage (XNA 3.1), which MonoGame does not have.
// A StorageDevice is a folder for this game's saved games under the user's local application
// data; each StorageContainer is a subfolder of it. Only the members the game calls are here.

using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        readonly string path;

        StorageDevice(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The device for this game, its folder created if it is missing.
        /// </summary>
        internal static StorageDevice ForThisGame()
        {
            string folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                Assembly.GetExecutingAssembly().GetName().Name);
            Directory.CreateDirectory(folder);
            return new StorageDevice(folder);
        }

        public bool IsConnected
        {
            get { return Directory.Exists(path); }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string containerPath = Path.Combine(path, titleName);
            Directory.CreateDirectory(containerPath);
            return new StorageContainer(containerPath);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// Ends the container's use. Files are written straight to the folder, so nothing is left
        /// to commit.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
