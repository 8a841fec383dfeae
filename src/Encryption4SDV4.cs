/*
 * Wraps AES output in an extra text layer. Encrypt joins the Base64 ciphertext and IV with a
 * single '|', then applies the same random-prefix padding and char shifting as
 * DazzlingClear.ThunderPower. Decrypt strips that layer with DazzlingClear.SmilingHarp, splits on
 * the separator and passes the parts to SimpleAESEncryption. Both methods log failures and
 * rethrow.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using DUCK.Crypto;
using UnityEngine;

public class Encryption4SDV4
{
    private static string StarUniverse => "itjpCBiRCwcnstXiniI1EkMJbJWZra0KJih7BLkvVRVdyb6Sz5xV5kg485Vj1foXOK3E1E65c9N9SszYMlKB8IAj6tfER3uPMJcUSCKPDDrnfkTMfqWeFl7zO19B9x8AHH2qZIDCZPdp";
    /// <summary>
    /// This buffer is reused, and Encrypt clears it before building each result.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Matches a lone '|' only, so the '||' pairs written for escaped pipes are never split on.
    /// </summary>
    Regex regex = new Regex("(?<!\\|)\\|(?!\\|)");

    public string Encrypt(string toEncrypt, string key)
    {
        sb.Clear();
        string result = string.Empty;
        try
        {
            SimpleAESEncryption.AESEncryptedText encResult = SimpleAESEncryption.Encrypt(toEncrypt, key);

            // Pipes inside either part are doubled, so that only the separator appears as a single
            // '|'.
            sb.Append(encResult.EncryptedText.Replace("|", "||")).Append('|')
                .Append(encResult.IV.Replace("|", "||"));

            var toEncryptLen = sb.Length;
            string appendString =
                "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~";
            int appendLen = toEncryptLen % 29;
            int appendStringLen = appendString.Length;
            for (int i = 0; i < appendLen; i++)
            {
                // Inserting at index 0 puts the padding in front, which is where SmilingHarp
                // removes it from.
                sb.Insert(0, appendString[UnityEngine.Random.Range(0, appendStringLen)]);
            }

            toEncryptLen = sb.Length;
            for (int i = 0; i < toEncryptLen; i++)
            {
                var num = sb[i] + StarUniverse[i % StarUniverse.Length] % 31 - 23;
                if (sb[i] != 0 && num != 0)
                {
                    sb[i] = (char)num;
                }
            }

            result = sb.ToString();
        }
        catch (Exception e)
        {
            Debug.LogError($"Encrypt Error :{e}");
            throw;
        }

        return result;
    }

    public string Decrypt(string toDecryptString, string key)
    {
        string result;
        try
        {
            string toDecrypt = DazzlingClear.SmilingHarp(toDecryptString);
            string[] splitString = regex.Split(toDecrypt);
            SimpleAESEncryption.AESEncryptedText obj = new SimpleAESEncryption.AESEncryptedText();
            int strLength = splitString.Length;
            int index = 0;
            for (int i = 0; i < strLength; i++)
            {
                string part = splitString[i];
                // Empty pieces are skipped: the first non-empty piece becomes the ciphertext, the
                // second becomes the IV, and any later pieces are ignored.
                if (!string.IsNullOrEmpty(part))
                {
                    if (index == 0)
                    {
                        obj.EncryptedText = part;
                    }
                    else if (index == 1)
                    {
                        obj.IV = part;
                    }

                    index++;
                }
            }

            result = SimpleAESEncryption.Decrypt(obj, key);
        }
        catch (Exception e)
        {
            Debug.LogError($"Decrypt Error: {e}");
            // Using throw; after logging rethrows the original exception with its stack trace.
            throw;
        }

        return result;
    }
}
