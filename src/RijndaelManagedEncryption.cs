/*
 * Encrypts and decrypts text with AES in CBC mode with PKCS7 padding. The key is derived from a
 * passphrase with PBKDF2, using a fixed salt and 10000 iterations. Encrypt writes a new random
 * 16-byte IV ahead of the ciphertext and returns both as Base64. Decrypt reads that layout back,
 * rebuilding the same key from the same passphrase. For example, a 5-byte UTF-8 text pads to one
 * 16-byte block, so the output is 16 + 16 = 32 bytes, or 44 Base64 characters.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvlaFen
{
    /// <summary>
    /// Criptografia do arquivo de configuração (phoneCFG.ini): AES (Rijndael, bloco de 128 bits)
    /// com chave derivada da frase secreta (PBKDF2). O texto cifrado leva o IV na frente, em Base64.
    /// </summary>
    public static class RijndaelManagedEncryption
    {
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("EvlaFen.phoneCFG");

        public static bool IsBase64String(string text)
        {
            // Null, empty or whitespace-only text counts as not Base64 before any parsing is
            // tried.
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            try
            {
                Convert.FromBase64String(text.Trim());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static string Encrypt(string plainText, string passphrase)
        {
            using (RijndaelManaged rijndael = CreateCipher(passphrase))
            {
                // A fresh IV on every call means the same text and passphrase give different
                // output each time; the IV is stored in the clear so Decrypt can recover it.
                rijndael.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(rijndael.IV, 0, rijndael.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, string passphrase)
        {
            byte[] data = Convert.FromBase64String(cipherText.Trim());
            using (RijndaelManaged rijndael = CreateCipher(passphrase))
            {
                // The IV length is BlockSize / 8, that is 128 / 8 = 16 bytes, matching what
                // Encrypt wrote at the front.
                byte[] iv = new byte[rijndael.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                rijndael.IV = iv;
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                {
                    // Input shorter than 16 bytes makes the IV copy throw, and a wrong passphrase
                    // or altered data usually fails the padding check with a
                    // CryptographicException.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static RijndaelManaged CreateCipher(string passphrase)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.BlockSize = 128;
            rijndael.KeySize = 256;
            // The same passphrase and salt always yield the same 32-byte (256-bit) key, which is
            // what lets Decrypt reverse Encrypt.
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(passphrase, salt, 10000))
            {
                rijndael.Key = derive.GetBytes(32);
            }
            return rijndael;
        }
    }
}
