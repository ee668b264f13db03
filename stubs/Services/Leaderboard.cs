// Stand-in for the leaderboard service: score reports and requests to show the board.
using System;
using System.Collections.Generic;

public static class Leaderboard
{
    public static List<string> calls = new List<string>();

    static void Log(string s)
    {
        calls.Add(s);
        Console.WriteLine("[leaderboard] " + s);
    }

    public static void Report_Score(int score) { Log("score reported " + score); }
    public static void Show() { Log("shown"); }
}
