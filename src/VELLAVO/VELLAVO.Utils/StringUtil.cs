/*
 * Encrypts and decrypts API payloads with AES and signs data with HMAC-MD5. AESEncrypt turns text
 * into UTF-8 bytes, encrypts them with a freshly built Aes instance and returns base64. AESDecrypt
 * reverses those steps, so both ends must share the key, IV, mode and padding set in CreateAes.
 * Sign hashes UTF-8 text and writes each byte as two lowercase hex digits.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace VELLAVO.Utils
{
    // 接口数据的加解密和签名
    public static class StringUtil
    {
        // AES-128-CBC, PKCS7, base64
        private const string AES_KEY = "VeLLaVo#ApiKey16";
        /// <summary>
        /// Key and IV are the UTF-8 bytes of these constants. The IV must be 16 bytes and the key
        /// 16, 24 or 32 bytes; any other length makes the assignments in CreateAes throw.
        /// </summary>
        private const string AES_IV = "VeLLaVo#ApiIv016";

        // 签名: HMAC-MD5(data, SIGN_KEY), 小写16进制
        private const string SIGN_KEY = "VeLLaVo#SignKey";

        public static string AESEncrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                // Null or empty input gives "" without encrypting, and AESDecrypt maps "" back to
                // "", so empty text round-trips.
                return "";
            }
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                byte[] result = encryptor.TransformFinalBlock(data, 0, data.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string AESDecrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return "";
            }
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // Trim strips surrounding whitespace such as a trailing newline before base64
                // decoding. Malformed base64 or a mismatched key throws instead of returning.
                byte[] data = Convert.FromBase64String(cipherText.Trim());
                byte[] result = decryptor.TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(result);
            }
        }

        public static string Sign(string data)
        {
            using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(SIGN_KEY)))
            {
                // Null data is hashed as "", so Sign(null) equals Sign("").
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? ""));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; i++)
                {
                    // "x2" writes two lowercase hex digits per byte, so the 16-byte MD5 result
                    // becomes 32 characters.
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
            aes.IV = Encoding.UTF8.GetBytes(AES_IV);
            return aes;
        }
    }
}
