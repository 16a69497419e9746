// Stand-in for XNA's Microsoft.Xna.Framework.Storage (Xbox storage devices), which MonoGame does
// not have. A device is a real folder on this machine; only the members the game calls are here.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A storage device backed by the folder RootPath.
    /// </summary>
    public class StorageDevice
    {
        /// <summary>
        /// The folder that holds every container; tests point it at a temporary folder.
        /// </summary>
        public static string RootPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames");

        /// <summary>
        /// The folder is always there, so the device never goes away.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the named container, creating its folder on first use.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(RootPath, titleName)).FullName);
        }
    }

    /// <summary>
    /// One container: a folder the game writes its files into.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        private string path;

        public StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
