using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace aeroCrypt
{
    /// <summary>
    /// Keeps a string in a file encrypted with RSA. The key pair lives in the user's key
    /// container "MCryptRSA"; the text is encrypted in blocks that fit the key size.
    /// </summary>
    public class MCryptRSA
    {
        private const int KeySize = 2048;
        private const int PlainBlock = 200;
        private const int CipherBlock = KeySize / 8;

        private static RSACryptoServiceProvider CreateProvider()
        {
            CspParameters csp = new CspParameters();
            csp.KeyContainerName = "MCryptRSA";
            return new RSACryptoServiceProvider(KeySize, csp);
        }

        /// <summary>
        /// Encrypts in_strText into the file in_strPath; false when it can't be written.
        /// </summary>
        public bool StringToEncryptFile(string in_strText, string in_strPath)
        {
            try
            {
                byte[] plain = Encoding.UTF8.GetBytes(in_strText);
                using (RSACryptoServiceProvider rsa = CreateProvider())
                using (FileStream fs = new FileStream(in_strPath, FileMode.Create))
                {
                    for (int pos = 0; pos < plain.Length; pos += PlainBlock)
                    {
                        byte[] block = new byte[Math.Min(PlainBlock, plain.Length - pos)];
                        Array.Copy(plain, pos, block, 0, block.Length);
                        byte[] cipher = rsa.Encrypt(block, false);
                        fs.Write(cipher, 0, cipher.Length);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Decrypts the file in_strPath back to its text; "" when it can't be read.
        /// </summary>
        public string EncryptFileToString(string in_strPath)
        {
            try
            {
                byte[] data = File.ReadAllBytes(in_strPath);
                List<byte> plain = new List<byte>();
                using (RSACryptoServiceProvider rsa = CreateProvider())
                {
                    for (int pos = 0; pos + CipherBlock <= data.Length; pos += CipherBlock)
                    {
                        byte[] block = new byte[CipherBlock];
                        Array.Copy(data, pos, block, 0, CipherBlock);
                        plain.AddRange(rsa.Decrypt(block, false));
                    }
                }
                return Encoding.UTF8.GetString(plain.ToArray());
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
