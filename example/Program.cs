using System;
using System.Globalization;

/// <summary>
/// The start: builds and loads the scene, then reads commands, one a line, from standard input:
/// tap NAME, drag FROM TO, wait SECONDS, show, quit. Options: --width W --height H (screen size in
/// pixels), --prefs FILE (saved settings, default game.prefs), --seed N (random seed).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int width = 1080, height = 1920, seed = Environment.TickCount;
        string prefs = "game.prefs";
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--width": width = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                case "--height": height = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                case "--prefs": prefs = args[i + 1]; break;
                case "--seed": seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        Scene.Start(prefs, seed, width, height);
        Player.Wait(0.1f);
        Console.WriteLine(Player.Show());
        Console.Out.Flush();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Player.Do(line));
            Console.Out.Flush();
        }
        return 0;
    }
}
