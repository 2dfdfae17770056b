// Plain stand-in for Microsoft.Xna.Framework.Storage of XNA Framework 3.1: one always-connected device whose
// containers are folders under $HOME/SavedGames/ColonyDefense.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        string path;

        // The folder is $HOME/SavedGames/ColonyDefense/<name>, created on open.
        internal StorageContainer(string name)
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            path = System.IO.Path.Combine(home, "SavedGames", "ColonyDefense", name);
            Directory.CreateDirectory(path);
        }

        public string Path { get { return path; } }

        // The program's own folder.
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar); }
        }

        public void Dispose()
        {
        }
    }
}
