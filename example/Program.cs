// The start: plays the game from typed commands, one a line (a file can be piped in).
// Settings: --prefs FILE (where progress is kept, default progress.json), --promo URL (the cross-promotion
// server's /get_url), --offline (no network).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "progress.json";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--offline") Application.internetReachability = NetworkReachability.NotReachable;
            else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--promo" && i + 1 < args.Length) Scenes.PromoUrl = args[++i];
        }
        var host = new Host(prefs);
        Console.WriteLine("commands: press NAME, tap NAME, drag DY, escape, wait SECONDS, show, quit");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string answer = host.Do(line);
            if (answer != null) Console.WriteLine(answer);
        }
    }
}
