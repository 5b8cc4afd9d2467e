using System;
using System.Security.Cryptography;
using System.Text;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;

namespace GartaVel.Core.Helpers
{
    /// <summary>
    /// Decrypts the cloud key with AES-CBC. The key is derived from the password and salt with
    /// PBKDF2 (SHA-256, 1000 rounds); the input vector is the MD5 hash of its text.
    /// </summary>
    public class CryptographyHelper : ICryptographyHelper
    {
        private readonly ICryptographySettings _cryptographySettings;

        public CryptographyHelper(ICryptographySettings cryptographySettings)
        {
            _cryptographySettings = cryptographySettings;
        }

        public string DecryptCloudKey(string data)
        {
            var key = Rfc2898DeriveBytes.Pbkdf2(_cryptographySettings.CloudKeyPasswordHash,
                Encoding.UTF8.GetBytes(_cryptographySettings.CloudKeySalt), 1000, HashAlgorithmName.SHA256, 32);
            var inputVector = MD5.HashData(Encoding.UTF8.GetBytes(_cryptographySettings.CloudKeyInputVector));

            using (var aes = Aes.Create())
            {
                aes.Key = key;

                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(data), inputVector));
            }
        }
    }
}
