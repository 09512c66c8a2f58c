// Stand-in for the UnifiedIO plug-in (one file API over each platform's storage): paths such as
// "/games/<id>.gam" or "iapcache" are relative to Application.persistentDataPath.
using System.IO;
using UnityEngine;

namespace UnifiedIO
{
    internal static class StoragePath
    {
        /// <summary>The full path of a storage path under persistentDataPath.</summary>
        internal static string Full(string path)
        {
            return System.IO.Path.Combine(Application.persistentDataPath, (path ?? string.Empty).TrimStart('/', '\\'));
        }
    }

    public static class Directory
    {
        /// <summary>Makes the folder (and its parents) if it is missing.</summary>
        public static void Create(string path)
        {
            System.IO.Directory.CreateDirectory(StoragePath.Full(path));
        }

        /// <summary>Deletes the folder's files and subfolders; the folder itself stays.</summary>
        public static void DeleteContents(string path)
        {
            var info = new DirectoryInfo(StoragePath.Full(path));
            if (!info.Exists)
            {
                return;
            }
            foreach (var file in info.GetFiles())
            {
                file.Delete();
            }
            foreach (var folder in info.GetDirectories())
            {
                folder.Delete(true);
            }
        }
    }

    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(StoragePath.Full(path));
        }

        public static byte[] ReadBytes(string path)
        {
            return System.IO.File.ReadAllBytes(StoragePath.Full(path));
        }

        public static void WriteBytes(string path, byte[] data)
        {
            System.IO.File.WriteAllBytes(StoragePath.Full(path), data);
        }

        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(StoragePath.Full(path), text);
        }
    }
}
