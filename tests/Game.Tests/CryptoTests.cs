/*
 * Round-trips text through Encryption4SDV4 and SimpleAESEncryption. A fresh instance must decrypt
 * what another encrypted, and a wrong key must never yield the plain text. Input that is not
 * ciphertext is logged as a Decrypt Error and thrown.
 */
using System;
using System.Linq;
using DUCK.Crypto;
using UnityEngine;
using Xunit;

public class CryptoTests : GameTest
{
    [Fact]
    public void MaskedAesTextRoundTripsAndHidesThePlainText()
    {
        // Quotes, pipes with an empty field between them and a non-ASCII key must all come back
        // unchanged.
        const string plain = "{\"a\":\"x|y||z\",\"名\":1}";
        var encryption = new Encryption4SDV4();

        string encrypted = encryption.Encrypt(plain, "0123456789abcdef0123456789abcdef");

        Assert.DoesNotContain("\"a\"", encrypted);
        Assert.Equal(plain, new Encryption4SDV4().Decrypt(encrypted, "0123456789abcdef0123456789abcdef"));
    }

    [Fact]
    public void DecryptWithAnotherKeyNeverGivesThePlainText()
    {
        const string plain = "progress data";
        string encrypted = new Encryption4SDV4().Encrypt(plain, "key-one");

        string result = null;
        try
        {
            result = new Encryption4SDV4().Decrypt(encrypted, "key-two");
        }
        catch (Exception)
        {
            Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.StartsWith("Decrypt Error"));
        }
        // Either path passes: a throw must have logged, and a returned string must differ from the
        // input.
        Assert.NotEqual(plain, result);
    }

    [Fact]
    public void DamagedTextIsLoggedAndRethrown()
    {
        Assert.ThrowsAny<Exception>(() => new Encryption4SDV4().Decrypt("not encrypted at all", "key"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.StartsWith("Decrypt Error"));
    }

    [Fact]
    public void AesKeyShorterThanTheBlockKeyIsZeroPadded()
    {
        var encrypted = SimpleAESEncryption.Encrypt("text", "short");

        // "short" is 5 characters, and 27 NULs make it 32; decrypting with that key must work, so
        // Encrypt pads a short key with zeros to that length.
        Assert.Equal("text", SimpleAESEncryption.Decrypt(encrypted.EncryptedText, encrypted.IV, "short" + new string('\0', 27)));
    }
}
