/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, using 256-bit blocks and PKCS7 padding,
 * and exchanges the ciphertext as Base64. The key and IV are the UTF-8 bytes of
 * PhoneManager.crypt_http_pass and crypt_http_iv, so a round trip works only while both methods
 * see the same values. With a 256-bit block the IV must encode to 32 bytes, and the key must be
 * 16, 24 or 32 bytes.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace EvlaFen
{
    class PHPEncryptor
    {
        public static string DecryptRJ256(string prm_text_to_decrypt)
        {
            string sEncryptionKey = PhoneManager.crypt_http_pass;
            string sEncryptionIV = PhoneManager.crypt_http_iv;
            string sDecrypted = "";
            string StringToDecrypt = prm_text_to_decrypt;
            RijndaelManaged myRijndael = new RijndaelManaged();

            myRijndael.Padding = PaddingMode.PKCS7;
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.KeySize = 256;
            myRijndael.BlockSize = 256;
            // Assigning the IV property checks its length against the 256-bit block, and this line
            // is outside the try.
            myRijndael.IV = Encoding.UTF8.GetBytes(sEncryptionIV);
            myRijndael.Key = Encoding.UTF8.GetBytes(sEncryptionKey);

            // Bad Base64, a wrong key or invalid padding are all caught here, and the method then
            // returns the empty sDecrypted.
            try
            {
                byte[] key = Encoding.UTF8.GetBytes(sEncryptionKey);
                byte[] IV = Encoding.UTF8.GetBytes(sEncryptionIV);

                using (ICryptoTransform decryptor = myRijndael.CreateDecryptor(key, IV))
                {

                    using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(StringToDecrypt)))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // The StreamReader decodes the decrypted bytes as UTF-8, matching
                                // the encoding EncryptRJ256 uses.
                                sDecrypted = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Releases the algorithm object whether or not decryption succeeded.
                myRijndael.Clear();
            }
            return sDecrypted;
        }

        public static string EncryptRJ256(string prm_text_to_encrypt)
        {
            string sEncryptionKey = PhoneManager.crypt_http_pass;
            string sEncryptionIV = PhoneManager.crypt_http_iv;
            string sToEncrypt = prm_text_to_encrypt;
            RijndaelManaged myRijndael = new RijndaelManaged();
            myRijndael.Padding = PaddingMode.PKCS7;
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.KeySize = 256;
            myRijndael.BlockSize = 256;

            byte[] key = Encoding.UTF8.GetBytes(sEncryptionKey);
            byte[] IV = Encoding.UTF8.GetBytes(sEncryptionIV);
            // The key and IV are passed straight to CreateEncryptor here, without being set on the
            // object first.
            ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

            byte[] toEncrypt = Encoding.UTF8.GetBytes(sToEncrypt);

            csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
            // Writes the last padded block. Without it the final block never reaches msEncrypt.
            // For example, 5 bytes of input pad to 32 bytes, which is 44 Base64 characters, and
            // exactly 32 bytes of input gain a full extra block, giving 64.
            csEncrypt.FlushFinalBlock();

            return Convert.ToBase64String(msEncrypt.ToArray());
        }
    }
}
