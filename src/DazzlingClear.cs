/*
 * Reversibly scrambles a string by adding random padding in front and shifting each char by an
 * amount taken from the fixed StarUniverse key. SmilingHarp reverses the shift and strips the
 * padding, working out the padding length from the output length alone.
 */
using System.Text;
using UnityEngine;

public class DazzlingClear
{
    private static string StarUniverse => "itjpCBiRCwcnstXiniI1EkMJbJWZra0KJih7BLkvVRVdyb6Sz5xV5kg485Vj1foXOK3E1E65c9N9SszYMlKB8IAj6tfER3uPMJcUSCKPDDrnfkTMfqWeFl7zO19B9x8AHH2qZIDCZPdp";

    public static string ThunderPower(string electro)
    {
        // 1. Keep the text to process
        string textToProcess = electro;

        // 2. Generate padding based on text length (different on each run)
        string randomPadding = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~";
        // The padding length is the input length mod 29, so 0 to 28; for example, 10 chars get 10
        // padding chars, for a total of 20.
        int paddingLength = electro.Length % 29;
        int randomPaddingLength = randomPadding.Length;
        StringBuilder paddingSb = new StringBuilder();
        for (int i = 0; i < paddingLength; i++)
        {
            paddingSb.Append(randomPadding[Random.Range(0, randomPaddingLength)]);
        }

        // 3. Add the text after the padding
        paddingSb.Append(textToProcess);
        int textLength = paddingSb.Length;
        int keyLength = StarUniverse.Length;

        // 4. Apply cipher masking
        for (int i = 0; i < textLength; i++)
        {
            // Operator precedence makes the shift (key char % 31) - 23, which lies between -23 and
            // 7. A char with code 0, or one whose result would be 0, is left as it is.
            int num = paddingSb[i] + StarUniverse[i % keyLength] % 31 - 23;
            if (paddingSb[i] != 0 && num != 0)
            {
                paddingSb[i] = (char)num;
            }
        }

        return paddingSb.ToString();
    }

    public static string SmilingHarp(string rythm)
    {
        // 1. Setup parameters
        StringBuilder decryptSb = new StringBuilder();
        decryptSb.Append(rythm);
        int textLength = decryptSb.Length;
        int keyLength = StarUniverse.Length;

        // 2. Reverse the cipher masking
        for (int i = 0; i < textLength; i++)
        {
            int num = decryptSb[i] - StarUniverse[i % keyLength] % 31 + 23;
            if (decryptSb[i] != 0 && num != 0)
            {
                decryptSb[i] = (char)num;
            }
        }

        // 3. Calculate to find how many characters to remove from the beginning
        int removeCount = textLength % 29;
        if (removeCount % 2 == 1)
        {
            removeCount += 29;
        }

        removeCount /= 2;
        return decryptSb.Remove(0, removeCount).ToString();
    }
}
