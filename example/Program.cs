using System;
using UnityEngine;

/// <summary>
/// Starts the game and reads commands from standard input, one a line, printing the screen after each.
/// Options: --platform NAME (Android by default), --seed N, --prefs FILE (game.prefs by default).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        RuntimePlatform platform = RuntimePlatform.Android;
        int seed = 1;
        string prefs = "game.prefs";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true); break;
                case "--seed": seed = int.Parse(args[i + 1]); break;
                case "--prefs": prefs = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }

        GameHost host = new GameHost(platform, seed, prefs);
        Console.WriteLine(host.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(host.Run(line));
        }
        return 0;
    }
}
