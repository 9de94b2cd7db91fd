/*
 * Small static helpers: open a file through the shell, replace invalid file-name and path
 * characters in a string, and hash a string to a hex digest through an extension method.
 */
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace CadFilesExplorer.Options
{
    public static class FileUtils
    {
        /// <summary>
        /// Joins both invalid-character sets. A character found in both sets is simply replaced
        /// twice, with no effect the second time.
        /// </summary>
        static string InvalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

        public static void OpenFile(string fileName)
        {
            // UseShellExecute lets the operating system pick the program registered for the file's
            // type, so no executable has to be named.
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                FileName = fileName,
                UseShellExecute = true,
            };

            Process.Start(startInfo);
        }     

        public static string SanitizeFileName(this string str)
        {
            string invalid = InvalidChars;

            for (int i = 0; i < invalid.Length; i++)
            {
                char c = invalid[i];
                // Each invalid character is replaced everywhere it appears by the same lookup
                // string.
                str = str.Replace(c.ToString(), Lookup.Strings.a());
            }

            return str;
        }

        /// <summary>
        /// The SHA-256 of the text's UTF-8 bytes as lower-case hex.
        /// </summary>
        public static string xbe750f8fdf4d8c1d(this string text)
        {
            return System.Convert.ToHexString(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

    }
}
