/*
 * Stores bools, numbers, strings and vectors in PlayerPrefs as text passed through
 * DataSecurityCrypt.DESEncrypt with a per-install key, and reads them back through DESDecrypt. The
 * key is set once in the static constructor. It is taken from the "security_key" pref if present;
 * otherwise it is generated from three random two-digit numbers and saved there, so later runs
 * reuse it. Each getter returns the type's default when decryption yields empty text. Vectors are
 * split into one pref per component.
 */
using UnityEngine;
using System.Security.Cryptography;

public class PlayerPrefsSecurity
{
    static string securityKey;
    /// <summary>
    /// A single shared random generator serves every key generation.
    /// </summary>
    private static readonly RNGCryptoServiceProvider keyRng = new RNGCryptoServiceProvider();

    static PlayerPrefsSecurity()
    {
        securityKey = "XXXXXXXX";
        string sk = PlayerPrefs.GetString("security_key");
        // PlayerPrefs.GetString returns an empty string for a missing pref, so this branch runs on
        // the first launch.
        if (sk == string.Empty)
        {
            // Each number is 0–99 padded to two digits, so the key always has eight characters.
            // For example, 7, 42 and 3 give "07J42H03".
            securityKey = string.Format("{0:D2}", SecureRange(100))   // 2位随机数
                + 'J'
                + string.Format("{0:D2}", SecureRange(100))
                + 'H'
                + string.Format("{0:D2}", SecureRange(100));
            // Saving the generated key lets values written in this run be decrypted in later runs.
            PlayerPrefs.SetString("security_key", securityKey);
        }
        else
        {
            securityKey = sk;
        }
    }

    private static int SecureRange(int max)
    {
        byte[] bytes = new byte[4];
        keyRng.GetBytes(bytes);
        // Four random bytes are read as an unsigned integer and reduced modulo max, giving 0 to
        // max-1. For example, 250 % 100 = 50.
        return (int)(System.BitConverter.ToUInt32(bytes, 0) % (uint)max);
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetString(key, DataSecurityCrypt.DESEncrypt(value.ToString(), securityKey));
    }

    public static bool GetBool(string key)
    {
        string val = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key), securityKey);
        if (val == string.Empty)
        {
            return false;
        }
        // bool.ToString writes "True" or "False", which bool.Parse reads back. Any other decrypted
        // text makes Parse throw.
        return bool.Parse(val);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, DataSecurityCrypt.DESEncrypt(value.ToString(), securityKey));
    }

    public static int GetInt(string key)
    {
        string val = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key), securityKey);
        if (val == string.Empty)
        {
            return 0;
        }
        // A missing value gives 0. Decrypted text that is not an integer makes int.Parse throw a
        // FormatException.
        return int.Parse(val);
    }

    public static void SetFloat(string key, float value)
    {
        // float.ToString and float.Parse both use the current culture, so a value reads back as
        // written when the culture setting is the same.
        PlayerPrefs.SetString(key, DataSecurityCrypt.DESEncrypt(value.ToString(), securityKey));
    }

    public static float GetFloat(string key)
    {
        string val = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key), securityKey);
        if (val == string.Empty)
        {
            return 0f;
        }
        return float.Parse(val);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, DataSecurityCrypt.DESEncrypt(value, securityKey));
    }

    public static string GetString(string key)
    {
        string val = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key), securityKey);
        if (val == string.Empty)
        {
            return string.Empty;
        }
        return val;
    }

    public static void SetVector2(string key, Vector2 value)
    {
        // The components are stored under separate keys, for example "pos.x" and "pos.y" for key
        // "pos".
        PlayerPrefs.SetString(key + ".x", DataSecurityCrypt.DESEncrypt(value.x.ToString(), securityKey));
        PlayerPrefs.SetString(key + ".y", DataSecurityCrypt.DESEncrypt(value.y.ToString(), securityKey));
    }

    public static Vector2 GetVector2(string key)
    {
        string valx = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key + ".x"), securityKey);
        // If x is missing, a zero vector is returned without reading y. A missing y also gives a
        // zero vector, even when x exists.
        if (valx == string.Empty)
        {
            return new Vector2();
        }
        string valy = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key + ".y"), securityKey);
        if (valy == string.Empty)
        {
            return new Vector2();
        }
        return new Vector2(float.Parse(valx), float.Parse(valy));
    }

    public static void SetVector3(string key, Vector3 value)
    {
        PlayerPrefs.SetString(key + ".x", DataSecurityCrypt.DESEncrypt(value.x.ToString(), securityKey));
        PlayerPrefs.SetString(key + ".y", DataSecurityCrypt.DESEncrypt(value.y.ToString(), securityKey));
        PlayerPrefs.SetString(key + ".z", DataSecurityCrypt.DESEncrypt(value.z.ToString(), securityKey));
    }

    public static Vector3 GetVector3(string key)
    {
        string valx = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key + ".x"), securityKey);
        if (valx == string.Empty)
        {
            return new Vector3();
        }
        string valy = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key + ".y"), securityKey);
        if (valy == string.Empty)
        {
            return new Vector3();
        }
        // Any missing component makes the whole result a zero vector rather than a partial one.
        string valz = DataSecurityCrypt.DESDecrypt(PlayerPrefs.GetString(key + ".z"), securityKey);
        if (valz == string.Empty)
        {
            return new Vector3();
        }
        return new Vector3(float.Parse(valx), float.Parse(valy), float.Parse(valz));
    }
}
