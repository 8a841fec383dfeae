using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// dotnet run --project host [frames]: boots the main scene, steps frames until Application.Quit
    /// or the frame count, and exits non-zero if the boot threw or never reached the entry script.
    /// </summary>
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : GameHost.DefaultFrames;
        GameHost.SetDataPaths();
        PlayerLoop.Reset();
        var boot = GameHost.Boot();
        int stepped = 1 + PlayerLoop.Run(Math.Max(0, frames - 1));
        Console.WriteLine($"[Host] {stepped} frames{(PlayerLoop.QuitRequested ? ", quit requested" : "")}");
        if (boot.Exceptions.Count > 0)
        {
            Console.WriteLine("[Host] the boot threw");
            return 1;
        }
        if (!boot.EntryScriptReached)
        {
            Console.WriteLine("[Host] the entry script was not reached");
            return 2;
        }
        Console.WriteLine("[Host] reached the entry script");
        return 0;
    }
}
