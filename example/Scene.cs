/*
 * Creates the whole playable scene in code and hands it to the engine. Start resets Engine with
 * the prefs file, sets the screen size and seeds Unity's random generator. Build then makes every
 * object and writes references into the public fields of the game scripts before Engine.Load runs.
 * Build relies on small helpers: Obj places a child in its parent's local units, Sprite gives it a
 * blank sprite named after it, Box adds a collider, and Button adds both on layer 8. The managers,
 * Game_Manager and Menu are wired last, after every object they point at exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Builds the game's scene in code, as the editor would have laid it out: the scripts from src/ with
/// the values of their public fields, blank sprites in place of art. Prefabs are kept under the
/// inactive object "Prefabs", so they never run. The world is 9 units wide and 16 high on a 9:16 screen.
/// </summary>
public static class Scene
{
    /// <summary>
    /// World x of the four columns, left to right; catchers, swapers and the mover's slots all take
    /// their x from here by the same index.
    /// </summary>
    public static readonly float[] columns = { -2.78f, -0.93f, 0.93f, 2.79f };
    /// <summary>
    /// Index i names kind i; Element and Catcher cast that same index to element, and colors is
    /// read in parallel.
    /// </summary>
    static readonly string[] kinds = { "fire", "water", "earth", "air" };
    static readonly Color[] colors = { new Color(1, 0.4f, 0.2f), new Color(0.2f, 0.5f, 1), new Color(0.4f, 0.8f, 0.3f), new Color(0.9f, 0.9f, 1) };

    /// <summary>Empties the engine, builds the scene and loads it.</summary>
    public static void Start(string prefs_file, int seed, int width = 1080, int height = 1920)
    {
        // Engine.Reset takes the prefs file before any screen size, seed or object is set.
        Engine.Reset(prefs_file);
        Screen.width = width;
        Screen.height = height;
        // Seeding Unity's generator makes Random.Range calls, such as the choice in
        // Bonus_Item.Use, repeatable for a given --seed.
        UnityEngine.Random.InitState(seed);
        Build();
        // Load comes after Build so every script's fields are already filled.
        Engine.Load();
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, params Type[] types)
    {
        var go = new GameObject(name, types);
        // Setting parent keeps the world pose, so position and scale are written afterwards to
        // land in the parent's own units; under Levels_Root, scaled 0.01, a button at 150 sits 1.5
        // world units out.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = Vector3.one;
        return go;
    }

    static SpriteRenderer Sprite(GameObject go, float w = 1, float h = 1)
    {
        var sr = go.AddComponent<SpriteRenderer>();
        // The blank sprite is w by h units; naming it after the object lets the report tell what a
        // renderer shows.
        sr.sprite = Engine.Blank_Sprite(w, h);
        sr.sprite.name = go.name;
        return sr;
    }

    static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0)
    {
        return Sprite(Obj(name, parent, x, y));
    }

    static BoxCollider2D Box(GameObject go, float w, float h, float y = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        // The offset moves the box up from the pivot; the push wave uses 1.5 for its 9 by 13 box.
        box.offset = new Vector2(0, y);
        return box;
    }

    static GameObject Button(string name, Transform parent, float x, float y, float w = 1.6f, float h = 0.8f)
    {
        var go = Obj(name, parent, x, y);
        // Every Button object goes on layer 8, with its sprite and box sharing one size, 1.6 by
        // 0.8 unless given.
        go.layer = 8;
        Sprite(go, w, h);
        Box(go, w, h);
        return go;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<ParticleSystemRenderer>();
        return go.AddComponent<ParticleSystem>();
    }

    static Animation Anim(GameObject go, params string[] clips)
    {
        var a = go.AddComponent<Animation>();
        a.clips = clips;
        return a;
    }

    static AudioSource Audio(GameObject go)
    {
        return go.AddComponent<AudioSource>();
    }

    static T Label<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        // RectTransform is given at creation, so the UI component is added to an object that
        // already has one.
        return Obj(name, parent, x, y, typeof(RectTransform)).AddComponent<T>();
    }

    static AudioClip[] Clips(params string[] names)
    {
        // Order is kept, and Audio_Manager plays its clips by index: 0 start, 1 drop, 2 plasma, 3
        // game_over, 4 swap, 5 intro.
        return Array.ConvertAll(names, n => Engine.Asset<AudioClip>(n));
    }

    public static void Build()
    {
        var prefabs = Obj("Prefabs", null);
        // Everything parented here is inactive in the hierarchy: GameObject.Find and
        // FindObjectsOfType skip it, while Instantiate with a position and no parent gives active
        // copies.
        prefabs.SetActive(false);

        var cam = Obj("Main Camera", null, 0, 0).AddComponent<Camera>();
        // The camera sits ten units back along z, facing the z 0 plane where most objects sit;
        // orthographicSize 8 is half the 16-unit height.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.orthographicSize = 8;
        var sky = Sprite(Obj("Sky", null), 10, 20);
        // The sky sprite is 10 by 20, larger than the 9 by 16 world.
        sky.gameObject.AddComponent<sprite_rescale>();

        // Managers; the monetization system's instance must exist before Game_Manager subscribes.
        var managers = Obj("Managers", null);
        Obj("Monetization_System", managers.transform).AddComponent<Monetization_System>();
        Obj("TapDaq_Controller", managers.transform).AddComponent<TapDaq_Controller>();
        Obj("Analytics_Controller", managers.transform).AddComponent<Analytics_Controller>();
        Obj("Vibro_Controller", managers.transform).AddComponent<Vibro_Controller>();
        var audio = Obj("Audio_Manager", managers.transform).AddComponent<Audio_Manager>();
        audio.source = Audio(audio.gameObject);
        audio.clips = Clips("start", "drop", "plasma", "game_over", "swap", "intro");
        audio.click = Engine.Asset<AudioClip>("click");
        var music = Obj("Music_Switcher", managers.transform).AddComponent<Music_Switcher>();
        music.tracks_a = Clips("track_1_a", "track_2_a", "track_3_a");
        music.tracks_b = Clips("track_1_b", "track_2_b", "track_3_b");
        var music_a = Audio(Obj("Music_a", null));
        var music_b = Audio(Obj("Music_b", null));
        // Both music sources live at the root, start at half volume and carry a low-pass filter
        // that is switched off.
        foreach (var m in new[] { music_a, music_b }) { m.gameObject.AddComponent<AudioLowPassFilter>().enabled = false; m.volume = 0.5f; }
        var effects = Obj("Effect_Manager", managers.transform).AddComponent<Effect_Manager>();
        effects.smoke_white = Particles("smoke_white", effects.transform);
        effects.smoke_red = Particles("smoke_red", effects.transform);
        effects.blow = Particles("blow", effects.transform);
        effects.rain = Particles("rain", effects.transform);
        var rain_order = effects.rain.gameObject.AddComponent<ParticleRenderOrder>();
        // The rain's particles draw on the front sorting layer at order 5.
        rain_order.layer_name = "front";
        rain_order.renderOrder = 5;

        // Background: the level's background is built under this object by Level_Manager.
        Obj("__*BackGround*__", null, 0, 0);
        // One background template is built and later placed in every slot of
        // Level_Manager.backgrounds.
        var background = Background(prefabs.transform);

        // Catchers and columns
        var elements = new GameObject[4];
        for (int i = 0; i < 4; i++) elements[i] = Element(i, prefabs.transform);
        var catchers = Obj("Catchers", null);
        var matchers = new Matcher[4];
        // Each catcher gets the element of its own kind so it can copy that element's sprite.
        for (int i = 0; i < 4; i++) matchers[i] = Catcher(i, catchers.transform, elements[i]);

        // Game HUD: Menu.hidden, shown while playing.
        var canvas = Obj("Canvas", null, 0, 0, typeof(RectTransform));
        // Both Unity's CanvasScaler, whose reference resolution the report prints, and the game's
        // Canvas_Scaler are attached.
        canvas.AddComponent<CanvasScaler>();
        var scaler = canvas.AddComponent<Canvas_Scaler>();
        var score = Label<Text>("Score", canvas.transform, 0, 6.6f);
        var plasma_hud = Label<Text>("Plasma", canvas.transform, 0, 7.3f);
        var glow = Sprite("plasma_glow", plasma_hud.transform);
        glow.color = new Color(1, 1, 1, 0);
        var give_plasm = Anim(plasma_hud.gameObject, "plasmGiving");
        scaler.score_ui = (RectTransform)score.transform;
        scaler.plasma = (RectTransform)plasma_hud.transform;
        scaler.back = (RectTransform)Obj("Back", canvas.transform, -3.6f, 7.3f, typeof(RectTransform)).transform;
        var tutor_root = Obj("Tutor_Root", null);
        // Columns sits at y 1.9, so each swaper at local -7.79 lands at world -5.89, the same
        // height as the catchers.
        var columns_root = Obj("Columns", null, 0, 1.9f);
        var swapers = new swaper[4];
        for (int i = 0; i < 4; i++)
        {
            // A swaper is a 1.8 by 3 button, named swaper_0 to swaper_3 for taps and drags, drawn
            // at 30 percent opacity.
            var s = Button("swaper_" + i, columns_root.transform, columns[i], -7.79f, 1.8f, 3);
            swapers[i] = s.AddComponent<swaper>();
            swapers[i].srMian = s.GetComponent<SpriteRenderer>();
            swapers[i].srMian.color = new Color(1, 1, 1, 0.3f);
            swapers[i].srMultiplier = Sprite("multiplier", s.transform, 0, 1.2f);
            swapers[i].srMultiplier.color = new Color(1, 1, 1, 0);
        }
        var hint = Sprite("hint", tutor_root.transform, 0, -3.5f).gameObject;
        // The hint stays inactive until shown; the report lists it while it is active.
        hint.SetActive(false);
        // The pause button sits at the root, top right, and serves the report as the sign that a
        // game is running.
        var pause_button = Button("pause", null, 3.8f, 7.2f, 0.9f, 0.9f);
        var game_end = Obj("Game_End", null, 0, -7f);
        // Game_End is a 9-wide strip at y -7; a wider Down_Collider strip follows at -8.6, below
        // the view's bottom edge at -8.
        Box(game_end, 9, 0.3f);
        game_end.AddComponent<Down_Collider>();
        Box(Obj("Down_Collider", null, 0, -8.6f), 12, 0.6f).gameObject.AddComponent<Down_Collider>();

        // Panels
        var pause_panel = Obj("Pause_Panel", null);
        Button("resume", pause_panel.transform, 0, 1.5f);
        Button("home", pause_panel.transform, 0, 0);
        var sound_pause = Button("sound", pause_panel.transform, -1.5f, -1.5f, 0.9f, 0.9f);
        var vibro_pause = Button("vibro", pause_panel.transform, 1.5f, -1.5f, 0.9f, 0.9f);
        var pause_plasm = Obj("pause_plasm", pause_panel.transform, 0, 3);
        pause_plasm.AddComponent<MeshRenderer>();
        var pause_text = pause_plasm.AddComponent<TextMesh>();
        var text_order = pause_plasm.AddComponent<Text_Rend_Order>();
        text_order.layer = "ui";
        text_order.order = 10;
        // The pause panel starts inactive; Pause.panel points here and the report lists pause
        // while it is active.
        pause_panel.SetActive(false);

        var game_over = Obj("Game_Over", null);
        Button("replay", game_over.transform, -1.5f, -2);
        Button("continue", game_over.transform, 1.5f, -2);
        // The name home is used twice, and sound and vibro repeat in the menu; GameObject.Find
        // skips inactive objects, so which one a tap hits depends on the open panel.
        Button("home", game_over.transform, 0, -3.5f);
        Button("reward", game_over.transform, 0, -0.5f);
        var current_go = Label<Text>("current", game_over.transform, 0, 3);
        var best_go = Label<Text>("best", game_over.transform, 0, 2);
        var plasma_go = Label<Text>("plasma", game_over.transform, 0, 1);

        // The pop-up lies in front (lower z) and its backdrop takes the taps that miss its buttons.
        var popup = Obj("No_Ads_PopUp", null);
        // Buttons are moved to local z -1 after creation, because Obj zeroes z, so under the
        // parent's -2 they end at world z -3, ahead of the backdrop at -2.
        popup.transform.localPosition = new Vector3(0, 0, -2);
        Button("disable_ads", popup.transform, 0, 5).transform.localPosition = new Vector3(0, 5, -1);
        Button("close_ads", popup.transform, 2.5f, 6.2f, 0.8f, 0.8f).transform.localPosition = new Vector3(2.5f, 6.2f, -1);
        // The backdrop covers the full 9 by 16 world.
        Button("popup_back", popup.transform, 0, 0, 9, 16);
        popup.SetActive(false);

        // At x -13 the shop lies outside the view, so taps on its buttons are refused until it
        // moves in; the report counts it open once it is right of -4.5.
        var shop = Obj("Shop", null, -13, 0);
        Button("noads", shop.transform, 0, 1.5f);
        Button("restore_ads", shop.transform, 0, 0);
        Button("_*back", shop.transform, -3.6f, 7.2f, 0.9f, 0.9f);
        var shop_text = Label<Text>("shop_plasma", shop.transform, 0, 6);

        // Main menu: Menu.all slides away when the shop opens.
        var menu_ui = Obj("Menu_UI", null);
        var buttons_root = Obj("Buttons", menu_ui.transform);
        // Order matters: entries 4 and 5 are the sound and vibration buttons whose renderers Menu
        // receives.
        var buttons = new[]
        {
            Sprite("title", buttons_root.transform, 0, 5).gameObject,
            Button("play", buttons_root.transform, 0, -1),
            Button("leader", buttons_root.transform, 0, 3.2f),
            Button("shop", buttons_root.transform, 0, -2.6f),
            Button("sound", buttons_root.transform, -2.6f, -2.6f, 0.9f, 0.9f),
            Button("vibro", buttons_root.transform, 2.6f, -2.6f, 0.9f, 0.9f)
        };
        var menu_plasm = Label<Text>("menu_plasma", buttons_root.transform, 0, 7);
        var header = Sprite("header", menu_ui.transform, 0, 6).gameObject;
        var float_a = Sprite("float_a", menu_ui.transform, -0.95f, 2).gameObject;
        var float_b = Sprite("float_b", menu_ui.transform, 0.95f, 2).gameObject;
        var level_header = Sprite("level_header", menu_ui.transform, 0, 6.8f);
        level_header.color = new Color(1, 1, 1, 0);
        scaler.levels_header = level_header.transform;

        // Level choice: a panel in canvas units (a hundredth of a world unit), out of sight at y 1900.
        var levels_root = Obj("Levels_Root", null);
        levels_root.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        var levels = Obj("Levels", levels_root.transform, 0, 1900);
        for (int n = 1; n <= 8; n++)
            Button("level_" + n, levels.transform, n % 2 == 1 ? -150 : 150, 250 - (n - 1) / 2 * 160, 250, 120);

        var fade = Sprite(Obj("Fade", null), 10, 20);
        // The fade starts as opaque black over the whole view.
        fade.color = new Color(0, 0, 0, 1);
        var wind = Particles("wind", null);
        Audio(wind.gameObject);
        Anim(wind.gameObject, "wind");

        // Prefabs
        var mover = Mover(prefabs.transform);
        var slow_mo = Obj("Slow_Mo", prefabs.transform, 0, 1);
        // The slow-motion zone is a 9 by 2 box, the full width of the world.
        Box(slow_mo, 9, 2);
        var slow = slow_mo.AddComponent<slow_mo_trigger>();
        slow.anim = Anim(slow_mo, "bonus_slow2", "bonus_slow3");
        slow.psys = Particles("particles", slow_mo.transform);
        var wave = Obj("Wave", prefabs.transform, 0, 1);
        var wave_child = Obj("wave", wave.transform);
        // The wave's trigger is on a child, its 9 by 13 box raised 1.5 units.
        Box(wave_child, 9, 13, 1.5f);
        wave_child.AddComponent<wave_trigger>()._audio = Audio(wave_child);
        var bonus = Obj("Bonus", prefabs.transform, 0, 1);
        Sprite(bonus);
        var item = bonus.AddComponent<Bonus_Item>();
        // Bonus_Item.Use copies one of these two templates at random.
        item.slow_mo_prefab = slow_mo;
        item.wave_prefab = wave;
        var plasm = Obj("Plasm", prefabs.transform);
        // Plasm bubbles use layer 13 and a 0.6 by 0.6 box.
        plasm.layer = 13;
        Sprite(plasm, 0.6f, 0.6f);
        Box(plasm, 0.6f, 0.6f);
        var bubble = plasm.AddComponent<Bonus_Plasm>();
        bubble.audio = Audio(plasm);
        bubble.psys = Particles("particles", plasm.transform);
        bubble.anim = Anim(plasm, "bonus_plasm_boom", "bonus_plasm_leave");
        var sprint = Obj("Sprint", prefabs.transform);
        // The sprint lane's box and its three arrow sprites start disabled; the arrows are stacked
        // 0.3 apart.
        Box(sprint, 1.8f, 0.6f).enabled = false;
        var booster = sprint.AddComponent<speed_booster_trigger>();
        booster.p_sys = new ParticleSystem[4];
        for (int i = 0; i < 4; i++) booster.p_sys[i] = Particles("particles_" + i, sprint.transform);
        booster.sprites = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++) { booster.sprites[i] = Sprite("arrow_" + i, sprint.transform, 0, i * 0.3f); booster.sprites[i].enabled = false; }
        var teleport = Obj("Teleport", prefabs.transform);
        var zone = teleport.AddComponent<teleport_zone>();
        zone.p_sys_1 = Particles("particles_1", teleport.transform);
        zone.p_sys_2 = Particles("particles_2", teleport.transform);
        zone.anim = Anim(teleport, "bonus_teleport", "bonus_teleport2");
        zone.mask = Sprite("mask", teleport.transform).gameObject;

        // Scripts on the managers, with their references
        var tutor = Obj("Tutor", managers.transform).AddComponent<Tutor>();
        tutor.hint = hint;
        var pause = Obj("Pause", managers.transform).AddComponent<Pause>();
        pause.panel = pause_panel;
        var level = Obj("Level_Manager", managers.transform).AddComponent<Level_Manager>();
        // The same template fills all eight slots, one per level button.
        level.backgrounds = new[] { background, background, background, background, background, background, background, background };
        level.elements = elements;
        var bonuses = Obj("Bonus_Manager", null).AddComponent<Bonus_Manager>();
        bonuses.bonus_prefab = bonus;
        bonuses.plasm_prefab = plasm;
        bonuses.sprint_prefab = sprint;
        bonuses.teleport_prefab = teleport;

        var gm = Obj("Game_Manager", null).AddComponent<Game_Manager>();
        // The report reads score, best, last and plasma through these text fields.
        gm.score_text = score;
        gm.shop_text = shop_text;
        gm.plasma_text = plasma_hud;
        gm.plasma_text_game_over = plasma_go;
        gm.best_text_game_over = best_go;
        gm.current_text_game_over = current_go;
        gm.after_main_menu_plasm = menu_plasm;
        gm.pause_plasm = pause_text;
        gm.mover_container = Obj("Movers", null).transform;
        gm.animGivePlasm = give_plasm;
        gm.srendPlasmGlow = glow;
        gm.col_pause = pause_button.GetComponent<Collider2D>();
        gm.collGameEnd = game_end.GetComponent<Collider2D>();
        gm.mover_prefab = mover;
        gm.matchers = matchers;
        gm.swapers = swapers;
        // Each swaper's box collider is passed on as a Collider2D, in the same order as swapers.
        gm.collSwapers = Array.ConvertAll(swapers, s => (Collider2D)s.GetComponent<BoxCollider2D>());

        var menu = Obj("Menu", null).AddComponent<Menu>();
        // hidden is the in-game HUD, and index 4, the pause button, is what the report checks;
        // menu[0], the buttons root, marks the main menu.
        menu.hidden = new[] { score.gameObject, plasma_hud.gameObject, tutor_root, columns_root, pause_button };
        menu.menu = new[] { buttons_root, header, float_a, float_b, level_header.gameObject };
        menu.game_over = new[] { game_over };
        menu.buttons = Array.ConvertAll(buttons, b => b.transform);
        menu.sound_rend = buttons[4].GetComponent<SpriteRenderer>();
        menu.soundPause_rend = sound_pause.GetComponent<SpriteRenderer>();
        menu.vibro_rend = buttons[5].GetComponent<SpriteRenderer>();
        menu.vibroPause_rend = vibro_pause.GetComponent<SpriteRenderer>();
        // These are four separate blank sprites whose names are the on and off states the report
        // prints for sound and vibration.
        menu.sound_enabled = Engine.Blank_Sprite(0.9f, 0.9f);
        menu.sound_enabled.name = "sound_on";
        menu.sound_disabled = Engine.Blank_Sprite(0.9f, 0.9f);
        menu.sound_disabled.name = "sound_off";
        menu.vibro_enabled = Engine.Blank_Sprite(0.9f, 0.9f);
        menu.vibro_enabled.name = "vibro_on";
        menu.vibro_disabled = Engine.Blank_Sprite(0.9f, 0.9f);
        menu.vibro_disabled.name = "vibro_off";
        menu.srFade = fade;
        menu.swap = Anim(Obj("swap", menu_ui.transform), "swap");
        menu.Levels = levels.transform;
        menu.shop = shop.transform;
        menu.all = new[] { menu_ui.transform };
        menu.music_audio_a = music_a;
        menu.music_audio_b = music_b;
        menu.wind = wind;
        menu.plasma_glow = glow;
        menu.goNoAdsPopUP = popup;
    }

    // A falling element: a sprite, or for "air" a Spine mesh with two modes; tag "element", layer 10.
    // The four have colliders of different heights, as their art would.
    static GameObject Element(int kind, Transform prefabs)
    {
        // Templates start at y 14, above the view's top edge at 8, at 0.6 scale.
        var go = Obj(kinds[kind], prefabs, 0, 14);
        go.tag = "element";
        go.layer = 10;
        go.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        var e = go.AddComponent<Elemental>();
        // Air has no sprite but a Spine skeleton with two data assets and matching idle
        // animations, one per mode.
        if (kind == 3)
        {
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SkeletonAnimation>();
            e.is_mesh = true;
            e.can_change_mode = true;
            e.modes = new[] { Engine.Asset<SkeletonDataAsset>("air_a"), Engine.Asset<SkeletonDataAsset>("air_b") };
            e.anim_names = new[] { "idle_a", "idle_b" };
        }
        else e.self_sprite = Sprite(go, 1.4f, 1.4f).sprite;
        // Box height grows 0.15 per kind: fire 1.3, water 1.45, earth 1.6, air 1.75.
        Box(go, 1.3f, 1.3f + 0.15f * kind);
        e.entity = (element)kind;
        e.trail = go.AddComponent<TrailRenderer>();
        e.particle = Particles("particles", go.transform);
        e.Glow = Sprite("glow", go.transform);
        e.elem_color = colors[kind];
        e.is_visible = true;
        e.falling_scale = 0.45f;
        e.move_speed = 1;
        // Only fire turns partly and only earth turns fully.
        e.semi_rotate = kind == 0;
        e.full_rotate = kind == 2;
        return go;
    }

    static Matcher Catcher(int kind, Transform parent, GameObject element)
    {
        // Each catcher sits in its column at y -5.89.
        var go = Obj("catcher_" + kinds[kind], parent, columns[kind], -5.89f);
        go.transform.localScale = new Vector3(0.57f, 0.57f, 0);
        var m = go.AddComponent<Matcher>();
        m.srThis = Sprite(go, 1.6f, 1.6f);
        Box(go, 1.6f, 1.6f);
        m.entity = (element)kind;
        m.matcher_color = colors[kind];
        m.psMatch = Particles("match", go.transform);
        m.psSelect = Particles("select", go.transform);
        var hole = Obj("hole", go.transform);
        m.srHole = Sprite(hole, 1.2f, 1.2f);
        m.hole_rot = Anim(hole, "hole_rotate");
        m.srGlow = Sprite("glow", go.transform);
        m.srGlow.color = new Color(1, 1, 1, 0);
        // Air's root has no SpriteRenderer, so its catcher gets a fresh blank sprite instead.
        m.Element_sprite = element.GetComponent<SpriteRenderer>() != null ? element.GetComponent<SpriteRenderer>().sprite : Engine.Blank_Sprite(1.4f, 1.4f);
        return m;
    }

    // The row: four slots 7 units below the mover, which starts at y 9, so that a row matched at once
    // still reaches the raised catchers before the mover lets go of it.
    static GameObject Mover(Transform prefabs)
    {
        var go = Obj("Mover", prefabs);
        Audio(go);
        var mover = go.AddComponent<Mover>();
        mover.pos_s = new Transform[4];
        // Slots take the column x values at local y -7.
        for (int i = 0; i < 4; i++) mover.pos_s[i] = Obj("slot_" + i, go.transform, columns[i], -7).transform;
        mover.Cont_a = Obj("Cont_a", go.transform).transform;
        mover.Cont_b = Obj("Cont_b", go.transform).transform;
        return go;
    }

    static GameObject Background(Transform prefabs)
    {
        var go = Obj("Back_Platform_1", prefabs);
        var b = go.AddComponent<Back_Platform>();
        // init_pos puts the background 5 units behind the z 0 plane.
        b.init_pos = new Vector3(0, 0, 5);
        b.border_a = Obj("border_a", go.transform, -20, 0).transform;
        b.border_down = Obj("border_down", go.transform, 0, -10).transform;
        // camera_border sits at x -4.5, the left edge of the 9-wide view.
        b.camera_border = Obj("camera_border", go.transform, -4.5f, 0).transform;
        b.group_a = Obj("group_a", go.transform).transform;
        b.group_b = Obj("group_b", go.transform).transform;
        b.group_1_sprites = new[] { Sprite("hills_a", b.group_a, 0, -6), Sprite("trees_a", b.group_a, 3, -5) };
        b.group_2_sprites = new[] { Sprite("hills_b", b.group_b, 0, -6), Sprite("trees_b", b.group_b, 3, -5) };
        b.mayak = Anim(Sprite("mayak", go.transform, 6, -4).gameObject, "mayak");
        b.stars = Obj("stars", go.transform).transform;
        b.star_spawn = Obj("star_spawn", go.transform, 2, 9).transform;
        b.bird_spawn = Obj("bird_spawn", go.transform, 8, 4).transform;
        // Two falling stars wait at y 20, above the view; fall_star_1 and fall_star_2 are not set
        // here.
        Sprite("fall_star_a", b.stars, 0, 20);
        Sprite("fall_star_b", b.stars, 0, 20);
        b.waves = new[] { Sprite("wave_1", go.transform, 0, -7.5f).transform, Sprite("wave_2", go.transform, 5, -7.5f).transform };
        b.wind_mills = new Transform[6];
        // Six windmills stand 3 units apart from x -4: -4, -1, 2, 5, 8 and 11; the report prints
        // the first one's z rotation.
        for (int i = 0; i < 6; i++) b.wind_mills[i] = Sprite("windmill_" + i, go.transform, -4 + 3 * i, -4).transform;
        b._sun = Sprite("sun", go.transform, 2, 5).gameObject.AddComponent<sun>();
        b.c1 = Sprite("copter_1", go.transform, -3, 3).gameObject.AddComponent<copter>();
        b.c2 = Sprite("copter_2", go.transform, 4, 4).gameObject.AddComponent<copter>();
        b.c3 = Sprite("copter_3", go.transform, 9, 2).gameObject.AddComponent<copter>();
        return go;
    }
}
