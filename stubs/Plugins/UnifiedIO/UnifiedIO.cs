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

        /// <summary>
        /// The storage paths of the folder's files that match the pattern (e.g. "*.gam"); none
        /// when the folder is missing.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern)
        {
            var full = StoragePath.Full(path);
            if (!System.IO.Directory.Exists(full))
            {
                return new string[0];
            }
            var files = System.IO.Directory.GetFiles(full, searchPattern);
            for (var i = 0; i < files.Length; i++)
            {
                files[i] = path.TrimEnd('/', '\\') + "/" + System.IO.Path.GetFileName(files[i]);
            }
            return files;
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

        public static string ReadText(string path)
        {
            return System.IO.File.ReadAllText(StoragePath.Full(path));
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
