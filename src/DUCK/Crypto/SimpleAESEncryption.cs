/*
 * Encrypts and decrypts UTF-8 text with AES, using the password bytes directly as the key. Encrypt
 * makes a fresh random IV on each call and returns it with the ciphertext, both as Base64, in
 * AESEncryptedText. Decrypt needs that same IV and password to reverse it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DUCK.Crypto
{
    public static class SimpleAESEncryption
    {
        public static AESEncryptedText Encrypt(string plainText, string password)
        {
            using (Aes aes = Aes.Create())
            {
                // Because the IV is new on each call, encrypting the same text twice gives
                // different ciphertext.
                aes.GenerateIV();
                aes.Key = ConvertToKeyBytes(aes, password);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                byte[] encryptedTextBytes =
                    aes.CreateEncryptor().TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length);

                AESEncryptedText encryptedText = new AESEncryptedText();
                encryptedText.IV = Convert.ToBase64String(aes.IV);
                encryptedText.EncryptedText = Convert.ToBase64String(encryptedTextBytes);

                return encryptedText;
            }
        }

        public static string Decrypt(AESEncryptedText encryptedText, string password)
        {
            return Decrypt(encryptedText.EncryptedText, encryptedText.IV, password);
        }

        public static string Decrypt(string encryptedText, string iv, string password)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] ivBytes = Convert.FromBase64String(iv);

                byte[] encryptedTextBytes = Convert.FromBase64String(encryptedText);

                // Key and IV go straight to the decryptor, and a wrong password usually fails
                // during padding removal with a CryptographicException.
                byte[] decryptedTextBytes = aes.CreateDecryptor(ConvertToKeyBytes(aes, password), ivBytes)
                    .TransformFinalBlock(encryptedTextBytes, 0, encryptedTextBytes.Length);

                return Encoding.UTF8.GetString(decryptedTextBytes);
            }
        }

        private static byte[] ConvertToKeyBytes(SymmetricAlgorithm algorithm, string password)
        {
            // GenerateKey is called only so that algorithm.Key has the current key size; its
            // random bytes are not used.
            algorithm.GenerateKey();
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            int keySizeInBytes = algorithm.Key.Length;
            // The UTF-8 password bytes are fitted to the key size: a 5-byte password with a
            // 32-byte key fills the first 5 bytes and the rest stay zero, while a longer password
            // is cut to 32 bytes.
            if (passwordBytes.Length != keySizeInBytes)
            {
                byte[] keyBytes = new byte[keySizeInBytes];
                Array.Copy(passwordBytes, keyBytes, Math.Min(passwordBytes.Length, keyBytes.Length));
                passwordBytes = keyBytes;
            }

            return passwordBytes;
        }

        [Serializable]
        public struct AESEncryptedText
        {
            public string IV;
            public string EncryptedText;
        }
    }
}
