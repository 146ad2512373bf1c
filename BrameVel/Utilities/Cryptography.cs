using System;
using System.Security.Cryptography;
using System.Text;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Encrypts a user's password before it is posted to the server's login. The same plain text
    /// always gives the same cipher text, so the server compares it with its own encryption of the
    /// stored password.
    /// </summary>
    public static class Cryptography
    {
        private const string Passphrase = "BrameVel.RoomPanel";

        public static string Encrypt(string plain)
        {
            using (var sha = SHA256.Create())
            using (var aes = Aes.Create())
            {
                byte[] key = sha.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
                byte[] iv = new byte[16];
                Array.Copy(sha.ComputeHash(key), iv, iv.Length);
                aes.Key = key;
                aes.IV = iv;
                using (var encryptor = aes.CreateEncryptor())
                {
                    byte[] input = Encoding.UTF8.GetBytes(plain ?? string.Empty);
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
                }
            }
        }
    }
}
