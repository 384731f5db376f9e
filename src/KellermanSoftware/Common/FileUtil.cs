using System.IO;

namespace KellermanSoftware.Common
{
    /// <summary>
    /// Path helpers
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// The folder part of a path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ExtractPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// The file name part of a path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ExtractFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
