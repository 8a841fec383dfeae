using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NORVATEC.SaveData;
using UnityEngine;
using Xunit;

public class SaveLibraryTests : IDisposable
{
    public class Block
    {
        public int number;
        public string text;
    }

    private const string Key = "a key for the save library tests";
    private readonly string dir;

    public SaveLibraryTests()
    {
        PlayerLoop.Reset();
        dir = Path.Combine(Path.GetTempPath(), "savelib-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
    }

    public void Dispose()
    {
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    private static JsonDataHandler<Block> Handler(int number, string text)
    {
        var handler = new JsonDataHandler<Block>();
        handler.DataRef.number = number;
        handler.DataRef.text = text;
        return handler;
    }

    private static (JsonDataHandler<Block>, JsonDataHandler<Block>) LoadTwo(string path, IPersistProvider provider = null)
    {
        var file = new MultiBlockFileHandler(path, provider);
        var first = new JsonDataHandler<Block>();
        var last = new JsonDataHandler<Block>();
        file.SetStreamHandler(0, first);
        file.SetStreamHandler(2, last);
        file.Load();
        return (first, last);
    }

    [Fact]
    public void ZippedAndEncryptedFileRoundTripsAndIsNeitherJsonNorZip()
    {
        var file = new MultiBlockFileHandler("Main/save.dat", new ZipAndEncryptedPersistProvider(new PCAndMacPersistTool(), Key));
        file.SetStreamHandler(0, Handler(7, "meta"));
        file.SetStreamHandler(2, Handler(42, "progress"));
        file.Save();

        byte[] bytes = File.ReadAllBytes(Path.Combine(dir, "Main/save.dat"));
        string asText = Encoding.UTF8.GetString(bytes);
        Assert.DoesNotContain("progress", asText);
        Assert.DoesNotContain("number", asText);
        Assert.NotEqual((byte)'{', bytes[0]);
        Assert.False(bytes[0] == 0x1f && bytes[1] == 0x8b, "plain gzip");
        Assert.False(bytes[0] == (byte)'P' && bytes[1] == (byte)'K', "plain zip");

        var (first, last) = LoadTwo("Main/save.dat", new ZipAndEncryptedPersistProvider(new PCAndMacPersistTool(), Key));
        Assert.Equal(7, first.DataRef.number);
        Assert.Equal("meta", first.DataRef.text);
        Assert.Equal(42, last.DataRef.number);
        Assert.Equal("progress", last.DataRef.text);
    }

    [Fact]
    public void BlocksAreLaidOutWithTheirEndPositionsAndAPartialSaveKeepsTheOthers()
    {
        var first = Handler(1, "a");
        var last = Handler(3, "c");
        var file = new MultiBlockFileHandler("blocks.dat");
        file.SetStreamHandler(0, first);
        file.SetStreamHandler(2, last);
        file.Save();

        byte[] bytes = File.ReadAllBytes(Path.Combine(dir, "blocks.dat"));
        long end0 = BitConverter.ToInt64(bytes, 0);
        Assert.Equal("{\"number\":1,\"text\":\"a\"}", Encoding.UTF8.GetString(bytes, 8, (int)end0 - 8));
        long end1 = BitConverter.ToInt64(bytes, (int)end0);
        Assert.Equal(end0 + 8, end1);
        Assert.Equal(bytes.Length, BitConverter.ToInt64(bytes, (int)end1));

        first.DataRef.number = 100;
        last.DataRef.number = 300;
        file.Save(new List<int> { 2 });

        var (firstLoaded, lastLoaded) = LoadTwo("blocks.dat");
        Assert.Equal(1, firstLoaded.DataRef.number);
        Assert.Equal(300, lastLoaded.DataRef.number);
    }

    [Fact]
    public void MissingOrTruncatedFileGivesFreshDataForTheBlocksItLacks()
    {
        var (first, last) = LoadTwo("none.dat");
        Assert.Equal(0, first.DataRef.number);
        Assert.NotNull(last.DataRef);

        var file = new MultiBlockFileHandler("cut.dat");
        file.SetStreamHandler(0, Handler(1, "a"));
        file.SetStreamHandler(2, Handler(3, "c"));
        file.Save();
        string path = Path.Combine(dir, "cut.dat");
        byte[] bytes = File.ReadAllBytes(path);
        Array.Resize(ref bytes, bytes.Length - 5);
        File.WriteAllBytes(path, bytes);

        (first, last) = LoadTwo("cut.dat");
        Assert.Equal(1, first.DataRef.number);
        Assert.Equal(0, last.DataRef.number);
        Assert.Null(last.DataRef.text);
    }

    [Fact]
    public void InvalidBlockIndexIsLoggedAndIgnored()
    {
        var file = new MultiBlockFileHandler("x.dat");
        file.SetStreamHandler(-1, Handler(1, "a"));
        file.Save();

        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("invalid Index"));
        Assert.Empty(File.ReadAllBytes(Path.Combine(dir, "x.dat")));
    }

    [Fact]
    public void RawBlockPassesALongBlockThroughUnchanged()
    {
        string longText = new string('x', 600);
        var file = new MultiBlockFileHandler("raw.dat");
        file.SetStreamHandler(0, Handler(1, "short"));
        file.SetStreamHandler(2, Handler(2, longText));
        file.Save();

        var rawFile = new MultiBlockFileHandler("raw.dat");
        rawFile.SetStreamHandler(0, new RawStreamHandler());
        rawFile.SetStreamHandler(2, new RawStreamHandler());
        rawFile.Load();
        rawFile.Save();

        var (first, last) = LoadTwo("raw.dat");
        Assert.Equal("short", first.DataRef.text);
        Assert.Equal(longText, last.DataRef.text);
    }
}
