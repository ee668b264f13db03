// Stand-in for the ad network SDK: banner, interstitial and rewarded video requests; a rewarded video always counts as watched to the end.
using System;
using System.Collections.Generic;

public static class Ads
{
    public static List<string> calls = new List<string>();

    static void Log(string s)
    {
        calls.Add(s);
        Console.WriteLine("[ads] " + s);
    }

    public static void Load_Banner() { Log("banner loaded"); }
    public static void Show_Banner() { Log("banner shown"); }
    public static void Hide_Banner() { Log("banner hidden"); }
    public static void Show_Interstitial() { Log("interstitial shown"); }

    public static void Show_Rewarded(Action<bool> on_end)
    {
        Log("rewarded shown");
        on_end(true);
    }
}
