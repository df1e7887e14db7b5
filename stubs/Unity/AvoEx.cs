// Stand-in for the AvoEx library's AesEncryptor: AES-256-CBC with the key shared with the server stand-in (the file store's protocol).
using System;
using System.Security.Cryptography;
using System.Text;

namespace AvoEx
{
    public static class AesEncryptor
    {
        // Base64 of the cipher bytes in, UTF-8 plaintext out.
        public static string DecryptString(string encrypted)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes("GuessSongStandInAesKey0123456789");
            var plain = aes.DecryptCbc(Convert.FromBase64String(encrypted), Encoding.UTF8.GetBytes("GuessSongAesIV01"), PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
