// Stand-in for the third-party cabinet library CabLib (not served by the package registry): the
// members the client's system manager calls. An archive is a zip of the listed files, encrypted
// as a whole with AES under a key made from the pass phrase (SHA-256); the IV leads the file.
// Extracting with another pass phrase fails, as with the real library.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace CabLib
{
    /// <summary>
    /// Packs files into an encrypted archive.
    /// </summary>
    public class Compress
    {
        private string m_strKey = "";
        private string m_strTempDir = Path.GetTempPath();

        public void SetEncryptionKey(string strKey)
        {
            m_strKey = strKey;
        }

        /// <summary>
        /// The folder where the plain archive is built before it is encrypted.
        /// </summary>
        public void SetTempDirectory(string strTempDir)
        {
            m_strTempDir = strTempDir;
        }

        /// <summary>
        /// Each item of lstFiles is a string[]{full path, name inside the archive}. bCompress
        /// chooses deflate over plain storage; nSplitSize (the largest volume) is not reached here.
        /// </summary>
        public void CompressFileList(ArrayList lstFiles, string strCabFile, bool bCompress, int nSplitSize)
        {
            Directory.CreateDirectory(m_strTempDir);
            string strZip = Path.Combine(m_strTempDir, Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (ZipArchive zip = ZipFile.Open(strZip, ZipArchiveMode.Create))
                {
                    foreach (string[] arrFile in lstFiles)
                        zip.CreateEntryFromFile(arrFile[0], arrFile[1], bCompress ? CompressionLevel.Optimal : CompressionLevel.NoCompression);
                }
                using (Aes aes = CabKey.Create(m_strKey))
                using (FileStream fsOut = File.Create(strCabFile))
                {
                    fsOut.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(fsOut, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    using (FileStream fsIn = File.OpenRead(strZip))
                        fsIn.CopyTo(cs);
                }
            }
            finally
            {
                File.Delete(strZip);
            }
        }
    }

    /// <summary>
    /// Unpacks an archive made by Compress.
    /// </summary>
    public class Extract
    {
        private string m_strKey = "";

        public void SetDecryptionKey(string strKey)
        {
            m_strKey = strKey;
        }

        /// <summary>
        /// Writes every file of the archive into strDestDir, over files of the same name. Throws
        /// when the key is not the one the archive was made with.
        /// </summary>
        public void ExtractFile(string strCabFile, string strDestDir)
        {
            MemoryStream ms = new MemoryStream();
            using (Aes aes = CabKey.Create(m_strKey))
            using (FileStream fsIn = File.OpenRead(strCabFile))
            {
                byte[] arrIV = new byte[aes.IV.Length];
                fsIn.Read(arrIV, 0, arrIV.Length);
                aes.IV = arrIV;
                using (CryptoStream cs = new CryptoStream(fsIn, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    cs.CopyTo(ms);
            }
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                    entry.ExtractToFile(Path.Combine(strDestDir, entry.FullName), true);
            }
        }
    }

    internal static class CabKey
    {
        /// <summary>
        /// AES with the key made from the pass phrase and a fresh IV.
        /// </summary>
        public static Aes Create(string strKey)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(strKey));
            return aes;
        }
    }
}
