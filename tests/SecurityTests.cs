/*
 * Encrypts a fixed sentence with a provider's random key and IV, Base64-encodes it, and checks
 * that the DES and AES decrypt helpers in Security return the original text.
 */
using System;
using System.Security.Cryptography;
using Xunit;

namespace SolleVo.Utility.Tests
{
    public class SecurityTests
    {
        private const string csPlain = "The quick brown fox";

        private static string EncryptB64(SymmetricAlgorithm algorithm)
        {
            byte[] byPlain = System.Text.Encoding.Default.GetBytes(csPlain);
            // TransformFinalBlock encrypts the whole input in one call, padding included.
            return Convert.ToBase64String(algorithm.CreateEncryptor().TransformFinalBlock(byPlain, 0, byPlain.Length));
        }

        [Fact]
        public void DecryptStringB64ReadsDESText()
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                // The key and IV come from the same provider that encrypted the text, so
                // decryption has to reproduce it exactly.
                Assert.Equal(csPlain, Security.DecryptStringB64(EncryptB64(des), des.Key, des.IV));
            }
        }

        [Fact]
        public void DecryptStringAESB64ReadsAESText()
        {
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                Assert.Equal(csPlain, Security.DecryptStringAESB64(EncryptB64(aes), aes.Key, aes.IV));
            }
        }
    }
}
