// Stand-in for the app store's review prompt: counts the requests.
using System;

public static class Store_Review
{
    public static int requests;

    public static void Request()
    {
        requests++;
        Console.WriteLine("[review] review requested");
    }
}
