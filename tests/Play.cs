using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene afresh for a test and plays it as a player would.</summary>
public static class Play
{
    public static string prefs;

    public static void Start(int seed = 1, bool keep_prefs = false, int width = 1080, int height = 1920)
    {
        if (!keep_prefs)
        {
            prefs = Path.Combine(Path.GetTempPath(), "game_tests.prefs");
            File.Delete(prefs);
        }
        Ads.calls.Clear(); Billing.calls.Clear(); Billing.paid = false; Leaderboard.calls.Clear(); Analytics.calls.Clear();
        Scene.Start(prefs, seed, width, height);
        Player.Wait(0.1f);
    }

    public static void Tap(string name) { Assert.Null(Player.Tap(name)); }
    public static void Drag(string from, string to) { Assert.Null(Player.Drag(from, to)); }

    /// <summary>From the main menu: play, level 1, and wait through the intro.</summary>
    public static void Level_1()
    {
        Tap("play");
        Player.Wait(2);
        Tap("level_1");
        Player.Wait(6);
    }

    /// <summary>Keeps matching rows for the given game time, calling back every half second.</summary>
    public static void Rows(float seconds, System.Action each = null)
    {
        float end = Time.time + seconds;
        while (Time.time < end)
        {
            if (Game_Manager.game_ready && Game_Manager.mover != null) Solve();
            Player.Wait(0.5f);
            each?.Invoke();
        }
    }

    public static void Row_Falls()
    {
        float y = Game_Manager.mover.elem_s[0].transform.position.y;
        Player.Wait(1);
        Assert.True(Game_Manager.mover.elem_s[0].transform.position.y < y);
    }

    public static Matcher Catcher(int column) { return Game_Manager.instance.swapers[column].transTargetMatcher.GetComponent<Matcher>(); }

    /// <summary>Drags catchers until every visible element of the row stands over its own.</summary>
    public static void Solve()
    {
        var row = Game_Manager.mover.elem_s;
        for (int i = 0; i < 4; i++)
        {
            if (!row[i].is_visible || Catcher(i).entity == row[i].entity) continue;
            int j = Enumerable.Range(0, 4).First(c => Catcher(c).entity == row[i].entity && !Catcher(c).locked);
            Drag("swaper_" + j, "swaper_" + i);
        }
    }
}
