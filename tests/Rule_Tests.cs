/*
 * These tests check the game's rules by playing level 1 through Play and by poking private manager
 * fields through reflection. Play.Start resets the scene and the fake services, so a test that
 * must prove something is saved restarts with keep_prefs set and reads the prefs or the texts
 * again. Row is the usual step: it waits for the row to come within reach, matches it, then waits
 * for the next mover and the score change. Most tests end by asserting that Engine.errors is
 * empty. The assembly runs tests one at a time because they share static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the game rests on, played through the example's scene.</summary>
public class Rule_Tests
{
    /// <summary>
    /// Only private instance fields are reached, so Get and Set throw a NullReferenceException when
    /// the field name is wrong, because GetField then returns null.
    /// </summary>
    const BindingFlags Own = BindingFlags.Instance | BindingFlags.NonPublic;
    static object Get(object o, string f) { return o.GetType().GetField(f, Own).GetValue(o); }
    static void Set(object o, string f, object v) { o.GetType().GetField(f, Own).SetValue(o, v); }
    static Game_Manager Gm { get { return Game_Manager.instance; } }
    static string Sw(int c) { return "swaper_" + c; }
    /// <summary>
    /// Index c holds the kind under column c's catcher, which is what Array.IndexOf searches to
    /// find the column holding a kind.
    /// </summary>
    static element[] Catchers() { return Enumerable.Range(0, 4).Select(c => Play.Catcher(c).entity).ToArray(); }

    /// <summary>
    /// Polls done after every 0.05 s of game time, so a limit of 1.5 s allows about 30 waits. When
    /// must is false it just returns once time runs out.
    /// </summary>
    static void Until(Func<bool> done, float seconds, bool must = true)
    {
        for (float t = 0; t < seconds && !done(); t += 0.05f) Player.Wait(0.05f);
        // Player.Show() becomes the failure message, so a timeout reports the scene's state.
        if (must && !done()) Assert.Fail(Player.Show());
    }

    // Lets the row come down within reach of the catchers, matches it and waits for the next row and the score.
    // (A row matched high up is let go of before it reaches the catchers, and its score step comes late.)
    static void Row()
    {
        // The mover and the score are read before matching, because the waits below detect change
        // by comparing against them.
        var mover = Game_Manager.mover;
        string score = Gm.score_text.text;
        // Waits until the highest element is below y 2.5, which keeps the row from being released
        // before it reaches the catchers.
        Until(() => mover.elem_s.Max(e => e.transform.position.y) < 2.5f, 10);
        Play.Solve();
        Until(() => Game_Manager.mover != mover, 3);
        // This wait is optional because the score step may come late or not at all.
        Until(() => Gm.score_text.text != score, 1.5f, false);
    }

    static void Game_Over() { Until(() => Menu.instance.game_over[0].activeSelf, 30); }

    /// <summary>
    /// The three private timers are returned in a fixed order: bonus, plasma, obstacle.
    /// </summary>
    static float[] Timers() { return new[] { "timerBonus", "timerPlasma", "timerObstacle" }.Select(f => (float)Get(Bonus_Manager.instance, f)).ToArray(); }

    // Drags and checks that exactly the correct visible columns lock and that the row drops when their count reaches winCount.
    static void Drop(Mover m, int from, int to)
    {
        Play.Drag(Sw(from), Sw(to));
        int locked = 0;
        for (int c = 0; c < 4; c++)
        {
            bool l = Gm.swapers[c].IsLocked();
            // A column must lock exactly when its element is visible and its catcher holds the
            // same kind, so a hidden column never locks even when the kinds agree.
            Assert.Equal(m.elem_s[c].is_visible && Play.Catcher(c).entity == m.elem_s[c].entity, l);
            if (l) locked++;
        }
        Player.Wait(0.7f);
        // The row is replaced only when the lock count equals winCount. For example, two locks
        // with a winCount of 3 keep the same mover.
        Assert.Equal(locked == m.winCount, Game_Manager.mover != m);
    }

    [Fact]
    public void Hidden_elements_are_never_counted_and_the_row_drops_at_win_count()
    {
        Play.Start(5);
        Play.Level_1();
        Row();
        // The private wave is forced to 28 before the loop looks for three different modes of 12
        // or more within 100 rows.
        Set(Gm, "wave", 28);
        var seen = new HashSet<int>();
        for (int n = 0; n < 100 && seen.Count < 3; n++)
        {
            // Bonuses are cleared and speed is reset on every pass, so each row meets the same
            // conditions.
            Bonus_Manager.instance.Clear();
            Game_Manager.speed = 1.1f;
            int mode = (int)Get(Gm, "mode");
            var m = Game_Manager.mover;
            var row = m.elem_s;
            bool matched = Gm.swapers.Count(s => s.IsLocked()) == m.winCount;
            // Rows with a mode below 12, rows whose locks already reach winCount, and rows with a
            // mode already seen are simply played through with Row.
            if (mode < 12 || matched || !seen.Add(mode)) { Row(); continue; }
            int visible = row.Count(e => e.is_visible);
            // Mode m shows m − 11 elements, so mode 13 shows 2, and winCount equals that count.
            Assert.Equal(mode - 11, visible);
            Assert.Equal(visible, m.winCount);
            Assert.All(row, e => Assert.Equal(e.is_visible ? "element" : "empty", e.gameObject.tag));
            int score = int.Parse(Gm.score_text.text);
            // The catcher holding the hidden element's kind is dropped onto the hidden column, and
            // Drop checks that this column does not lock.
            int h = Array.FindIndex(row, e => !e.is_visible);
            int own = Array.IndexOf(Catchers(), row[h].entity);
            if (own != h) Drop(m, own, h);
            // Each visible column still unmatched is then filled from the catcher holding its
            // kind, and the loop stops as soon as the mover changes.
            for (int i = 0; i < 4 && Game_Manager.mover == m; i++)
                if (row[i].is_visible && Play.Catcher(i).entity != row[i].entity)
                    Drop(m, Array.IndexOf(Catchers(), row[i].entity), i);
            Assert.NotSame(m, Game_Manager.mover);
            Until(() => Gm.score_text.text != score.ToString(), 2);
            // Fresh prefs give a multiplier of 1, so a dropped row adds 4 whatever number of
            // elements is visible.
            Assert.Equal((score + 4).ToString(), Gm.score_text.text);
        }
        Assert.Equal(3, seen.Count);
        Assert.Empty(Engine.errors);
    }

    static float[] Xs() { return Enumerable.Range(0, 4).Select(c => Play.Catcher(c).transform.localPosition.x).ToArray(); }

    /// <summary>
    /// x positions are compared to 3 decimal places.
    /// </summary>
    static void Same_Xs(float[] xs) { for (int c = 0; c < 4; c++) Assert.Equal(xs[c], Xs()[c], 3); }

    // Nothing swapped, every catcher at its column's x, the dragged one at rest height.
    static void Back(int column, element[] before, float[] xs)
    {
        Assert.Equal(before, Catchers());
        Same_Xs(xs);
        // The dragged catcher must be back at its rest height of −5.89 (local y, 2 decimals).
        Assert.Equal(-5.89f, Play.Catcher(column).transform.localPosition.y, 2);
    }

    [Fact]
    public void A_drop_on_its_own_a_locked_or_no_column_puts_the_catcher_back_and_a_free_column_swaps()
    {
        Play.Start(3);
        Play.Level_1();
        var row = Game_Manager.mover.elem_s;
        var before = Catchers();
        var xs = Xs();
        // i is the first column whose catcher does not hold its element, and j is the catcher that
        // does hold it.
        int i = Array.FindIndex(row, e => Play.Catcher(e.column_index).entity != e.entity);
        int j = Array.IndexOf(before, row[i].entity);
        Play.Drag(Sw(j), Sw(j));
        Back(j, before, xs);
        // "Score" is not a column, so the drop must act like a drop onto its own column.
        Play.Drag(Sw(j), "Score");
        Back(j, before, xs);
        // Dropping onto the free column i swaps the two kinds while every catcher keeps its
        // column's x, and column i then locks.
        Play.Drag(Sw(j), Sw(i));
        Assert.Equal(before[j], Play.Catcher(i).entity);
        Assert.Equal(before[i], Play.Catcher(j).entity);
        Same_Xs(xs);
        Assert.True(Gm.swapers[i].IsLocked());
        before = Catchers();
        // u is the first unlocked column. Dragging u onto locked i, or i onto u, must change
        // nothing and leave i locked.
        int u = Enumerable.Range(0, 4).First(c => !Gm.swapers[c].IsLocked());
        Play.Drag(Sw(u), Sw(i));
        Back(u, before, xs);
        Play.Drag(Sw(i), Sw(u));
        Back(u, before, xs);
        Assert.True(Gm.swapers[i].IsLocked());
        Assert.False(Menu.instance.game_over[0].activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Each_caught_row_adds_four_times_the_saved_multiplier()
    {
        Play.Start(4);
        // A fresh start saves a multiplier of 1, so one row scores 4.
        Assert.Equal(1, PlayerPrefs.GetInt("score_increment_by"));
        Play.Level_1();
        Row();
        Assert.Equal("4", Gm.score_text.text);
        PlayerPrefs.SetInt("score_increment_by", 2);
        // With the multiplier set to 2 and the prefs kept, each row adds 8: first 8, then 16.
        Play.Start(4, keep_prefs: true);
        Play.Level_1();
        Row();
        Assert.Equal("8", Gm.score_text.text);
        Row();
        Assert.Equal("16", Gm.score_text.text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Plasma_comes_two_at_a_time_after_the_third_score_step_then_every_two_or_three_and_is_saved()
    {
        Play.Start(6);
        Play.Level_1();
        var rises = new List<int>();
        for (int r = 1; r <= 9; r++)
        {
            Bonus_Manager.instance.Clear();
            int before = Game_Manager.plasma;
            Row();
            Player.Wait(1.1f);
            // Plasma may only rise by 2, and the numbers of the rows that raised it are recorded.
            if (Game_Manager.plasma != before) { Assert.Equal(before + 2, Game_Manager.plasma); rises.Add(r); }
            Assert.Equal(Game_Manager.plasma.ToString(), Gm.plasma_text.text);
            Assert.Equal(Game_Manager.plasma, PlayerPrefs.GetInt("plasma"));
        }
        Assert.Equal(3, rises[0]);
        Assert.True(rises.Count >= 3);
        // Gaps between rises must be 2 or 3. For example, rises at rows 3, 5 and 8 give gaps of 2
        // and 3.
        Assert.All(rises.Zip(rises.Skip(1), (a, b) => b - a), d => Assert.InRange(d, 2, 3));
        Play.Start(6, keep_prefs: true);
        // The restart keeps the prefs, so the text shows 2 per rise. Plasma started from fresh
        // prefs.
        Assert.Equal((2 * rises.Count).ToString(), Gm.plasma_text.text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void The_best_score_is_kept_until_beaten_and_survives_a_restart()
    {
        Play.Start(7);
        Play.Level_1();
        Row();
        Game_Over();
        Assert.Equal("4", Gm.best_text_game_over.text);
        Play.Tap("close_ads");
        // A replay with no rows scores 0 and leaves the best at 4.
        Play.Tap("replay");
        Game_Over();
        Assert.Equal("0", Gm.current_text_game_over.text);
        Assert.Equal("4", Gm.best_text_game_over.text);
        Assert.Equal(4, PlayerPrefs.GetInt("best_score"));
        // The saved best shows before any play.
        Play.Start(7, keep_prefs: true);
        Assert.Equal("4", Gm.best_text_game_over.text);
        Play.Level_1();
        Row();
        Row();
        Game_Over();
        Assert.Equal("8", Gm.best_text_game_over.text);
        Assert.Equal(8, PlayerPrefs.GetInt("best_score"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Speed_grows_only_while_ready_and_stops_at_the_cap()
    {
        Play.Start(8);
        float menu = Game_Manager.speed;
        Player.Wait(1);
        // Speed does not grow while the menu is shown.
        Assert.Equal(menu, Game_Manager.speed);
        Play.Level_1();
        float start = Game_Manager.speed;
        Player.Wait(3);
        // Three seconds of play add 0.134 to 0.151, about 0.045 to 0.05 per second.
        Assert.InRange(Game_Manager.speed - start, 0.134f, 0.151f);
        // Starting just under 4.5, speed must pass the cap by at most 0.015 and then stay fixed.
        Game_Manager.speed = 4.499f;
        Player.Wait(0.7f);
        float top = Game_Manager.speed;
        Assert.InRange(top, 4.5f, 4.515f);
        Player.Wait(0.6f);
        Assert.Equal(top, Game_Manager.speed);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Every_generated_row_holds_each_kind_once_whatever_the_redraw()
    {
        Play.Start();
        Play.Level_1();
        int first_on_its_catcher = 0;
        for (int n = 0; n < 300; n++)
        {
            Gm.Generate_Wave();
            var row = Game_Manager.mover.elem_s;
            // Sorting the row's kinds must give exactly the four kinds, so none repeats and none
            // is missing.
            Assert.Equal(new[] { element.fire, element.water, element.earth, element.air }, row.Select(e => e.entity).OrderBy(e => e));
            // Each element's column_index must equal its position in the row.
            for (int i = 0; i < 4; i++) Assert.Equal(i, row[i].column_index);
            if (row[0].entity == Play.Catcher(0).entity) first_on_its_catcher++;
        }
        // Without the redraw the first column would match its catcher one wave in four; the redraw takes another column.
        Assert.Equal(0, first_on_its_catcher);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Obstacles_are_sprint_lanes_five_in_eight_placed_on_a_column_at_one_of_four_heights()
    {
        Play.Start(10);
        Play.Level_1();
        var bm = Bonus_Manager.instance;
        var pick = typeof(Bonus_Manager).GetMethod("Generate_Obstacle", Own);
        // Generate_Obstacle is private, so it is called 800 times through reflection, and the
        // results are read as the manager's children.
        for (int n = 0; n < 800; n++) pick.Invoke(bm, null);
        var made = bm.transform.Cast<Transform>().ToList();
        var lanes = made.Where(t => t.GetComponent<speed_booster_trigger>() != null).Select(t => t.position).ToList();
        // Every child that is not a sprint lane must be a teleport zone.
        Assert.Equal(800 - lanes.Count, made.Count(t => t.GetComponent<teleport_zone>() != null));
        // Five in eight of 800 is 500, and 460 to 540 allows for chance.
        Assert.InRange(lanes.Count, 460, 540);
        // Lanes must cover exactly the scene's columns and exactly four heights.
        Assert.Equal(Scene.columns, lanes.Select(p => p.x).Distinct().OrderBy(x => x));
        Assert.Equal(new[] { 0f, 0.4f, 0.7f, 1.2f }, lanes.Select(p => p.y).Distinct().OrderBy(y => y));
    }

    [Fact]
    public void Bonus_timers_run_only_in_play_and_nothing_spawns_in_the_tutorial()
    {
        Play.Start(11);
        Player.Wait(2);
        // All three timers are still zero on the menu.
        Assert.Equal(new float[3], Timers());
        Play.Level_1();
        Player.Wait(1);
        Assert.All(Timers(), t => Assert.True(t > 0.5f));
        Play.Tap("pause");
        var paused = Timers();
        Player.Wait(2);
        // Pause freezes the timers.
        Assert.Equal(paused, Timers());
        Play.Tap("resume");
        var bm = Bonus_Manager.instance;
        Set(bm, "timerBonus", 15f);
        Set(bm, "timerPlasma", 20f);
        Set(bm, "timerObstacle", 25f);
        Row();
        Player.Wait(3);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bonus_Item>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bonus_Plasm>());
        // Even with the timers raised, the first row spawns nothing, gives no plasma and saves
        // first_play as 1.
        Assert.Equal(0, bm.transform.childCount);
        Assert.Equal(0, Game_Manager.plasma);
        Assert.Equal(1, PlayerPrefs.GetInt("first_play"));
        Row();
        Player.Wait(2.6f);
        // After the next row, exactly one push wave or slow motion must appear, exactly one sprint
        // lane or teleport must appear, and plasma must be 3.
        Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<slow_mo_trigger>().Length + UnityEngine.Object.FindObjectsOfType<wave_trigger>().Length);
        Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<speed_booster_trigger>().Length + UnityEngine.Object.FindObjectsOfType<teleport_zone>().Length);
        Assert.Equal(3, Game_Manager.plasma);
        Game_Over();
        var over = Timers();
        Player.Wait(2);
        // Timers are frozen after game over as well.
        Assert.Equal(over, Timers());
        Assert.Empty(Engine.errors);
    }

    static void Row_Moves(float add, bool move, float speed)
    {
        // speedAdditional and each element's move_speed are compared to 3 decimals.
        Assert.Equal(add, Game_Manager.mover.speedAdditional, 3);
        Assert.All(Game_Manager.mover.elem_s, e => { Assert.Equal(move, e.move); Assert.Equal(speed, e.move_speed, 3); });
    }

    [Fact]
    public void Push_wave_slow_motion_and_sprint_lane_change_speeds_and_restore_them()
    {
        Play.Start(12);
        Play.Level_1();
        var item = Bonus_Manager.instance.bonus_prefab.GetComponent<Bonus_Item>();
        var row = Game_Manager.mover.elem_s;
        Game_Manager.mover.speedAdditional = 2;
        float y = row[0].transform.position.y;
        UnityEngine.Object.Instantiate(item.wave_prefab, item.transform.position, Quaternion.identity);
        Player.Wait(0.5f);
        // During the push wave, speedAdditional drops from the preset 2 to 0.4, and the elements
        // move at −1.2, which the next assert shows lifts the row.
        Row_Moves(0.4f, true, -1.2f);
        Assert.True(row[0].transform.position.y > y);
        Player.Wait(1.6f);
        // After the wave, speedAdditional returns to 2 and movement stops, but −1.2 stays stored.
        Row_Moves(2, false, -1.2f);
        UnityEngine.Object.Instantiate(item.slow_mo_prefab, item.transform.position, Quaternion.identity);
        Player.Wait(2.5f);
        // Slow motion sets speedAdditional to 0 and moves the elements at 2/3. Once it ends, 2 is
        // restored.
        Row_Moves(0, true, 2 / 3f);
        Player.Wait(3.6f);
        Row_Moves(2, false, 2 / 3f);
        Assert.Empty(Engine.errors);

        Play.Start(13);
        Play.Level_1();
        row = Game_Manager.mover.elem_s;
        var lane = Bonus_Manager.instance.sprint_prefab;
        UnityEngine.Object.Instantiate(lane, new Vector3(Scene.columns[1], -2, 0), Quaternion.identity);
        // This one switches on when the element is already below its middle.
        UnityEngine.Object.Instantiate(lane, row[2].transform.position + new Vector3(0, -0.5f, 0), Quaternion.identity);
        // An element already moving on its own has its own speed doubled.
        UnityEngine.Object.Instantiate(lane, new Vector3(Scene.columns[3], -2, 0), Quaternion.identity);
        // Element 3 moves on its own at 0.5, so its lane should make that 1.
        row[3].move = true;
        row[3].move_speed = 0.5f;
        Player.Wait(3);
        Assert.True(row[1].move);
        Assert.Equal(2, row[1].move_speed);
        Assert.Equal(1, row[3].move_speed);
        Assert.True(row[1].transform.position.y < row[0].transform.position.y);
        // Column 0 has no lane, and column 2's lane starts below the element's middle, so neither
        // moves.
        Assert.False(row[0].move || row[2].move);
        Player.Wait(11);
        // Lanes are still present 14 s after placement and gone by 18 s.
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<speed_booster_trigger>().Length);
        Player.Wait(4);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<speed_booster_trigger>());
        Assert.Empty(Engine.errors);
    }

    // Replays to the next game over and checks whether the ads and the pop-up came.
    static void Replay_Ads(bool on)
    {
        Ads.calls.Clear();
        Play.Tap("replay");
        Game_Over();
        // When ads are on, the interstitial, the banner and the no-ads pop-up all appear together.
        // When ads are off, none of them appears.
        Assert.Equal(on, Ads.calls.Contains("interstitial shown"));
        Assert.Equal(on, Ads.calls.Contains("banner shown"));
        Assert.Equal(on, Menu.instance.goNoAdsPopUP.activeSelf);
    }

    [Fact]
    public void Ads_stay_on_while_billing_answers_unpaid_and_go_off_once_paid()
    {
        Play.Start(14);
        Play.Level_1();
        Game_Over();
        var popup = Menu.instance.goNoAdsPopUP;
        Play.Tap("disable_ads");
        // An unpaid purchase is logged once, leaves the ads pref at 1 and keeps the pop-up open.
        Assert.Equal(new[] { "purchase no_ads: unpaid" }, Billing.calls);
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
        Assert.True(popup.activeSelf);
        Play.Tap("close_ads");
        Replay_Ads(true);
        Billing.paid = true;
        Play.Tap("disable_ads");
        Assert.Equal(0, PlayerPrefs.GetInt("ads"));
        Assert.False(popup.activeSelf);
        Replay_Ads(false);
        Assert.Empty(Engine.errors);

        Play.Start(14);
        // Play.Start resets Billing.paid, so paid is set afterwards, and restoring from the shop
        // then turns ads off on fresh prefs.
        Billing.paid = true;
        Play.Tap("shop");
        Player.Wait(0.6f);
        Play.Tap("restore_ads");
        Assert.Equal(0, PlayerPrefs.GetInt("ads"));
    }
}
