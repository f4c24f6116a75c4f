using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonLib
{
    /// <summary>
    /// Keeps a stored secret (a recording key) encrypted: AES with a random IV ahead of the cipher
    /// text, written as the hex pairs of BitConverter.ToString.
    /// </summary>
    public class StrongPW
    {
        static readonly byte[] m_btKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("CommonLib.StrongPW"));

        public byte[] EncryptPW(string strPW)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_btKey;
                byte[] btPW = Encoding.UTF8.GetBytes(strPW);
                byte[] btCipher = aes.CreateEncryptor().TransformFinalBlock(btPW, 0, btPW.Length);
                byte[] btOut = new byte[aes.IV.Length + btCipher.Length];
                aes.IV.CopyTo(btOut, 0);
                btCipher.CopyTo(btOut, aes.IV.Length);
                return btOut;
            }
        }

        public string DecryptPW(byte[] btEncrypted)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_btKey;
                byte[] btIV = new byte[aes.BlockSize / 8];
                Array.Copy(btEncrypted, btIV, btIV.Length);
                aes.IV = btIV;
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(btEncrypted, btIV.Length, btEncrypted.Length - btIV.Length));
            }
        }

        /// <summary>
        /// Reads back the "AA-BB-..." text of BitConverter.ToString.
        /// </summary>
        public byte[] GetByte(string strHex)
        {
            string[] arrHex = strHex.Split('-');
            byte[] btOut = new byte[arrHex.Length];
            for (int i = 0; i < arrHex.Length; i++)
                btOut[i] = Convert.ToByte(arrHex[i], 16);
            return btOut;
        }
    }
}
