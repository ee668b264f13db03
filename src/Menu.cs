/*
 * Runs the game's front-end screens: the main menu, the level list, the shop panel, the game-over
 * screen and the set of objects shown during play. It switches which GameObject arrays are active
 * and animates them with iTween, plus one DOTween fade. Each frame, Update hit-tests the pointer
 * against layer 8 colliders. It greys the held button, plays a click on press, and on release
 * dispatches by the collider's name to screen transitions, settings toggles and monetization
 * calls. The shared _active flag gates all of that input: starting, continuing or replaying a game
 * clears it, and Show_Game_Over sets it again.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach the menu, for example to start _START_2 or
    /// Show_Game_Over.
    /// </summary>
    public static Menu instance;
    /// <summary>
    /// Objects shown during play. Show_MENU and Show_Game_Over deactivate them, while _START_2,
    /// Continue and Replay activate them; Intro also drives entries 1, 2 and 3 directly, so at
    /// least four entries are needed.
    /// </summary>
    public GameObject[] hidden;
    /// <summary>
    /// Main-menu objects. Entry 1 holds the header sprite, 2 and 3 are the floating pair, and 4 is
    /// the level-list header; the show and hide loops skip null entries.
    /// </summary>
    public GameObject[] menu;
    /// <summary>
    /// The loops over this array have no null check, so every entry must be assigned.
    /// </summary>
    public GameObject[] game_over;
    /// <summary>
    /// Entries 0 to 5 are all used: Start caches the home positions of 1 to 5, and Fade reads a
    /// SpriteRenderer from each of the six.
    /// </summary>
    public Transform[] buttons;
    /// <summary>
    /// Intro parks these at local y -12 and slides them up to -5.891; Show_MENU puts them back at
    /// -5.89.
    /// </summary>
    public Transform el_a_m, el_b_m;
    /// <summary>
    /// Nothing in this class assigns these, yet Intro positions and tweens them, so they must be
    /// set before _START_2 reaches Intro.
    /// </summary>
    [HideInInspector] public Transform el_0, el_3;
    [Header("_SOUND_")]
    public SpriteRenderer sound_rend, soundPause_rend;
    public Sprite sound_disabled, sound_enabled;
    [Header("_VIBRO_")]
    public SpriteRenderer vibro_rend, vibroPause_rend;
    public Sprite vibro_disabled, vibro_enabled;
    /// <summary>
    /// Current alpha of the menu fade. Remover tweens it from its present value to 0 through Fade,
    /// and Show_MENU resets it to 1.
    /// </summary>
    float _alpha;
    SpriteRenderer Header,Level_Header;
    public SpriteRenderer srFade;
    public Animation swap;
    /// <summary>
    /// The button currently tinted grey while the pointer is held; it is reset to white when the
    /// pointer moves off it or is released.
    /// </summary>
    SpriteRenderer current_col_hover = null;
    /// <summary>
    /// Counts Show_MENU calls. Only the first call, from Start, skips tweening the buttons home,
    /// since they have not moved yet.
    /// </summary>
    int game_start_index;
    /// <summary>
    /// 1 &lt;&lt; 8 is 256, a mask that selects only physics layer 8, so only colliders on that
    /// layer count as buttons.
    /// </summary>
    LayerMask lm_inter;
    [HideInInspector] public bool _active;
    public Transform Levels, shop, panel;
    public Transform[] all;
    /// <summary>
    /// Home local positions of buttons 1 to 5, captured in Start before any tween moves them.
    /// </summary>
    Vector3 button_1_pos, button_2_pos, button_3_pos, button_4_pos, button_5_pos;
    Vector3 touch_pos_a, touch_pos_b;
    public static bool musics;
    public AudioSource music_audio_a;
    public AudioSource music_audio_b;
    [Header("_Effects_")]
    public ParticleSystem wind;
    public SpriteRenderer plasma_glow;
    [Header("_POPUPS_")]
    public GameObject goNoAdsPopUP;

    // LOAD_MANAGER
    void Awake()
    {
        instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // With multitouch off, Input.mousePosition and the mouse-button calls in Update follow a
        // single touch.
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
        game_start_index = 0;
        lm_inter = (1 << 8);
    }

    // I_N_I_T 
    void Start()
    {
        _active = true;
        musics = true;
        _alpha = 1.0f;
        // Fade reads and writes these two renderers, so they are cached here once.
        Header = menu[1].GetComponent<SpriteRenderer>();
        Level_Header = menu[4].GetComponent<SpriteRenderer>();
        button_1_pos = buttons[1].localPosition;
        button_2_pos = buttons[2].localPosition;
        button_3_pos = buttons[3].localPosition;
        button_4_pos = buttons[4].localPosition;
        button_5_pos = buttons[5].localPosition;
        // The shop stays inactive until Open_Shop enables it.
        shop.gameObject.SetActive(false);
        Level_Manager.instance.Create_BackGround();
        Game_Manager.instance.Set_BackGround();
        Game_Manager.instance.background.Reset();
        Game_Manager.instance.background.Move(false);
        // On this first call game_start_index is 0, so the buttons are not tweened; the counter
        // then becomes 1.
        Show_MENU(0.5f);
        // Fades the full-screen cover sprite from its current alpha to clear over one second, then
        // disables its renderer so it stops drawing.
        srFade.DOFade(0f, 1f).OnComplete(()=> {
            srFade.enabled = false;
        });
    }

    // U_P_D_A_T_E

    void Update()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // OverlapPoint works in 2D, so only x and y of the world point matter.
        pos = new Vector3(pos.x, pos.y, 0);

        // Input is handled in three separate passes for hold, press and release, and all three are
        // ignored while _active is false.
        if(_active)
        {
            if(Input.GetMouseButton(0))
            {
                // While held, the button under the finger is darkened; moving off it, or onto
                // another button, restores it.
                Collider2D col_0 = Physics2D.OverlapPoint(new Vector2(pos.x, pos.y), lm_inter);
                if(col_0 != null)
                {
                    SpriteRenderer rend = col_0.GetComponent<SpriteRenderer>();
                    if(current_col_hover != null && current_col_hover != rend) current_col_hover.color = Color.white;
                    current_col_hover = rend;
                    rend.color = new Color(0.7f, 0.7f, 0.7f, 1);
                }
                else if(current_col_hover != null)
                        current_col_hover.color = Color.white;
            }
        }

        if(_active)
        {
            if(Input.GetMouseButtonDown(0))
            {
                 Collider2D col_0 = Physics2D.OverlapPoint(new Vector2(pos.x, pos.y), lm_inter);
                 if(col_0 != null)
                    Audio_Manager.instance._Play_UI(0.5f);
            }    
        }
        
        // The action fires for whichever layer 8 collider is under the pointer at release, not
        // necessarily the one that was pressed.
        if(_active)
        {
            if(Input.GetMouseButtonUp(0))
            {
                // Each case matches a GameObject name exactly, so renaming a button in the scene
                // silently stops its action.
                Collider2D col_0 = Physics2D.OverlapPoint(new Vector2(pos.x, pos.y), lm_inter);
                if(col_0 != null)
                {
                    //_OPERATOR
                    switch(col_0.name)
                    {
                        // PLAY
                        case "play": StartCoroutine(Menu_To_Levels()); break;

                        // HOME 
                        case "home": Show_MENU(0.8f); break;

                        // REPLAY 
                        case "replay": Replay(); break;

                        // CONTINUE 
                        case "continue": Continue(); break;

                        // LEVELS 
                        case "level_1": case "level_2": case "level_3": case "level_4": case "level_5": case "level_6": case "level_7": case "level_8": Level_Manager.instance.Choose_Level(col_0.name); break;

                        // LEADERBOARD
                        case "leader": Monetization_System.instance.Show_LeaderBoard(); break;

                        // SOUND 
                        case "sound": Sound(true); break;

                        // VIBRO 
                        case "vibro": Vibro(true); break;

                        // SHOP 
                        case "shop": Open_Shop(); break;

                        // PURCHASE 
                        case "noads": Monetization_System.instance.Purchase(); break;

                        // REWARD 
                        case "reward": Monetization_System.instance.Show_RewardVideo(); break;

                        // DISABLE ADS
                        case "disable_ads": Monetization_System.instance.Purchase(); break;

                        // RESTORE PURCHASES
                        case "restore_ads": Monetization_System.instance.Restore(); break;

                        //CLOSE AD
                        case "close_ads": goNoAdsPopUP.SetActive(false); break;

                        // *BACK 
                        case "_*back": StartCoroutine(Hide_Shop()); break;
                    }

                    // HOVER CHECK
                    if(current_col_hover != null) current_col_hover.color = Color.white;
                }
            }
        }
    }
    

    // H_E_L_P_E_R

    // ME-WE
    public IEnumerator Menu_To_Levels()
    {
        // Remover fades the menu and slides its buttons away. After one second the level list
        // slides in to local y 210 over 0.8 s, and every menu object is switched off except
        // menu[4], the level header.
        StartCoroutine(Remover());
        yield return new WaitForSeconds(1f);
        iTween.MoveTo(Levels.gameObject, iTween.Hash("y", 210f, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutCubic));
        for(int a = 0; a < menu.Length; a++)
        {
            if(menu[a] != null) menu[a].SetActive(false);
        }
        menu[4].SetActive(true);
    }

    // WE-ME
    public IEnumerator Levels_To_Menu(float time_back, float time_menu_show)
    {
        // Slides the level list off to local y 1900. Show_MENU runs 0.1 s before the slide ends;
        // for example, with time_back 0.8 it runs after 0.7 s.
        iTween.MoveTo(Levels.gameObject, iTween.Hash("y", 1900f, "islocal", true, "time", time_back, "easetype", iTween.EaseType.easeOutCubic));
        yield return new WaitForSeconds(time_back - 0.1f);
        // Restores full opacity to the floating pair, which Fade had made transparent.
        menu[2].GetComponent<SpriteRenderer>().color = Color.white;
        menu[3].GetComponent<SpriteRenderer>().color = Color.white;
        Show_MENU(time_menu_show);
    }


    
    // SOUND 
    public void Sound(bool change)
    {
        //CHANGE
        if(change) Audio_Manager.instance.Switch();

        // With change false the current state is only mirrored onto the icons, as Show_MENU does.
        // Muting covers both music sources and the wind's AudioSource, so wind must carry one.
        if(Audio_Manager.instance.isMuted())
        {
            sound_rend.sprite = sound_disabled;
            soundPause_rend.sprite = sound_disabled;
            music_audio_a.mute = true;
            music_audio_b.mute = true;
            wind.GetComponent<AudioSource>().mute = true;
        }
        else 
        {
            sound_rend.sprite = sound_enabled;
            soundPause_rend.sprite = sound_enabled;
             music_audio_a.mute = false;
             music_audio_b.mute = false;
            wind.GetComponent<AudioSource>().mute = false;
        }
    }

    // VIBRO 
    public void Vibro(bool change)
    {
        // Same pattern as Sound: it toggles only when change is true, then sets both icons from
        // the current state.
        if(change) Vibro_Controller.instance.Switch();
        if(Vibro_Controller.instance.Is_Vibrate())
        {
            vibro_rend.sprite = vibro_enabled;
            vibroPause_rend.sprite = vibro_enabled;
        }
        else
        {
            vibro_rend.sprite = vibro_disabled;
            vibroPause_rend.sprite = vibro_disabled;
        }
    }

    // OPEN SHOP 
    void Open_Shop()
    {
        // The shop is activated first so iTween can animate it.
        shop.gameObject.SetActive(true);

        for(int a = 0; a < all.Length; a++)
        {
            if(all[a] != null)
            {
                // Only entries active at this moment shift 13 local units right, while the shop
                // moves to local x 0. Hide_Shop returns entries to an absolute x of 0, so they are
                // expected to sit at x 0 when the shop opens.
                if(all[a].gameObject.activeSelf)
                {
                    iTween.MoveBy(all[a].gameObject, iTween.Hash("x", 13, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
                }
            }
        }

        iTween.MoveTo(shop.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
    }

    // HIDE SHOP 
    IEnumerator Hide_Shop()
    {
        // The shop moves 13 units left of wherever it is, and every non-null entry of all, active
        // or not, returns to local x 0.
        iTween.MoveBy(shop.gameObject, iTween.Hash("x", -13, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        for(int a = 0; a < all.Length; a++)
        {
            if(all[a] != null)
            {
                iTween.MoveTo(all[a].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
            }
        }
        // Waits for the 0.5 s tweens to finish before deactivating the shop.
        yield return new WaitForSeconds(0.5f);
        shop.gameObject.SetActive(false);
    }

    // FLOATING 
    IEnumerator Floating()
    {
        // Swaps menu[2] and menu[3] between local y 2.2 and 1.8 every 2 s, a 4 s cycle. While
        // _active is false the tweens are skipped, but the loop keeps running.
        if(_active) {iTween.MoveTo(menu[2], iTween.Hash("y", 2.2f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine)); iTween.MoveTo(menu[3], iTween.Hash("y", 1.8f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));}
        yield return new WaitForSeconds(2f);
        if(_active) {iTween.MoveTo(menu[3], iTween.Hash("y", 2.2f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine)); iTween.MoveTo(menu[2], iTween.Hash("y", 1.8f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));}
        yield return new WaitForSeconds(2f);
        // Restarts by string name, because StopCoroutine("Floating") in Show_MENU can only stop a
        // coroutine that was started by name.
        StartCoroutine("Floating");
    }

    // REMOVER
    IEnumerator Remover()
    {
        yield return new WaitForSeconds(0f);
        Vector3 button_1_new_pos = new Vector3(-7, -9f, 0);

        // iTween sends the message "Fade" to this object each frame with values easing from _alpha
        // down to 0 over 1.5 s.
        iTween.ValueTo(gameObject, iTween.Hash("from", _alpha, "to", 0, "onupdate", "Fade", "time", 1.5f, "easetype", iTween.EaseType.easeOutExpo));
        // Button 1 moves to the fixed point (-7, -9), 2 rises 15, 4 slides 10 left and 5 slides 10
        // right. Buttons 0 and 3 stay in place and only fade.
        iTween.MoveTo(buttons[1].gameObject, iTween.Hash("position", button_1_new_pos, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveBy(buttons[2].gameObject, iTween.Hash("y", 15f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveBy(buttons[4].gameObject, iTween.Hash("x", -10f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.MoveBy(buttons[5].gameObject, iTween.Hash("x", 10f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
    }

    // INTRO 
    IEnumerator Intro()
    {
        // Places the pieces at their start positions before the timed sequence.
        el_0.localPosition = new Vector3(-0.92f, -5.89f, 0);
        el_3.localPosition = new Vector3(0.92f, -5.89f, 0);

        hidden[2].SetActive(true);
        hidden[3].SetActive(true);
        hidden[1].SetActive(true);
        hidden[1].transform.position = new Vector3(9f, 0, 0);
        hidden[3].transform.localPosition = new Vector3(0, -18f, 0);
        iTween.MoveTo(hidden[1], iTween.Hash("x", 0, "time", 0.7f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveTo(hidden[3], iTween.Hash("y", 1.9f, "time", 0.7f, "easetype", iTween.EaseType.easeOutCubic));

        el_a_m.localPosition = new Vector3(-0.92f, -12, 0);
        el_b_m.localPosition = new Vector3(0.92f, -12, 0);

        yield return new WaitForSeconds(0.5f);
        // Timeline: menu[2] and menu[3] drop to y -5.5 and are hidden, then el_0 and el_3 dip and
        // rebound. The pair is parked at y -15, el_0 and el_3 spread to ±2.836, and el_a_m then
        // el_b_m rise. That is about 2.45 s of waits plus a 0.4 s tween, roughly 2.85 s, which
        // fits inside the 3 s wait in _START_2.
        iTween.MoveTo(menu[2], iTween.Hash("y", -5.5f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(menu[3], iTween.Hash("y", -5.5f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.1f);
        Audio_Manager.instance._Play(5, 1, 0.5f);

        yield return new WaitForSeconds(0.2f);
        menu[2].GetComponent<SpriteRenderer>().enabled = false;
        menu[3].GetComponent<SpriteRenderer>().enabled = false;
        iTween.MoveBy(el_0.gameObject, iTween.Hash("y", -0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveBy(el_3.gameObject, iTween.Hash("y", -0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(0.2f);
        iTween.MoveBy(el_0.gameObject, iTween.Hash("y", 0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveBy(el_3.gameObject, iTween.Hash("y", 0.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(0.3f);
        menu[2].transform.localPosition = new Vector3(0, -15f, 0);
        menu[3].transform.localPosition = new Vector3(0, -15f, 0);
        menu[2].GetComponent<SpriteRenderer>().enabled = true;
        menu[3].GetComponent<SpriteRenderer>().enabled = true;

        yield return new WaitForSeconds(0.4f);
        iTween.MoveTo(el_0.gameObject, iTween.Hash("x", -2.836f, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveTo(el_3.gameObject, iTween.Hash("x", 2.836f, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.easeOutCubic));
        Audio_Manager.instance._Play(5, 1, 2f);
        yield return new WaitForSeconds(0.6f);
        Audio_Manager.instance._Play(1, 1, 1f);

        iTween.MoveTo(el_a_m.gameObject, iTween.Hash("y", -5.891f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic));
        yield return new WaitForSeconds(0.15f);
        Audio_Manager.instance._Play(1, 1, 1);
        iTween.MoveTo(el_b_m.gameObject, iTween.Hash("y", -5.891f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic));
    }

    // START 
    public IEnumerator _START_2()
    {
        // Cleared first so taps during the roughly 5.5 s lead-in do nothing.
        _active = false;
        Game_Manager.instance.background.Move(true);
        iTween.MoveTo(Levels.gameObject, iTween.Hash("y", 1900f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic));
        menu[4].SetActive(false);
        menu[2].SetActive(true);
        menu[3].SetActive(true);
        // Stops the Floating tweens on the pair before pinning them at local (±0.92, 2.0);
        // otherwise a running tween would pull them away.
        iTween.Stop(menu[2]);
        iTween.Stop(menu[3]);
        menu[2].transform.localPosition = new Vector3(-0.92f, 2.0f, 0);
        menu[3].transform.localPosition = new Vector3(0.92f, 2.0f, 0);
        swap.Play();
        Audio_Manager.instance._Play(0, 1, 1);
        music_audio_a.pitch = 1; 
        music_audio_a.volume = 0.5f;
        music_audio_b.pitch = 1; 
        music_audio_b.volume = 0.5f;
        // The int overload of Random.Range excludes its upper bound, so rnd is 0, 1 or 2.
        int rnd = Random.Range(0, 3);
        Music_Switcher.instance._Set_Music(rnd);

        // Wind and Intro start after 2.5 s. The 3 s wait lets Intro finish before the menu is
        // hidden, the play objects are shown and Game_Manager._Start runs.
        yield return new WaitForSeconds(2.5f);
        wind.GetComponent<Animation>().Play();
        StartCoroutine(Intro());
        yield return new WaitForSeconds(3f);

        for(int a = 0; a < menu.Length; a++){if(menu[a] != null) menu[a].SetActive(false);}
        for(int a = 0; a < hidden.Length; a++){if(hidden[a] != null) hidden[a].SetActive(true);}

        Game_Manager.instance._Start();
    }

    // CONTINUE 
    public void Continue()
    {
        // Continue and Replay differ only in the Game_Manager call. Both restore music pitch and
        // volume (Show_Game_Over lowers the volume to 0.15), clear _active, resume the background
        // and stop the rain that Show_Game_Over started.
        for(int a = 0; a < menu.Length; a++){if(menu[a] != null) menu[a].SetActive(false);}
        for(int a = 0; a < game_over.Length; a++){game_over[a].SetActive(false);}
        for(int a = 0; a < hidden.Length; a++){if(hidden[a] != null) hidden[a].SetActive(true);}
        _active = false;
        music_audio_a.pitch = 1;
        music_audio_a.volume = 0.5f;
        music_audio_b.pitch = 1;
        music_audio_b.volume = 0.5f;
        // _active is already false here, so menu input is off while the game resumes.
        Game_Manager.instance._Continue();

        Game_Manager.instance.background.Move(true);
        Effect_Manager.instance.DoRainStop();
    }
    
    // REPLAY 
    public void Replay()
    {
        for(int a = 0; a < menu.Length; a++){if(menu[a] != null) menu[a].SetActive(false);}
        for(int a = 0; a < game_over.Length; a++){game_over[a].SetActive(false);}
        for(int a = 0; a < hidden.Length; a++){if(hidden[a] != null) hidden[a].SetActive(true);}
        music_audio_a.pitch = 1;
        music_audio_a.volume = 0.5f;
        music_audio_b.pitch = 1;
        music_audio_b.volume = 0.5f;
        _active = false;
        Game_Manager.instance.Replay();

        Game_Manager.instance.background.Move(true);
        Effect_Manager.instance.DoRainStop();
    }

    // SHOW_MENU 
    public void Show_MENU(float time)
    {
        // Menu objects on, play objects off, game-over objects off. Game_Manager and the
        // background are then returned to the home state.
        for(int a = 0; a < menu.Length; a++){if(menu[a] != null) menu[a].SetActive(true);}
        for(int a = 0; a < hidden.Length; a++){if(hidden[a] != null) hidden[a].SetActive(false);}
        for(int a = 0; a < game_over.Length; a++){ game_over[a].SetActive(false);}
        Music_Switcher.instance._Stop_Music();
        Game_Manager.instance.background.Move(false);
        Game_Manager.instance.background.Reset();
        Game_Manager.instance._Home();

        // Passing false only syncs the icons to the saved state, with no toggle.
        Sound(false);
        Vibro(false);

        el_a_m.localPosition = new Vector3(-0.92f, -5.89f, 0);
        el_b_m.localPosition = new Vector3(0.92f, -5.89f, 0);

        // Stopping first ensures only one Floating loop runs, however many times the menu is
        // shown.
        StopCoroutine("Floating");
        StartCoroutine("Floating");
        // From the second call onward, the buttons tween back to their cached positions. For
        // example, Start gives index 0 and no tween; a later "home" press gives index 1 and a
        // tween of 0.8 s.
        if(game_start_index > 0)
        {
        iTween.MoveTo(buttons[3].gameObject, iTween.Hash("position", button_3_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        iTween.MoveTo(buttons[4].gameObject, iTween.Hash("position", button_4_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        iTween.MoveTo(buttons[5].gameObject, iTween.Hash("position", button_5_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        iTween.MoveTo(buttons[1].gameObject, iTween.Hash("position", button_1_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        iTween.MoveTo(buttons[2].gameObject, iTween.Hash("position", button_2_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        }
        game_start_index ++;

        // Undoes what Fade and Remover changed: the header is opaque again, and the level header
        // is fully transparent so Fade can fade it in next time.
        _alpha = 1.0f;
        Header.color = Color.white;
        Level_Header.color = new Color(1, 1, 1, 0);
        // Every entry of buttons needs a SpriteRenderer, or this throws.
        for(int a = 0; a < buttons.Length; a++) buttons[a].GetComponent<SpriteRenderer>().color = Color.white;

        // Resets the wind particles and volume for the menu scene.
        wind.emissionRate = 10f;
        wind.GetComponent<AudioSource>().volume = 1;
        wind.startColor = Color.white;
        wind.enableEmission = true;
        if(Effect_Manager.instance.isRainPlaying()) Effect_Manager.instance.DoRainStop();

        menu[2].transform.localPosition = new Vector3(-0.95f, 2, 0);
        menu[3].transform.localPosition = new Vector3(0.95f, 2, 0);
    }
   
    // SHOW_GAME_OVER 
    public IEnumerator Show_Game_Over(float time)
    {
        // Lowers the music under the game-over sound. Continue, Replay and _START_2 raise it back
        // to 0.5.
        music_audio_a.volume = 0.15f;
        music_audio_b.volume = 0.15f;
        Audio_Manager.instance._Play(3, 1, 1);
        iTween.ShakePosition(gameObject, new Vector3(0.2f, 0.2f, 0), 0.5f);
        // The play objects stay visible for time seconds while the shake and sound run.
        yield return new WaitForSeconds(time);

        // EFFECTS
        Effect_Manager.instance.DoRainGameOver();

        for(int a = 0; a < hidden.Length; a++){if(hidden[a] != null) hidden[a].SetActive(false);}
        yield return new WaitForSeconds(0.5f);
        for(int a = 0; a < game_over.Length; a++){ game_over[a].SetActive(true);}
        Game_Manager.instance.Update_Text();
        // Re-enables button input only once the game-over buttons exist.
        _active = true;
        Game_Manager.instance.background.Move(false);

        TapDaq_Controller.instance.Show_Screen();
        Monetization_System.instance.Force_Inter();

        // REVIEW
        yield return new WaitForSeconds(1f);
        // Asks for a rating only when the play count equals exactly 7, one second after the
        // game-over screen appears.
        if(Game_Manager.instance.Get_PlayCount() == 7) Monetization_System.instance.Rate();
    }

    void plasma_glow_fade(float var)
    {
        // Folds inputs above 1 back down, so a 0 to 2 sweep gives a rise and fall in alpha. For
        // example, 1.5 gives 0.5 and 0.7 stays 0.7.
        if(var > 1f) var = 2f - var;
        plasma_glow.color = new Color(1, 0, 0, var);
    }

    void Fade(float var)
    {
        // Stored so a later Remover starts its tween from the current alpha instead of jumping.
        _alpha = var;
        SpriteRenderer button_0 = buttons[0].GetComponent<SpriteRenderer>();
        SpriteRenderer button_1 = buttons[1].GetComponent<SpriteRenderer>();
        SpriteRenderer button_2 = buttons[2].GetComponent<SpriteRenderer>();
        SpriteRenderer button_3 = buttons[3].GetComponent<SpriteRenderer>();
        SpriteRenderer button_4 = buttons[4].GetComponent<SpriteRenderer>();
        SpriteRenderer button_5 = buttons[5].GetComponent<SpriteRenderer>();
        // Each sprite is updated only while its alpha is not already 0, and the level header only
        // while below 1. Once a sprite reaches exactly 0 it stops following the tween. For
        // example, var 0.25 gives the buttons alpha 0.25 and the level header 0.75.
        if(Header.color.a != 0f)
        {
            Header.color = new Color(1f, 1f, 1f, _alpha);
            menu[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, _alpha);
            menu[3].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, _alpha);
        }
        if(Level_Header.color.a < 1f) Level_Header.color = new Color(1f, 1f, 1f, 1 - _alpha);
        if(button_0.color.a != 0f) button_0.color = new Color(1f, 1f, 1f, _alpha);
        if(button_1.color.a != 0f) button_1.color = new Color(1f, 1f, 1f, _alpha);
        if(button_2.color.a != 0f) button_2.color = new Color(1f, 1f, 1f, _alpha);
        if(button_3.color.a != 0f) button_3.color = new Color(1f, 1f, 1f, _alpha);
        if(button_4.color.a != 0f) button_4.color = new Color(1f, 1f, 1f, _alpha);
        if(button_5.color.a != 0f) button_5.color = new Color(1f, 1f, 1f, _alpha);
    }
}
