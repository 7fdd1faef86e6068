// Stand-in for the MyRSA helper: RSA PKCS#1 v1.5 encryption with a base64 X.509 public key, result in base64.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MyRSA
{
    public class RSA
    {
        public string EncryptByPublicKey(string content, string publicKeyBase64)
        {
            using (System.Security.Cryptography.RSA rsa = System.Security.Cryptography.RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKeyBase64), out _);
                byte[] data = Encoding.UTF8.GetBytes(content);
                // Blocks of keySize/8 - 11 bytes, each encrypted alone and joined, as the Java side does.
                int blockSize = rsa.KeySize / 8 - 11;
                MemoryStream output = new MemoryStream();
                for (int offset = 0; offset < data.Length; offset += blockSize)
                {
                    byte[] block = data.AsSpan(offset, Math.Min(blockSize, data.Length - offset)).ToArray();
                    output.Write(rsa.Encrypt(block, RSAEncryptionPadding.Pkcs1));
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }
}
