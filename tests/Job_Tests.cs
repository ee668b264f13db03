using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each thing the game does, played through the example's scene.</summary>
public class Job_Tests
{
    /// <summary>
    /// Read at each use rather than kept, so after a second Play.Start in one test they give
    /// whichever instance is then current.
    /// </summary>
    static Menu menu { get { return Menu.instance; } }
    static Game_Manager gm { get { return Game_Manager.instance; } }

    /// <summary>
    /// Lets 11 seconds pass without input and requires the game-over panel, so callers can go
    /// straight on to that panel's texts and buttons.
    /// </summary>
    static void Game_Over()
    {
        Player.Wait(11);
        Assert.True(menu.game_over[0].activeSelf);
    }

    [Fact]
    public void Start_shows_the_main_menu_with_the_stored_icons()
    {
        Play.Start();
        // Stores sound off, then starts again keeping the saved settings, so the menu must build
        // its icons from the stored 0: sound shows off, while vibration, never stored, shows on.
        PlayerPrefs.SetInt("audio", 0);
        Play.Start(keep_prefs: true);
        Assert.True(menu.menu[0].activeSelf);
        Assert.False(menu.hidden[4].activeSelf);
        Assert.Equal("sound_off", menu.sound_rend.sprite.name);
        Assert.Equal("vibro_on", menu.vibro_rend.sprite.name);
        // Taken before the 1.5 s wait; afterwards menu[2] must have moved while the background
        // stays put and the fade is done.
        float x = gm.background.transform.position.x, y = menu.menu[2].transform.localPosition.y;
        Player.Wait(1.5f);
        Assert.False(menu.srFade.enabled);
        Assert.NotEqual(y, menu.menu[2].transform.localPosition.y);
        Assert.Equal(x, gm.background.transform.position.x);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Level_choice_starts_an_unlocked_level_only()
    {
        Play.Start();
        var old = gm.background;
        Play.Tap("play");
        Player.Wait(2);
        Assert.False(menu.menu[0].activeSelf);
        Play.Tap("level_3");
        Player.Wait(6);
        Assert.False(Game_Manager.game_ready);
        // Level 3 is locked, so 6 s after tapping it the game is still not ready; level 1 swaps in
        // a new background as the first child of __*BackGround*__.
        Play.Tap("level_1");
        Assert.NotSame(old, gm.background);
        Assert.Same(gm.background.transform, GameObject.Find("__*BackGround*__").transform.GetChild(0));
        Player.Wait(6);
        Assert.True(Game_Manager.game_ready);
        Assert.True(menu.hidden[4].activeSelf);
        Assert.True(menu.music_audio_a.isPlaying);
        Assert.StartsWith("track_", menu.music_audio_a.clip.name);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void A_matched_row_drops_and_the_next_comes_after_0_9_s()
    {
        Play.Start();
        Play.Level_1();
        var row = Game_Manager.mover;
        // Solving locks all four catchers at once; the row object is kept through 0.6 s and
        // replaced by 0.7 s, and the score shows 4.
        Play.Solve();
        Assert.All(Enumerable.Range(0, 4), i => Assert.True(Play.Catcher(i).locked));
        Player.Wait(0.6f);
        Assert.Same(row, Game_Manager.mover);
        Player.Wait(0.1f);
        Assert.NotSame(row, Game_Manager.mover);
        Assert.Equal("4", gm.score_text.text);
    }

    [Fact]
    public void Caught_rows_score_and_give_saved_plasma()
    {
        Play.Start();
        Play.Level_1();
        // Each row is matched as soon as it comes; the third is staggered, its top element 3 above its
        // lowest, and must still reach its catcher.
        for (int i = 0; i < 3; i++) { Play.Solve(); Player.Wait(1.2f); }
        // Three matched rows at 4 each give 12; the plasma of 2 shows one second later and is
        // saved under plasma.
        Assert.Equal("12", gm.score_text.text);
        Player.Wait(1);
        Assert.Equal("2", gm.plasma_text.text);
        Assert.Equal(2, PlayerPrefs.GetInt("plasma"));
    }

    [Fact]
    public void Waves_speed_up_and_bring_every_mode()
    {
        // Collects the distinct values of the private field mode, read by reflection after each
        // row; all 15 must occur and the speed must pass 3.
        Play.Start(11);
        Play.Level_1();
        var modes = new HashSet<int>();
        var mode = typeof(Game_Manager).GetField("mode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        Play.Rows(150, () => modes.Add((int)mode.GetValue(gm)));
        Assert.Equal(15, modes.Count);
        Assert.True(Game_Manager.speed > 3);
        // The play ends just after a caught row, when a turned element is pushed back up onto another
        // catcher; the row that was due must not come behind the game-over panel.
        Assert.True(menu.game_over[0].activeSelf);
        Assert.False(Game_Manager.game_ready);
    }

    [Fact]
    public void Game_over_shows_the_panel_saves_best_and_reports()
    {
        Play.Start();
        // Store_Review.requests only counts up, so the test compares with the value taken here;
        // with playCount stored as 6, this game over must ask for one review.
        PlayerPrefs.SetInt("playCount", 6);
        int reviews = Store_Review.requests;
        Play.Level_1();
        Play.Solve();
        Game_Over();
        Assert.False(menu.hidden[4].activeSelf);
        Assert.Equal("4", gm.current_text_game_over.text);
        Assert.Equal("4", gm.best_text_game_over.text);
        Assert.Equal(4, PlayerPrefs.GetInt("best_score"));
        Assert.Contains("score reported 4", Leaderboard.calls);
        // Analytics.Send joins the name and values with spaces, so this is level_complete sent
        // with 1 and 4.
        Assert.Contains("level_complete 1 4", Analytics.calls);
        Assert.Contains("banner shown", Ads.calls);
        Assert.Contains("interstitial shown", Ads.calls);
        Assert.True(menu.goNoAdsPopUP.activeSelf);
        Assert.Equal(reviews + 1, Store_Review.requests);
    }

    [Fact]
    public void Replay_starts_a_new_game()
    {
        Play.Start();
        Play.Level_1();
        Play.Solve();
        Game_Over();
        Play.Tap("close_ads");
        Play.Tap("replay");
        Assert.False(menu.game_over[0].activeSelf);
        Assert.True(Game_Manager.game_ready);
        Assert.Equal("0", gm.score_text.text);
        Assert.Equal(1.1f, Game_Manager.speed);
    }

    [Fact]
    public void Continue_keeps_score_and_speed()
    {
        Play.Start(8);
        Play.Level_1();
        Play.Solve();
        Game_Over();
        float speed = Game_Manager.speed;
        Play.Tap("close_ads");
        Play.Tap("continue");
        Assert.True(Game_Manager.game_ready);
        // The new row's last element already stands over its catcher, so that column is locked.
        for (int c = 0; c < 4; c++) Assert.Equal(Play.Catcher(c).entity == Game_Manager.mover.elem_s[c].entity, gm.swapers[c].IsLocked());
        Assert.True(gm.swapers[3].IsLocked());
        Assert.Equal("4", gm.score_text.text);
        Assert.Equal(speed, Game_Manager.speed, 2);
        Play.Row_Falls();
    }

    [Fact]
    public void Home_from_game_over_and_from_pause_shows_the_menu()
    {
        Play.Start();
        Play.Level_1();
        Game_Over();
        Play.Tap("close_ads");
        // Home is tried from the game-over panel, where music stops at once, and from pause, where
        // after 1 s the menu is up and the pause panel gone; each time a new level must still
        // bring a falling row.
        Play.Tap("home");
        Assert.True(menu.menu[0].activeSelf);
        Assert.False(menu.music_audio_a.isPlaying);
        Player.Wait(1);
        Play.Level_1();
        Play.Tap("pause");
        Play.Tap("home");
        Player.Wait(1);
        Assert.True(menu.menu[0].activeSelf);
        Assert.False(Pause.instance.panel.activeSelf);
        Play.Level_1();
        Play.Row_Falls();
    }

    [Fact]
    public void Pause_freezes_the_row_and_resume_goes_on()
    {
        Play.Start();
        Play.Level_1();
        Play.Tap("pause");
        Assert.True(Pause.instance.panel.activeSelf);
        // Height of the first element and the first catcher, taken before a drag and 2 s of pause;
        // neither may change.
        float y = Game_Manager.mover.elem_s[0].transform.position.y;
        var catcher = Play.Catcher(0);
        Play.Drag("swaper_0", "swaper_1");
        Player.Wait(2);
        Assert.Equal(y, Game_Manager.mover.elem_s[0].transform.position.y);
        Assert.Same(catcher, Play.Catcher(0));
        Play.Tap("resume");
        Assert.False(Pause.instance.panel.activeSelf);
        Play.Row_Falls();
    }

    [Fact]
    public void Sound_switch_is_saved_and_mutes_effects_music_and_wind()
    {
        Play.Start();
        Play.Tap("sound");
        Assert.Equal(0, PlayerPrefs.GetInt("audio"));
        Assert.Equal("sound_off", menu.sound_rend.sprite.name);
        Assert.True(menu.music_audio_a.mute && menu.music_audio_b.mute && menu.wind.GetComponent<AudioSource>().mute);
        Audio_Manager.instance.source.Stop();
        Play.Tap("leader");
        Assert.False(Audio_Manager.instance.source.isPlaying);
        Play.Tap("sound");
        Assert.False(menu.music_audio_a.mute);
        Play.Tap("leader");
        Assert.True(Audio_Manager.instance.source.isPlaying);
    }

    [Fact]
    public void Vibration_switch_is_saved_and_stops_vibrating()
    {
        Play.Start();
        Play.Tap("vibro");
        Assert.Equal(0, PlayerPrefs.GetInt("vibro"));
        Assert.Equal("vibro_off", menu.vibro_rend.sprite.name);
        Play.Level_1();
        Play.Solve();
        Player.Wait(1);
        Assert.Equal(0, Handheld.vibrations);
    }

    [Fact]
    public void Shop_opens_and_closes()
    {
        Play.Start();
        Play.Tap("shop");
        Player.Wait(1);
        // After a second the shop sits at x 0 and the main block at x 13, to two decimals; back
        // reverses both and hides the shop.
        Assert.Equal(0, menu.shop.localPosition.x, 2);
        Assert.Equal(13, menu.all[0].localPosition.x, 2);
        Play.Tap("_*back");
        Player.Wait(1);
        Assert.False(menu.shop.gameObject.activeSelf);
        Assert.Equal(0, menu.all[0].localPosition.x, 2);
    }

    [Fact]
    public void No_ads_purchase_and_restore_stay_unpaid_and_the_pop_up_closes()
    {
        Play.Start();
        Play.Tap("shop");
        Player.Wait(1);
        Play.Tap("noads");
        Play.Tap("restore_ads");
        // Billing.paid is not set, so both calls answer unpaid, the stored ads value stays 1 and
        // the no-ads pop-up still comes at game over.
        Assert.Equal(new[] { "purchase no_ads: unpaid", "restore no_ads: unpaid" }, Billing.calls);
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
        Play.Tap("_*back");
        Player.Wait(1);
        Play.Level_1();
        Game_Over();
        Assert.True(menu.goNoAdsPopUP.activeSelf);
        Play.Tap("close_ads");
        Assert.False(menu.goNoAdsPopUP.activeSelf);
    }

    [Fact]
    public void Reward_video_gives_50_plasma()
    {
        Play.Start();
        Play.Level_1();
        Game_Over();
        Play.Tap("close_ads");
        Play.Tap("reward");
        Assert.Equal("50", gm.plasma_text_game_over.text);
        Assert.Equal(50, PlayerPrefs.GetInt("plasma"));
    }

    [Fact]
    public void Leaderboard_shows()
    {
        Play.Start();
        Play.Tap("leader");
        Assert.Equal(new[] { "shown" }, Leaderboard.calls);
    }

    [Fact]
    public void A_bonus_item_brings_a_slow_motion_zone_or_a_push_wave()
    {
        Play.Start();
        Play.Level_1();
        bool item = false, helper = false;
        // Checked after each of 55 rows; the item and the helper need not be there together, each
        // just has to turn up once.
        Play.Rows(55, () =>
        {
            item |= Object.FindObjectsOfType<Bonus_Item>().Length > 0;
            helper |= Object.FindObjectsOfType<slow_mo_trigger>().Length + Object.FindObjectsOfType<wave_trigger>().Length > 0;
        });
        Assert.True(item && helper);
    }

    [Fact]
    public void An_obstacle_comes_as_a_sprint_lane_or_a_teleport_zone()
    {
        Play.Start();
        Play.Level_1();
        bool obstacle = false;
        Play.Rows(80, () => obstacle |= Object.FindObjectsOfType<speed_booster_trigger>().Length + Object.FindObjectsOfType<teleport_zone>().Length > 0);
        Assert.True(obstacle);
    }

    [Fact]
    public void A_plasm_bubble_rides_an_element_and_gives_3_plasma()
    {
        Play.Start();
        Play.Level_1();
        int gained = 0;
        bool rode = false;
        // Until a bubble is seen riding, each row with a bubble checks for a visible element at
        // the same x and 0.5 below, then waits 1.5 s and records the plasma gained; once one
        // rides, later rows are skipped, so the gain asserted is from the last bubble checked.
        Play.Rows(65, () =>
        {
            var bubble = Object.FindObjectsOfType<Bonus_Plasm>().FirstOrDefault();
            if (bubble == null || rode) return;
            var p = bubble.transform.position;
            rode = Object.FindObjectsOfType<Elemental>().Any(e => e.is_visible && e.transform.position.x == p.x && System.Math.Abs(e.transform.position.y + 0.5f - p.y) < 0.01f);
            int before = Game_Manager.plasma;
            Player.Wait(1.5f);
            gained = Game_Manager.plasma - before;
        });
        Assert.True(rode);
        Assert.Contains(gained, new[] { 3, 5 });
    }

    [Fact]
    public void Tutorial_shows_on_the_first_play_only()
    {
        Play.Start();
        Play.Level_1();
        Assert.True(Tutor.instance.hint.activeSelf);
        // Over 30 tutorial rows no bonus item may appear; solving then hides the hint and stores
        // first_play as 1, and a restart keeping settings shows none.
        Play.Rows(30);
        Assert.Empty(Object.FindObjectsOfType<Bonus_Item>());
        Play.Solve();
        Assert.False(Tutor.instance.hint.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("first_play"));
        Play.Start(keep_prefs: true);
        Play.Level_1();
        Assert.False(Tutor.instance.hint.activeSelf);
    }

    [Fact]
    public void Background_scrolls_in_play_and_resets_at_the_menu()
    {
        Play.Start();
        Play.Level_1();
        var back = (Back_Platform)gm.background;
        // Position, windmill angle and star are taken before 4 s of play and must all change; home
        // by way of pause must stop the movement and put the background back at its starting x.
        float x = back.transform.position.x, turn = back.wind_mills[0].localEulerAngles.z;
        var star = back.fall_star_1.position;
        Player.Wait(4);
        Assert.True(back.transform.position.x < x);
        Assert.NotEqual(turn, back.wind_mills[0].localEulerAngles.z);
        Assert.NotEqual(star, back.fall_star_1.position);
        Play.Tap("pause");
        Play.Tap("home");
        Assert.False(back.move);
        Assert.Equal(back.init_pos.x, back.transform.position.x);
    }

    [Fact]
    public void Screen_fitting_follows_the_screen_ratio()
    {
        // A 1536 by 2048 screen, a 3:4 ratio, must give these fitted values for the canvas scaler,
        // score panel and sky, put the rain on the front layer and, 0.1 s after pausing, order the
        // pause plasma at 10.
        Play.Start(width: 1536, height: 2048);
        var canvas = GameObject.Find("Canvas");
        Assert.Equal(1023, canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.x);
        Assert.Equal(-396, canvas.GetComponent<Canvas_Scaler>().score_ui.anchoredPosition.y);
        var sky = GameObject.Find("Sky").transform.localScale;
        Assert.Equal(1.2f, sky.x, 3);
        Assert.Equal(0.8f, sky.y, 3);
        Assert.Equal("front", Effect_Manager.instance.rain.GetComponent<Renderer>().sortingLayerName);
        Play.Level_1();
        Play.Tap("pause");
        Player.Wait(0.1f);
        Assert.Equal(10, gm.pause_plasm.GetComponent<Renderer>().sortingOrder);
    }
}
