using System.IO;

namespace Utility
{
    public static class String
    {
        /// <summary>
        /// True for a path with a file name and no characters the file system refuses.
        /// </summary>
        public static bool IsValidFilePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            var fileName = Path.GetFileName(path);
            return fileName.Length > 0 && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        public static string ToUpperFirstLetter(string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }
}
