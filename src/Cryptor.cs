using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Wire encoding of the room messages: AES-CBC with a key and IV derived from the shared key text,
/// written as Base64 ASCII so a frame never contains the delimiter bytes.
/// </summary>
public class Cryptor
{
    public static byte[] Encrypt(string data, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] plain = Encoding.UTF8.GetBytes(data);
            byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
            return Encoding.ASCII.GetBytes(Convert.ToBase64String(cipher));
        }
    }

    public static string Decrypt(byte[] data, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] cipher = Convert.FromBase64String(Encoding.ASCII.GetString(data));
            byte[] plain = aes.DecryptCbc(cipher, aes.IV, PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(plain);
        }
    }

    static Aes CreateAes(string key)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        Aes aes = Aes.Create();
        aes.Key = SHA256.HashData(keyBytes);
        aes.IV = MD5.HashData(keyBytes);
        return aes;
    }
}
