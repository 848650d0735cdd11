/*
 * Encrypts and decrypts strings with Rijndael. The key is derived from this device's identifier
 * and processor type, or from a fixed simple key when one is requested. EncodeString produces
 * Base64 of a 4-byte IV length, then the IV, then the ciphertext, and DecodeString reads that
 * layout back. Both build the key from getKey and getSalt, so a value encoded with the device key
 * decodes only where SystemInfo reports the same values.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class Cryptoshield
{
    /// <summary>
    /// These are the 95 printable ASCII characters from space to tilde, so a character's position
    /// here is its code minus 32.
    /// </summary>
    private static string alphabet = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
    public static string cryptoshieldDisabledKey = "__cryptoshieldSimpleKey";

    public static string EncodeString(string plainText, bool simpleKey = false)
    {
        string cipherText = null;
        RijndaelManaged cipher = null;
        try
        {
            // PBKDF2 over the key text and a fixed salt gives the same key bytes for the same
            // inputs, which lets DecodeString rebuild the key.
            var key = new Rfc2898DeriveBytes(getKey(simpleKey), getSalt());         
            using (var stream = new MemoryStream())
            {
                cipher = new RijndaelManaged();
                // KeySize is in bits, so this takes KeySize/8 bytes. The IV is the random one the
                // cipher generates, which is why it is written into the output.
                cipher.Key = key.GetBytes(cipher.KeySize / 8);
                var encryptor = cipher.CreateEncryptor(cipher.Key, cipher.IV);
                // The length prefix uses BitConverter's native byte order, and ReadByteArray reads
                // it back with the same order.
                stream.Write(BitConverter.GetBytes(cipher.IV.Length), 0, 4);
                stream.Write(cipher.IV, 0, cipher.IV.Length);
                using (var cs = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                {
                    using (var sw = new StreamWriter(cs))
                    {
                        sw.Write(plainText);
                    }
                }
                cipherText = Convert.ToBase64String(stream.ToArray());
            }
        }
        finally
        {
            if (cipher != null)
            {
                cipher.Clear();
            }
        }
        return cipherText;
    }

    public static string DecodeString(string cipherText, bool simpleKey = false)
    {
        RijndaelManaged cipher = null;
        string plainText = null;
        try
        {
            var key = new Rfc2898DeriveBytes(getKey(simpleKey), getSalt());
            var encryptedData = Convert.FromBase64String(cipherText);
            using (var stream = new MemoryStream(encryptedData))
            {
                cipher = new RijndaelManaged();
                cipher.Key = key.GetBytes(cipher.KeySize / 8);
                cipher.IV = ReadByteArray(stream);
                var decryptor = cipher.CreateDecryptor(cipher.Key, cipher.IV);
                using (var cs = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                {
                    using (var sr = new StreamReader(cs))
                    {
                        plainText = sr.ReadToEnd();
                    }
                }
            }
        }
        finally
        {
            if (cipher != null)
            {
                cipher.Clear();
            }
        }
        return plainText;
    }


    #region privateMethods
    private static string getKey(bool simpleKey)
    {
        if (simpleKey)
        {
            return "SIMPLE_KEY_PLACEHOLDER";
        }
        string key = string.Empty;
        string keyph = string.Empty;
        string min = getMin();
        string max = getMax();
        // The shift is (processorCount+1) squared. For example, 4 cores give 25, which moves 'A'
        // at position 33 to position 58, 'Z'.
        int j = (SystemInfo.processorCount + 1) * (SystemInfo.processorCount + 1);
        for (int i = 0; i < min.Length; i++)
        {
            keyph += alphabet[(alphabet.IndexOf(min[i]) + j) % alphabet.Length];
        }
        // Positions past the shorter string's length come from the longer one, so keyph has the
        // longer string's length. A character outside alphabet gets IndexOf -1 and lands on
        // position j-1.
        for (int i = min.Length; i < max.Length; i++)
        {
            keyph += alphabet[(alphabet.IndexOf(max[i]) + j) % alphabet.Length];
        }
        // Characters are taken in a skipping order. For example, ABCD with 2 processors yields A,
        // D, B and then the remaining C, giving ADBC. If both identifiers are empty, keyph[0]
        // throws.
        int p = 0;
        while (keyph.Length > 1)
        {
            key += keyph[p];
            keyph = keyph.Remove(p, 1);
            p = (p + SystemInfo.processorCount) % keyph.Length;
        }
        key += keyph[0];
        return key;
    }

    private static string getMin()
    {
        // When the lengths are equal, min is the device identifier and max is the processor type,
        // and getKey's second loop does nothing.
        return SystemInfo.deviceUniqueIdentifier.Length > SystemInfo.processorType.Length ? SystemInfo.processorType : SystemInfo.deviceUniqueIdentifier;
    }

    private static string getMax()
    {
        return SystemInfo.deviceUniqueIdentifier.Length > SystemInfo.processorType.Length ? SystemInfo.deviceUniqueIdentifier : SystemInfo.processorType;
    }

    private static byte[] getSalt()
    {
        return System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
    }

    private static byte[] ReadByteArray(Stream s)
    {
        // Reads a 4-byte length and then that many bytes, throwing if the stream ends early. A
        // corrupt negative length makes the array allocation throw instead.
        byte[] rawLength = new byte[sizeof(int)];
        if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
        {
            throw new SystemException("Stream did not contain properly formatted byte array");
        }

        byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
        if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
        {
            throw new SystemException("Did not read byte array properly");
        }

        return buffer;
    }
    #endregion
}
