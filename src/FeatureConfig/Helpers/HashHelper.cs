/*
 * Hashes text with SHA-1 over its UTF-8 bytes and returns 40 uppercase hex characters with the
 * dashes from BitConverter removed. The cache provider compares this string exactly against the
 * remote .sha1 content.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace FeatureConfig.Helpers
{
    public static class HashHelper
    {
        public static string GetSha1(string content)
        {
            using (var sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(content)))
                    .Replace("-", "")
                    .ToUpperInvariant();
            }
        }
    }
}
