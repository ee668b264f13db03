// Stand-in for the analytics SDK: events with their values.
using System;
using System.Collections.Generic;

public static class Analytics
{
    public static List<string> calls = new List<string>();

    public static void Send(string name, params object[] values)
    {
        string s = name + " " + string.Join(" ", values);
        calls.Add(s);
        Console.WriteLine("[analytics] " + s);
    }
}
