/*
 * Drives the running scene from text commands and reports its state as text. Do splits a command
 * and dispatches it. Tap and Drag turn an object name into a screen point through Point, then
 * press, move and release the pointer through Engine, stepping one 1/60 s frame between steps, and
 * Wait lets the engine run for a span. A command that acts returns either why it failed or, on
 * success, the Show report. Show reads panels, texts and counters from Menu, Game_Manager and
 * other scene objects, some of them private fields read by reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// A player's hand and eyes on the running scene: taps, drags and waits at 60 frames a second, and a
/// description of what the screen shows.
/// </summary>
public static class Player
{
    /// <summary>
    /// Every simulated step is one sixtieth of a second, about 0.0167 s.
    /// </summary>
    const float frame = 1f / 60f;

    /// <summary>Carries out one typed command and answers what it did, or why it could not.</summary>
    public static string Do(string line)
    {
        // RemoveEmptyEntries drops the gaps left by repeated spaces, so "tap  play" still gives
        // two words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            // The when clauses check the word count, so "tap a b" fails them and falls through to
            // the unknown-command answer; a null from Tap means success and is replaced by the
            // report.
            case "tap" when words.Length == 2: return Tap(words[1]) ?? Show();
            case "drag" when words.Length == 3: return Drag(words[1], words[2]) ?? Show();
            // The invariant culture makes "0.5" parse the same under any system locale; a word
            // that does not parse also ends at the default.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s):
                Wait(s);
                return Show();
            case "show": return Show();
            default: return "unknown command: " + line.Trim();
        }
    }

    public static void Wait(float seconds)
    {
        // Hands the span and the fixed frame step to Engine.Run; Drag ends with this too.
        Engine.Run(seconds, frame);
    }

    // The screen point of an active object, or null when it is missing or off the screen.
    static Vector3? Point(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) return null;
        var p = Camera.main.WorldToScreenPoint(go.transform.position);
        // Edges count as on the screen; in the 9-unit-wide world Scene builds, an object beyond x
        // 4.5 on either side, such as the shop parked at x -13, is refused.
        if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) return null;
        return p;
    }

    /// <summary>Presses and releases over a button or column; null when done, else why not.</summary>
    public static string Tap(string name)
    {
        var p = Point(name);
        if (p == null) return name + " is not on the screen";
        Engine.Press(p.Value);
        // A frame between press and release gives the game an update with the pointer held down,
        // and the frame after lets it react to the release before the next command reads the
        // scene.
        Engine.Frame(frame);
        Engine.Release();
        Engine.Frame(frame);
        return null;
    }

    /// <summary>Presses on one column, moves across and releases over another object, then waits 0.25 s.</summary>
    public static string Drag(string from, string to)
    {
        // Both points are looked up before any press, so a failed drag leaves the pointer
        // untouched; when both are missing only the first name is reported.
        var a = Point(from);
        var b = Point(to);
        if (a == null) return from + " is not on the screen";
        if (b == null) return to + " is not on the screen";
        Engine.Press(a.Value);
        Engine.Frame(frame);
        // Six steps of a sixth each end exactly on the target: from x 206 to 446 the pointer
        // visits 246, 286, 326, 366, 406 and 446.
        for (int i = 1; i <= 6; i++)
        {
            Engine.Move(a.Value + (b.Value - a.Value) * (i / 6f));
            Engine.Frame(frame);
        }
        // Release happens at the last moved point, then a quarter second of frames runs before the
        // report is taken.
        Engine.Release();
        Wait(0.25f);
        return null;
    }

    /// <summary>
    /// A destroyed object, which compares equal to null in Unity, and one under an inactive parent
    /// both count as not shown.
    /// </summary>
    static bool Up(GameObject go) { return go != null && go.activeInHierarchy; }

    static object Private(object o, string field)
    {
        // Reads a non-public instance field by reflection; if the runtime type has no such field,
        // GetField returns null and the call throws.
        return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    /// <summary>
    /// Two decimals with a dot in every locale: 3.14159 gives "3.14", -0.5 gives "-0.50".
    /// </summary>
    static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }

    public static string Show()
    {
        // Both singletons must already be set; Program calls Show only after Scene.Start and a 0.1
        // s wait.
        var menu = Menu.instance;
        var gm = Game_Manager.instance;
        var sb = new StringBuilder();
        // Each pair is a visibility test and its label. The level panel counts as open once its
        // world y drops below 8, since Scene parks it at 19. The shop must be active and moved
        // right of x -4.5 from its parked x -13. A game counts as running while the pause button,
        // hidden[4], is active.
        var panels = new[]
        {
            (Up(menu.menu[0]), "menu"),
            (menu.Levels.position.y < 8, "levels"),
            (Up(menu.hidden[4]), "game"),
            (Up(Pause.instance.panel), "pause"),
            (Up(menu.game_over[0]), "game over"),
            (Up(menu.shop.gameObject) && menu.shop.position.x > -4.5f, "shop"),
            (Up(menu.goNoAdsPopUP), "no-ads pop-up"),
            (Up(Tutor.instance.hint), "tutorial hint")
        };
        // Only labels whose test is true are joined; with none, the line ends after "panels: ".
        sb.AppendLine("panels: " + string.Join(", ", panels.Where(p => p.Item1).Select(p => p.Item2)));
        // The sound and vibration entries print the name of whatever sprite the menu's two toggle
        // buttons show; Scene names its toggle sprites sound_on, sound_off, vibro_on and
        // vibro_off.
        sb.AppendLine("score " + gm.score_text.text + " | best " + gm.best_text_game_over.text + " | last " + gm.current_text_game_over.text
            + " | plasma " + gm.plasma_text.text + " | " + menu.sound_rend.sprite.name + " | " + menu.vibro_rend.sprite.name
            + " | vibrations " + Handheld.vibrations);
        var music = menu.music_audio_a;
        // wave and mode come through Private; "(muted)" is appended whenever the source is muted,
        // even after "off".
        sb.AppendLine("wave " + Private(gm, "wave") + " | mode " + Private(gm, "mode") + " | speed " + F(Game_Manager.speed)
            + " | ready " + Game_Manager.game_ready + " | music " + (music.isPlaying ? music.clip.name : "off") + (music.mute ? " (muted)" : ""));
        var mover = Game_Manager.mover;
        // The row is listed only when a mover exists and its first slot holds an element; each
        // entry gives index, kind, y and a hidden mark, as "row: 0 fire 3.25 | 1 air 3.25 hidden".
        if (mover != null && mover.elem_s[0] != null)
            sb.AppendLine("row:" + string.Join(" |", mover.elem_s.Select((e, i) =>
                " " + i + " " + e.entity + " " + F(e.transform.position.y) + (e.is_visible ? "" : " hidden"))));
        // One entry per swaper, naming the kind of the Matcher on its target, as "catchers: 0 fire
        // | 1 water locked".
        sb.AppendLine("catchers:" + string.Join(" |", gm.swapers.Select((s, i) => s.transTargetMatcher.GetComponent<Matcher>()).Select((m, i) =>
            " " + i + " " + m.entity + (m.locked ? " locked" : ""))));
        // FindObjectsOfType returns only active objects, so the templates under Scene's inactive
        // Prefabs object are not counted, only copies in play.
        var in_play = new[]
        {
            (UnityEngine.Object.FindObjectsOfType<Bonus_Item>().Length, "bonus item"),
            (UnityEngine.Object.FindObjectsOfType<slow_mo_trigger>().Length, "slow-motion zone"),
            (UnityEngine.Object.FindObjectsOfType<wave_trigger>().Length, "push wave"),
            (UnityEngine.Object.FindObjectsOfType<speed_booster_trigger>().Length, "sprint lane"),
            (UnityEngine.Object.FindObjectsOfType<teleport_zone>().Length, "teleport zone"),
            (UnityEngine.Object.FindObjectsOfType<Bonus_Plasm>().Length, "plasm bubble")
        };
        sb.AppendLine("in play: " + string.Join(", ", in_play.Where(b => b.Item1 > 0).Select(b => b.Item2)));
        var back = gm.background;
        var star = back.fall_star_1;
        // The cast assumes the level background is a Back_Platform and throws for any other kind;
        // a missing falling star prints "-".
        sb.AppendLine("background x " + F(back.transform.position.x) + (back.move ? " scrolling" : " still")
            + " | windmill " + F(((Back_Platform)back).wind_mills[0].localEulerAngles.z)
            + " | star " + (star == null ? "-" : F(star.position.x) + "," + F(star.position.y)));
        // Sky and Canvas are found by the names Scene gives them; the last line uses Append, so
        // the report ends without a newline.
        var sky = GameObject.Find("Sky").transform.localScale;
        var canvas = GameObject.Find("Canvas").GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution;
        sb.Append("screen " + Screen.width + "x" + Screen.height + " | canvas " + canvas.x + "x" + canvas.y + " | sky scale " + F(sky.x) + " x " + F(sky.y));
        return sb.ToString();
    }
}
