/*
 * Produces the Auth header value as an HMAC-SHA256 of the client id plus the function name,
 * encoded as Base64. The key is a rearranged copy of the client id, with the function name
 * appended. Both ids come from the caller, so the same inputs always give the same signature.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WordChallenge.CoreUtil
{
    // Security utility.
    // Generate secret and Signature
    class Security
    {
        private static string GenerateSecret(string clientID, string funcName)
        {
            char[] chars = clientID.ToCharArray();

            // Example: "abcde" reverses to "edcba". Swapping each adjacent pair gives "debca", and
            // the last character of an odd-length id stays in place.
            Array.Reverse(chars);

            //Swap position 01 23 45 67 89 01... 
            for (int pos = 0; pos + 1 < chars.Length; pos = pos + 2)
            {
                char swapChar = chars[pos];
                chars[pos] = chars[pos + 1];
                chars[pos + 1] = swapChar;
            }

            // The function name is appended unchanged, so "debca" with "ExamResult" gives the key
            // "debcaExamResult".
            return new string(chars) + funcName;
        }

        public static string GenerateSigature(string clientID, string funcName)
        {
            string secret = GenerateSecret(clientID, funcName);

            var secretBytes = Encoding.UTF8.GetBytes(secret);
            // The signed message is the plain concatenation, for example "abcdeExamResult".
            var sourceBytes = Encoding.UTF8.GetBytes(clientID + funcName);

            string result = "";
            using (var hmacSha256 = new HMACSHA256(secretBytes))
            {
                var hashMessage = hmacSha256.ComputeHash(sourceBytes);
                // A 32-byte HMAC-SHA256 value always encodes to 44 Base64 characters ending in
                // "=".
                result = Convert.ToBase64String(hashMessage);
            }

            return result;
        }
    }
}
