/*
 * Tests MultiBlockFileHandler, which stores blocks at numbered indices, each read and written by
 * its own stream handler. Handler builds a JSON handler prefilled with a Block, and LoadTwo reads
 * blocks 0 and 2 of a file into fresh handlers. The tests cover truncated files, saves and loads
 * limited to an index list, an invalid index and raw pass-through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NORVATEC.SaveData;
using UnityEngine;
using Xunit;

public class SaveLibraryTests : GameTest
{
    public class Block
    {
        public int number;
        public string text;
    }

    private static JsonDataHandler<Block> Handler(int number, string text)
    {
        var handler = new JsonDataHandler<Block>();
        handler.DataRef.number = number;
        handler.DataRef.text = text;
        return handler;
    }

    private static (JsonDataHandler<Block>, JsonDataHandler<Block>) LoadTwo(string path)
    {
        var file = new MultiBlockFileHandler(path);
        var first = new JsonDataHandler<Block>();
        var last = new JsonDataHandler<Block>();
        file.SetStreamHandler(0, first);
        file.SetStreamHandler(2, last);
        file.Load();
        return (first, last);
    }

    [Fact]
    public void TruncatedFileGivesFreshDataForTheBlocksItLacks()
    {
        // Cutting 5 bytes off the end damages block 2 only, so it loads as fresh data (number 0,
        // text null) while block 0 is intact.
        var file = new MultiBlockFileHandler("cut.dat");
        file.SetStreamHandler(0, Handler(1, "a"));
        file.SetStreamHandler(2, Handler(3, "c"));
        file.Save();
        string path = Path.Combine(Application.persistentDataPath, "cut.dat");
        byte[] bytes = File.ReadAllBytes(path);
        Array.Resize(ref bytes, bytes.Length - 5);
        File.WriteAllBytes(path, bytes);

        var (first, last) = LoadTwo("cut.dat");
        Assert.Equal(1, first.DataRef.number);
        Assert.Equal(0, last.DataRef.number);
        Assert.Null(last.DataRef.text);
    }

    [Fact]
    public void SavingOneBlockBeforeALoadKeepsTheOthersOnDisk()
    {
        var file = new MultiBlockFileHandler("part.dat");
        file.SetStreamHandler(0, Handler(1, "a"));
        file.SetStreamHandler(2, Handler(3, "c"));
        file.Save();

        var again = new MultiBlockFileHandler("part.dat");
        again.SetStreamHandler(0, Handler(5, "e"));
        again.SetStreamHandler(2, new JsonDataHandler<Block>());
        // Saving only index 0 still keeps block 2 from the file on disk, although this handler's
        // block 2 is empty.
        again.Save(new List<int> { 0 });

        var (first, last) = LoadTwo("part.dat");
        Assert.Equal(5, first.DataRef.number);
        Assert.Equal("c", last.DataRef.text);
    }

    [Fact]
    public void LoadingOneBlockFromAShortFileLeavesTheOthersAlone()
    {
        var file = new MultiBlockFileHandler("none.dat");
        var first = Handler(1, "a");
        var last = Handler(3, "c");
        file.SetStreamHandler(0, first);
        file.SetStreamHandler(2, last);
        // With no such file, block 0 is reset to fresh data (text null), while block 2 is left as
        // it was.
        file.Load(new List<int> { 0 });

        Assert.Null(first.DataRef.text);
        Assert.Equal("c", last.DataRef.text);
    }

    [Fact]
    public void InvalidBlockIndexIsLoggedAndIgnored()
    {
        var file = new MultiBlockFileHandler("x.dat");
        // Index -1 is logged as invalid and skipped, leaving an empty file.
        file.SetStreamHandler(-1, Handler(1, "a"));
        file.Save();

        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("invalid Index"));
        Assert.Empty(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "x.dat")));
    }

    [Fact]
    public void RawBlockPassesALongBlockThroughUnchanged()
    {
        string longText = new string('x', 600);
        var file = new MultiBlockFileHandler("raw.dat");
        file.SetStreamHandler(0, Handler(1, "short"));
        file.SetStreamHandler(2, Handler(2, longText));
        file.Save();

        // RawStreamHandler copies each block's bytes, so a load and save through it keeps the
        // 600-character block unchanged.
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
