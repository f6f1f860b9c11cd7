using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 存档数据的DES加解密。密钥是PlayerPrefsSecurity为每次安装生成的8位字符串，
/// 其字节同时用作Key和IV；密文以Base64字符串输出，可直接存入PlayerPrefs。
/// </summary>
public static class DataSecurityCrypt
{
    public static string DESEncrypt(string plain, string key)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        byte[] data = Encoding.UTF8.GetBytes(plain);
        using (DES des = DES.Create())
        using (ICryptoTransform encryptor = des.CreateEncryptor(keyBytes, keyBytes))
        {
            return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }

    /// <summary>
    /// An empty string (nothing saved) gives an empty string, and so does text that is not a
    /// ciphertext made with this key, which the callers read as the type's default.
    /// </summary>
    public static string DESDecrypt(string cipher, string key)
    {
        if (string.IsNullOrEmpty(cipher))
        {
            return string.Empty;
        }
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        try
        {
            byte[] data = Convert.FromBase64String(cipher);
            using (DES des = DES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(keyBytes, keyBytes))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }
    }
}
