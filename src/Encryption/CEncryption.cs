using System;
using System.Security.Cryptography;
using System.Text;

namespace BRATEZA.Encryption
{
    /// <summary>
    /// Encrypts and decrypts text (operator passwords) with AES under the program's own key;
    /// the encrypted text is Base64. Empty text stays empty both ways.
    /// </summary>
    public class CEncryption
    {
        #region Constants

        private static readonly byte[] KEY = Encoding.ASCII.GetBytes("BRATEZA-Archive-Operator-Key-256");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("BRATEZA-IV-0001!");

        #endregion

        #region Methods

        /// <summary>
        /// Encrypts a text and returns it as Base64.
        /// </summary>
        /// <param name="sText">Plain text</param>
        public string EncryptString(string sText)
        {
            if (string.IsNullOrEmpty(sText))
            {
                return "";
            }
            byte[] bData = Encoding.UTF8.GetBytes(sText);
            using (Aes oAes = Aes.Create())
            using (ICryptoTransform oEncryptor = oAes.CreateEncryptor(KEY, IV))
            {
                return Convert.ToBase64String(oEncryptor.TransformFinalBlock(bData, 0, bData.Length));
            }
        }

        /// <summary>
        /// Decrypts a Base64 text made by EncryptString.
        /// </summary>
        /// <param name="sText">Encrypted text</param>
        public string DecryptString(string sText)
        {
            if (string.IsNullOrEmpty(sText))
            {
                return "";
            }
            byte[] bData = Convert.FromBase64String(sText);
            using (Aes oAes = Aes.Create())
            using (ICryptoTransform oDecryptor = oAes.CreateDecryptor(KEY, IV))
            {
                return Encoding.UTF8.GetString(oDecryptor.TransformFinalBlock(bData, 0, bData.Length));
            }
        }

        #endregion
    }
}
