using System.IO;
using UnityEngine;

namespace GameBase
{
    /// <summary>
    /// Files the game keeps under Application.persistentDataPath, one folder a kind ("cache" for
    /// pictures made to be shared, "storage" for saved state). WriteCache and ContainCache work on
    /// the "cache" folder; GetFullPath creates the folder it names.
    /// </summary>
    public static class CacheHelper
    {
        private const string csCacheFolder = "cache";

        public static string GetFullPath(string fileName, string folder)
        {
            var dir = Path.Combine(Application.persistentDataPath, folder);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, fileName);
        }

        public static bool ContainCache(string fileName)
        {
            return File.Exists(GetFullPath(fileName, csCacheFolder));
        }

        public static void WriteCache(byte[] data, string fileName)
        {
            File.WriteAllBytes(GetFullPath(fileName, csCacheFolder), data);
        }
    }
}
