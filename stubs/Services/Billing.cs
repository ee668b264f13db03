// Stand-in for the store billing SDK: purchase and restore answer unpaid unless a test sets paid.
using System;
using System.Collections.Generic;

public static class Billing
{
    public static bool paid;
    public static List<string> calls = new List<string>();

    static bool Ask(string s)
    {
        s += paid ? ": paid" : ": unpaid";
        calls.Add(s);
        Console.WriteLine("[billing] " + s);
        return paid;
    }

    public static bool Purchase(string product) { return Ask("purchase " + product); }
    public static bool Restore(string product) { return Ask("restore " + product); }
}
