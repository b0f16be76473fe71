using System.Security.Cryptography;
using System.Text;
using System;

namespace SolleVo.Utility
{
    public static class Security
    {
        /// <summary>
        /// Decrypts a Base 64 encrypted string (must match the encryption UTF8 or Default to be valid) with both the key and IV
        /// provided.  This method uses a DES crtp serv provider.
        /// </summary>
        /// <param name="sEncrypted"></param>
        /// <param name="byKey"></param>
        /// <param name="byIV"></param>
        /// <returns></returns>
        public static string DecryptStringB64(string sEncrypted, byte[] byKey, byte[] byIV)
        {
            // Initializes a new instance of the DESCrpyoServicveProvider and set the input and output stream and
            // key and IV properties to byte arrays we supplied.
            using (DESCryptoServiceProvider cryptProvider = new DESCryptoServiceProvider())
            {
                cryptProvider.Key = byKey;
                cryptProvider.IV = byIV;

                // Takes the encrypted passed in and convert it to the orginal ASCII text
                byte[] encryptedAsc = Convert.FromBase64String(sEncrypted);
                using (ICryptoTransform decryptor = cryptProvider.CreateDecryptor())
                {
                    byte[] decrypted = decryptor.TransformFinalBlock(encryptedAsc, 0, encryptedAsc.Length);

                    // Return the orginal ASCII text
                    return System.Text.Encoding.Default.GetString(decrypted);
                }
            }
        }

        /// <summary>
        /// Decrypts a Base 64 encrypted string (must match the encryption UTF8 or Default to be valid) with both the key and IV
        /// provided.  This method uses an AES Cryptology Service provider.
        /// </summary>
        /// <param name="sEncrypted"></param>
        /// <param name="byKey"></param>
        /// <param name="byIV"></param>
        /// <returns></returns>
        public static string DecryptStringAESB64(string sEncrypted, byte[] byKey, byte[] byIV)
        {
            // Initializes a new instance of the AesCryptoServiceProvider and set the
            // key and IV properties to byte arrays we supplied.
            using (AesCryptoServiceProvider cryptProvider = new AesCryptoServiceProvider())
            {
                cryptProvider.Key = byKey;
                cryptProvider.IV = byIV;

                // Takes the encrypted passed in and convert it to the orginal ASCII text
                byte[] encryptedAsc = Convert.FromBase64String(sEncrypted);
                using (ICryptoTransform decryptor = cryptProvider.CreateDecryptor())
                {
                    byte[] decrypted = decryptor.TransformFinalBlock(encryptedAsc, 0, encryptedAsc.Length);

                    // Return the orginal ASCII text
                    return System.Text.Encoding.Default.GetString(decrypted);
                }
            }
        }
    }
}
