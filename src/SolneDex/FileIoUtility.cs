using System.IO;

namespace SolneDex
{
    public static class FileIoUtility
    {
        /// <summary>
        /// Writes text to path, creating its folder when missing.
        /// </summary>
        public static void SaveFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }
}
