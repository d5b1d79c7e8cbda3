/*
 * Computes a file's SHA-256 digest as a lowercase hex string. It returns an empty string when the
 * file is missing or hashing throws, so callers treat empty as having no usable checksum.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Launcher
{
    class Checksum
    {
        /// <summary>
        /// One hash instance is created once and shared by every call rather than made per file.
        /// </summary>
        static SHA256 Sha256 = SHA256.Create();
        private static string BytesToString(byte[] bytes)
        {
            string result = "";
            // Each byte becomes two lowercase hex digits, for example 0x0A gives "0a", so a
            // 32-byte digest yields 64 characters.
            foreach (byte b in bytes) result += b.ToString("x2");
            return result;
        }

        private static byte[] GetHashSha256(string filename)
        {
            using (FileStream stream = File.OpenRead(filename))
            {
                return Sha256.ComputeHash(stream);
            }
        }

        public static string SHA256CheckSum(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return String.Empty;
                }

                    return
                        BytesToString(GetHashSha256(filePath));

            }
            catch
            {
                Console.WriteLine("Checksum failed.");
                return string.Empty;
            }

        }
    }
}
