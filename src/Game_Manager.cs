/*
 * Runs a drag-to-swap matching game: four matchers sit in four swaper columns, and each wave a
 * mover row of four pooled pieces is placed, which the player matches by dragging matchers between
 * columns. Update turns pointer presses into a select, hover and drop sequence; a drop calls
 * Change_Matchers and then Check_Matching. Check_Matching compares the column layout held in
 * _elements with the mover's pieces and, once winCount visible pieces line up, schedules
 * Generate_Wave. Shared state runs through static fields (instance, game_ready, mover, speed,
 * plasma), and PlayerPrefs holds scores, plasma and play counts between sessions. The entry points
 * _Start, _Continue, Replay, _Home and Game_Over each reset a different part of this state.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class Game_Manager : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Set in Awake, so other scripts can reach this manager as soon as Awake has run.
    /// </summary>
    public static Game_Manager instance;

    // Refs
    [Space(10)]
    [Header("_Refs_")]
    public Text score_text;
    public Text shop_text;
    public Text plasma_text;
    public Text plasma_text_game_over;
    public Text best_text_game_over;
    public Text current_text_game_over;
    public Text after_main_menu_plasm;
    public TextMesh pause_plasm;
    public Transform mover_container;
    public Animation animGivePlasm;
    public SpriteRenderer srendPlasmGlow;
    public Collider2D col_pause;
    /// <summary>
    /// Enabled only while a matcher is being dragged, from the press on an unlocked swaper until
    /// the pointer is released.
    /// </summary>
    public Collider2D collGameEnd;

    // Prefabs
    [Space(10)]
    [Header("_Prefabs_")]
    public GameObject mover_prefab;
    [HideInInspector]
    public GameObject[] prefabs;

    /// <summary>
    /// True while a drag begins on an unlocked swaper and the button is held; the hover and drop
    /// branches in Update run only then.
    /// </summary>
    bool pressed;
    /// <summary>
    /// Gates both pointer input and the speed timer in Update; the wait coroutine clears it for a
    /// while after each drop or matched row.
    /// </summary>
    public static bool game_ready;

    /// <summary>
    /// Holds the entity of the matcher in each column, indexed by column. Generate_Match fills it
    /// and Change_Matchers keeps it in step with swaps.
    /// </summary>
    private element[] _elements;

    /// <summary>
    /// The mover of the current wave; Check_Matching reads its elem_s and winCount.
    /// </summary>
    public static Mover mover;

    public static string _score_text;

    /// <summary>
    /// One instance of each prefab, reused every wave rather than instantiated again.
    /// </summary>
    private GameObject[] pool_pref;

    /// <summary>
    /// Wave layout chosen by Level_Manager from the wave count; Generate_Wave switches on it.
    /// </summary>
    int mode;
    /// <summary>
    /// Waves generated since the last _Start or Replay; _Continue keeps counting from it.
    /// </summary>
    int wave;

    public Background_Base background;
    public Matcher[] matchers;
    public swaper[] swapers;
    public Collider2D[] collSwapers;
    /// <summary>
    /// The matcher being dragged; null when no drag is in progress, which Game_Over checks.
    /// </summary>
    Transform selectedMatcher;
    Collider2D collSwaperFirst;
    Collider2D collSwaperLast;
    /// <summary>
    /// X of the dragged matcher before the drag, used to send it back or as the swap target for the
    /// other matcher.
    /// </summary>
    float selectedMatcherX;
    int first_index, last_index;

    public static int scoreMultiplier;
    /// <summary>
    /// Physics2D.OverlapPoint in Update only sees colliders on the layers in this mask.
    /// </summary>
    LayerMask lm_inter;

    // Score
    const int scoreDelta = 4;
    /// <summary>
    /// Current run's score; Game_Over and _Home move it to scoreLast and zero it.
    /// </summary>
    int score;
    int scoreBest;
    /// <summary>
    /// Counts Check_NextScore calls up to scoreDelta before points are added.
    /// </summary>
    int scoreNextCount = 0;
    /// <summary>
    /// Score of the last finished run, shown on the game over screen and restored by _Continue.
    /// </summary>
    int scoreLast;

    /// <summary>
    /// Plasma balance, written to PlayerPrefs by Add_Plasm and Update_Text.
    /// </summary>
    public static int plasma = 0;
    /// <summary>
    /// Counts score increments towards the next plasma reward; nextPlasmMax is the target.
    /// </summary>
    int nextPlasmaCounter;
    int nextPlasmMax;

    /// <summary>
    /// Amount added to speed on each tick of the speed timer.
    /// </summary>
    public static float speedDelta;
    public static float speed;

    /// <summary>
    /// Seconds of ready time between speed increases.
    /// </summary>
    float timerSpeedMax;
    float speedMax;
    float speedInit;
    /// <summary>
    /// Speed at game over, restored by _Continue.
    /// </summary>
    float lastSpeed;
    float timerSpeed;
    #endregion

    #region Start/Update
    /// <summary>
    /// Seeds default PlayerPrefs on the first run, then loads the saved best score, plasma and
    /// score multiplier.
    /// </summary>
    void Awake()
    {
        instance = this;

        // The absence of best_score is taken as a first run; every key below is written only then,
        // so later runs keep their saved values.
        if (!PlayerPrefs.HasKey("best_score"))
        {
            PlayerPrefs.SetInt ("audio", 1);
            PlayerPrefs.SetInt ("music", 1);
            PlayerPrefs.SetInt("best_score", 0);
            PlayerPrefs.SetInt("plasma", 0);
            PlayerPrefs.SetInt ("ads", 1);
            PlayerPrefs.SetInt("plasm_spawn_count", 1);
            PlayerPrefs.SetInt("score_increment_by", 1);
            PlayerPrefs.SetInt("game_notification",0);
            PlayerPrefs.SetInt("daily_high_score",0);
            PlayerPrefs.SetString("current_date", "00");
            PlayerPrefs.SetInt("already_joined", 0);

            // level achieved - for background switching
            PlayerPrefs.SetInt ("lvl_1", 1);
            PlayerPrefs.SetInt ("lvl_2", 1);
            PlayerPrefs.SetInt ("lvl_3", 0);
            PlayerPrefs.SetInt ("lvl_4", 0);
            PlayerPrefs.SetInt ("lvl_5", 0);
            PlayerPrefs.SetInt ("lvl_6", 0);
            PlayerPrefs.SetInt ("lvl_7", 0);
            PlayerPrefs.SetInt ("lvl_8", 0);
            PlayerPrefs.SetInt ("current_level", 0);

            // meteor achievement
            PlayerPrefs.SetInt ("m1", 1);
            PlayerPrefs.SetInt ("m2", 0);
            PlayerPrefs.SetInt ("m3", 0);
            PlayerPrefs.SetInt ("m4", 0);
            PlayerPrefs.SetInt ("m5", 0);
            PlayerPrefs.SetInt ("m6", 0);
            PlayerPrefs.SetInt ("m7", 0);
            PlayerPrefs.SetInt ("m8", 0);
            PlayerPrefs.SetInt ("m9", 0);
            PlayerPrefs.SetInt ("current_meteor", 0);

            // check if it's the first play
            PlayerPrefs.SetInt ("first_play", 0);

            // check if continue option was used
            PlayerPrefs.SetInt ("continue_used", 0);

            // check number of times user played for ad reduction
            PlayerPrefs.SetInt("playCount", 0);

        }

        scoreBest = PlayerPrefs.GetInt("best_score");
        plasma = PlayerPrefs.GetInt("plasma");
        scoreMultiplier = PlayerPrefs.GetInt("score_increment_by");
        scoreNextCount = 0;
        speedDelta = 0.015f;
        timerSpeed = 0;

        prefabs = new GameObject[4];
        pool_pref = new GameObject[4];

        // Reward OnFinish subscription
        Monetization_System.instance.OnRewardFinish += RewardFinishCallback;


    }
    /// <summary>
    /// Sets the starting state and lays out the matchers; speed itself is only set when a run
    /// starts.
    /// </summary>
    void Start()
    {
        pressed = false;
        game_ready = false;
        collGameEnd.enabled = false;

        // Plasm
        nextPlasmaCounter = 0;
        nextPlasmMax = 3;

        timerSpeedMax = 0.3f;

        speedMax = 4.5f;
        speedInit = 1.1f;

        lm_inter = 256;
        // Lays out the matchers and fills _elements, which Check_Matching needs before any wave
        // exists.
        Generate_Match();
        Update_Text();
    }
    /// <summary>
    /// Each frame handles the pause collider, then a press, hold and release on the swapers, then
    /// the speed timer.
    /// </summary>
    void Update()
    {
        // Mouse input
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Zeroes z so the point lies in the 2D plane used for the overlap tests.
        mousePos = new Vector3(mousePos.x, mousePos.y, 0);

        // Start move
        if (Input.GetMouseButtonDown(0))
        {
            // Checked even when game_ready is false, so pausing works during the input block.
            if (col_pause == Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y), lm_inter))
            {
                Pause.instance.enabled = true;
                Pause.instance._Pause();
            }
        }

        if (game_ready)
        {
            if (Input.GetMouseButtonDown(0))
            {
                for (int i = 0; i < 4; i++)
                {
                    if (collSwapers[i] == Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y), lm_inter))
                    {
                        // Store
                        swaper _swaper = swapers[i];
                        // Returning leaves the whole Update, so a press on a locked swaper starts
                        // no drag and also skips the speed timer for that frame.
                        if (_swaper.IsLocked())
                            return;
                        collSwaperFirst = collSwapers[i];
                        first_index = i;
                        _swaper.Set_Alpha(0.7f);
                        // Remembered so the matcher can go back home or serve as the swap
                        // destination for the other matcher.
                        selectedMatcherX = _swaper.transTargetMatcher.localPosition.x;

                        // Transform which will be moved
                        selectedMatcher = _swaper.transTargetMatcher;
                        selectedMatcher.GetComponent<Matcher>().Select();

                        collGameEnd.enabled = true;
                        pressed = true;

                        Vibro_Controller.instance.Vibrate_Soft();
                    }
                }
            }

            // Swap
            if (pressed && Input.GetMouseButton(0))
            {
                // Highlights the swaper under the pointer and dims the others; the first swaper
                // keeps its selected look.
                for (int i = 0; i < 4; i++)
                {
                    if (collSwapers[i] == Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y), lm_inter))
                    {
                        if (collSwapers[i] != collSwaperFirst)
                        {
                            swaper _swaper = swapers[i];

                            _swaper.Set_Alpha(0.7f);
                            _swaper.transTargetMatcher.
                                GetComponent<Matcher>().Hover();
                        }
                    }
                    else
                    {
                        if (collSwapers[i] != collSwaperFirst)
                        {
                            swaper _swaper = swapers[i];

                            _swaper.Set_Alpha(0.3f);
                            _swaper.transTargetMatcher.
                                GetComponent<Matcher>().Release();
                        }
                    }
                }

                // Move
                selectedMatcher.localPosition =
                    new Vector3(mousePos.x, -5.06f);
            }

            // Stop move
            if (pressed && Input.GetMouseButtonUp(0))
            {
                pressed = false;
                collGameEnd.enabled = false;

                // Starting the coroutine by name runs it up to its first yield at once, so
                // game_ready is false for 0.21 real seconds and the timer below does not advance
                // this frame. Check_Matching can stop it by that same name.
                StartCoroutine("wait", 0.21f);
                Audio_Manager.instance._Play(1, 0.3f);

                // Stays false when the pointer is released outside every swaper collider, which
                // sends the matcher home below.
                bool moved = false;
                for (int i = 0; i < 4; i++)
                {
                    // Store
                    swaper _swaper = swapers[i];

                    if (collSwapers[i] == Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y), lm_inter))
                    {
                        moved = true;
                        // A drop on another swaper swaps the two matchers unless the target is
                        // locked; a drop back on the first one only returns it home.
                        if (collSwapers[i] != collSwaperFirst)
                        {
                            collSwaperLast = collSwapers[i];
                            last_index = i;

                            if (_swaper.IsLocked())
                            {
                                selectedMatcher.GetComponent<Matcher>().Release();
                                selectedMatcher.localPosition =
                                    new Vector3(selectedMatcherX, -5.89f);
                            }
                            else
                            {
                                Change_Matchers(
                                    ref swapers[first_index].transTargetMatcher,
                                    ref swapers[last_index].transTargetMatcher);

                                Check_Matching();
                            }
                        }
                        else if (collSwapers[i] == collSwaperFirst)
                        {
                            selectedMatcher.GetComponent<Matcher>().Release();
                            selectedMatcher.localPosition =
                                new Vector3(selectedMatcherX, -5.89f);
                        }
                    }

                    // Every swaper goes back to the dim alpha whether or not it was hovered.
                    _swaper.Set_Alpha(0.3f);
                }
                // Y -5.89 is the rest height; the drag height -5.06 only holds while dragging.
                if (!moved)
                {
                    selectedMatcher.localPosition =
                        new Vector3(selectedMatcherX, -5.89f);
                    selectedMatcher.GetComponent<Matcher>().Release();
                }

                // Clearing it marks the drag as over for Game_Over.
                selectedMatcher = null;
                for (int j = 0; j < 4; j++)
                {
                    matchers[j].Release();
                }
            }
        }

        // Timer
        if (game_ready)
        {
            // Example: from speedInit 1.1, 0.015 every 0.3 s needs 227 ticks, about 68 s of ready
            // time, to pass speedMax 4.5; the last tick can overshoot it slightly, to 4.505.
            timerSpeed += Time.deltaTime;
            if (timerSpeed >= timerSpeedMax)
            {
                if (speed < speedMax)
                    speed += speedDelta;
                timerSpeed = 0;
            }
        }
    }
    #endregion

    #region Generator
    /// <summary>
    /// Deals the four matchers into the four columns in random order and points each swaper and
    /// _elements at the matcher it now holds, then hands the column 0 to 3 transforms and sprites
    /// to Menu.
    /// </summary>
    public void Generate_Match()
    {
        // Generator
        _elements = new element[4];
        List<int> _free_index = new List<int>(4);
        _free_index.Add(0);
        _free_index.Add(1);
        _free_index.Add(2);
        _free_index.Add(3);

        for (int i = 0; i < 4; i++)
        {
            // Picks a column not yet used, so the result is a permutation: _free_index shrinks by
            // one each pass.
            int j = Random.Range(0, _free_index.Count);

            float _y = matchers[i].transform.localPosition.y;
            matchers[i].transform.localPosition =
                new Vector3(swapers[_free_index[j]].transform.localPosition.x, _y);
            matchers[i].column_index = _free_index[j];
            // _elements is indexed by column, not by matcher, which is what Check_Matching
            // compares against.
            _elements[_free_index[j]] = matchers[i].entity;

            swaper _swaper = swapers[_free_index[j]];
            _swaper.Set_Target(matchers[i].transform);
            _swaper.Set_Color(matchers[i].matcher_color);

            _free_index.RemoveAt(j);
        }

        // Menu
        for (int i = 0; i < 4; i++)
        {
            // Columns 0 and 3 also supply sprites to menu[3] and menu[2]; columns 1 and 2 only
            // pass their transforms.
            if (matchers[i].column_index == 0)
            {
                Menu.instance.el_0 = matchers[i].transform;
                Menu.instance.menu[3].GetComponent<SpriteRenderer>().sprite =
                    matchers[i].Element_sprite;
            }

            if (matchers[i].column_index == 3)
            {
                Menu.instance.el_3 = matchers[i].transform;
                Menu.instance.menu[2].GetComponent<SpriteRenderer>().sprite =
                    matchers[i].Element_sprite;
            }


            if (matchers[i].column_index == 1)
                Menu.instance.el_a_m = matchers[i].transform;
            if (matchers[i].column_index == 2)
                Menu.instance.el_b_m = matchers[i].transform;
        }
    }
    /// <summary>
    /// Builds the next row: a new mover under mover_container, then the four pooled pieces in
    /// shuffled order, placed by mode. It ends with Check_Matching, which can start the next wave
    /// at once if the layout already matches.
    /// </summary>
    public void Generate_Wave()
    {
        GameObject go_mover = Instantiate(mover_prefab, Vector3.zero, Quaternion.identity);
        mover = go_mover.GetComponent<Mover>();
        mover.transform.parent = mover_container;

        // Pool creation
        if (pool_pref[0] == null)
        {
            // Runs when pool_pref[0] is null, which also holds after the mover holding it is
            // destroyed, since Unity's == reports destroyed objects as null; Replay clears the
            // array outright.
            for (int i = 0; i < 4; i++)
            {
                pool_pref[i] = Instantiate(prefabs[i]);
            }
        }

        // Elements
        List<int> _free_index = new List<int>(4);
        // _free_index and _columns stay identical until the one redraw below; after that only
        // _columns keeps shrinking.
        _free_index.Add(0);
        _free_index.Add(1);
        _free_index.Add(2);
        _free_index.Add(3);

        List<int> _columns = new List<int>(4);
        _columns.Add(0);
        _columns.Add(1);
        _columns.Add(2);
        _columns.Add(3);

        // can_redraw allows at most one redraw per wave.
        int j = 0;
        bool can_redraw = true;

        // Int Range excludes its max, so left_uncolor_index is 0 or 1, right_uncolor_index is 2 or
        // 3, and colored_bonus_chance is 6 to 11.
        int left_uncolor_index = Random.Range(0, 2);
        int right_uncolor_index = Random.Range(2, 4);
        int colored_bonus_chance = Random.Range(6, 12);

        // Two distinct positions, 0 to 3, used by modes 12 to 14 to pick invisible pieces.
        int void_number = Random.Range(0, 4);
        int void_number_2 = Random.Range(0, 4);
        while (void_number == void_number_2)
        {
            void_number_2 = Random.Range(0, 4);
        }


        // Uses the wave count before it is incremented at the end of this method.
        mode = Level_Manager.instance.Mode_Order(this.wave);
        for (int i = 0; i < 4; i++)
        {
            // j indexes the list of unused prefab columns, not a column number.
            j = Random.Range(0, _columns.Count);

            // At most once per wave, a pick whose entity already equals the piece in column i is
            // redrawn; can_redraw then stays false. It is skipped at i == 3 because only one column
            // is left to choose from.
            if(can_redraw && prefabs[_columns[j]].GetComponent<Elemental>().entity == _elements[i])
            {
                // Example: at i = 0 with _elements[0] the entity of prefab 2, drawing j = 2
                // matches; 2 is removed from _free_index, leaving [0,1,3], and a draw of 3 gives j
                // = _columns.IndexOf(3) = 3.
                if (i != 3)
                {
                    _free_index.RemoveAt(j);
                    j = _columns.IndexOf(_free_index[Random.Range(0, _free_index.Count)]);
                    can_redraw = false;
                }
            }

            // The instance placed comes from the pool, while the match test above read the
            // same-index prefab.
            GameObject go = pool_pref[_columns[j]];
            Elemental _elemental = go.GetComponent<Elemental>();
            StartCoroutine(_elemental.Reset_Settings());
            go.transform.parent = mover.transform;
            // Position i of the row; elem_s[i] is what Check_Matching compares with column i.
            go.transform.localPosition = mover.pos_s[i].localPosition;
            
            _elemental.column_index = i;
            mover.elem_s[i] = _elemental;

            // Modes
            switch (mode)
            {
                case 0:
                    break;
                // The mover offset sits inside the loop, so in modes 1 and 2 it rises 0.6 for each
                // of the four pieces, 2.4 in all.
                case 1: 
                    go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[i]);
                    go_mover.transform.localPosition += new Vector3(0, 0.6f);
                    break;
                case 2: 
                    go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[3 - i]);
                    go_mover.transform.localPosition += new Vector3(0, 0.6f);
                    break;
                // Modes 3, 6, 7, 9 and 11 only shift pieces vertically by the mover's offset
                // tables.
                case 3: 
                    if (i == 0) go.transform.localPosition += new Vector3(0, mover.crazy_vertical_pos_s[1]);
                    if (i == 1) go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[3]);
                    if (i == 2) go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[2]);
                    if (i == 3) go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[1]);
                    break;
                // Modes 4 and 5 apply a per-piece effect and, in mode 4, extra mover speed.
                case 4: 
                    mover.speedAdditional = 0.8f;
                    mover.elem_s[i].Scaling();
                    break;
                case 5: 
                    mover.elem_s[i].UnColoring();
                    break;
                case 6: 
                    go.transform.localPosition +=
                        new Vector3(0, mover.symmetry_vertical_pos_s[i]); 
                    break;
                case 7:
                    if (i == 0 || i == 3)
                        go.transform.localPosition +=
                            new Vector3(0, mover.symmetry_vertical_pos_s[2]);
                    else
                        go.transform.localPosition +=
                            new Vector3(0, mover.symmetry_vertical_pos_s[0]);
                    break;
                // Pieces 0 and 2 go under Cont_a, 1 and 3 under Cont_b; Anim_Elem is started once
                // per piece, four times in all.
                case 8:
                    if (i == 0 || i == 2)
                            go.transform.parent = mover.Cont_a;
                        else
                            go.transform.parent = mover.Cont_b;
                        StartCoroutine(mover.Anim_Elem());
                    break;
                case 9:
                    go.transform.localPosition +=
                       new Vector3(0, mover.crazy_vertical_pos_s[i]);
                    break;
                // Like mode 8, but pairs the outer pieces 0 and 3 against the inner pieces 1 and
                // 2.
                case 10:
                    {
                        if (i == 0 || i == 3)
                            go.transform.parent = mover.Cont_a;
                        else
                            go.transform.parent = mover.Cont_b;
                        StartCoroutine(mover.Anim_Elem());
                    }
                    break;
                case 11:
                    {
                        if (i == 0) go.transform.localPosition += new Vector3(0, mover.crazy_vertical_pos_s[1]);
                        if (i == 1) go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[0]);
                        if (i == 2) go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[3]);
                        if (i == 3) go.transform.localPosition += new Vector3(0, mover.vertical_pos_s[3]);

                        // Added per piece as in modes 1 and 2, so the mover ends 4 higher.
                        go_mover.transform.localPosition += new Vector3(0, 1);
                    }
                    break;
                // Modes 12 to 14 hide pieces and set winCount to the number left visible: 1, 2 or
                // 3. Check_Matching counts only visible matches, so the row is won when every
                // visible piece lines up.
                case 12:
                    {
                        mover.winCount = 1;
                        mover.speedAdditional = 1.8f;

                        // Hides every piece except void_number, leaving exactly one visible.
                        if (i != void_number)
                        {
                            _elemental.Invisible();
                            go.tag = "empty";
                        }
                    }
                    break;
                case 13:
                    {
                        mover.winCount = 2;
                        mover.speedAdditional = 1.3f;

                        // Hides the two distinct void positions, leaving two visible.
                        if (i == void_number || i == void_number_2)
                        {
                            _elemental.Invisible();
                            go.tag = "empty";
                        }
                    }
                    break;
                case 14:
                    {
                        mover.winCount = 3;
                        mover.speedAdditional = 1.1f;

                        // Hides one position, leaving three visible.
                        if (i == void_number)
                        {
                            _elemental.Invisible();
                            go.tag = "empty";
                        }
                    }
                    break;
            }

            // Colored bonus
            if (Level_Manager.instance.Get_Level() > 1 && this.wave > 50)
            {
                // Triggers when mode lies within two below colored_bonus_chance; with the chance
                // at 8, modes 6, 7 and 8 qualify. Since the chance is 6 to 11, only modes 4 to 11
                // can ever trigger it.
                if (colored_bonus_chance == mode || 
                    colored_bonus_chance == (mode + 1) ||
                    colored_bonus_chance == (mode + 2))
                {
                    // Uncolors one piece in the left half and one in the right half of the row.
                    if (i == left_uncolor_index || i == right_uncolor_index)
                    {
                        _elemental.UnColoring();
                    }
                }
            }

            _columns.RemoveAt(j);

            // Until a redraw happens this keeps _free_index equal to _columns; afterwards it is
            // left as the redraw made it.
            if (can_redraw)
                _free_index.RemoveAt(j);
        }

        // Locks columns that already match the new row and may finish it straight away.
        Check_Matching();
        Tutor.instance.Show_Tutor();

        // Counts this wave for the next Mode_Order call and the wave > 50 bonus test.
        this.wave++;
    }

    #endregion

    #region Matching

        /// <summary>
        /// Tweens the two matchers into each other's columns, then swaps their _elements entries
        /// and the swapers' targets. m1 and m2 alias the swapers' transTargetMatcher fields, so
        /// after the targets are exchanged each Set_Color reads the matcher the swaper now holds.
        /// </summary>
        private void Change_Matchers(ref Transform m1, ref Transform m2)
    {
        // The dragged matcher's old x comes from selectedMatcherX, because its current x follows
        // the pointer.
        Vector3 fromPos = new Vector3(selectedMatcherX, -5.89f);
        Vector3 movePos = new Vector3(m2.localPosition.x, -5.89f);

        m1.GetComponent<Matcher>().Release();
        m2.GetComponent<Matcher>().Release();

        // Both tweens take 0.2 s, shorter than the 0.21 s input block started on release.
        m1.DOLocalMoveX(movePos.x, 0.20f).
            SetEase(Ease.OutQuint);
        m2.DOLocalMoveX(fromPos.x, 0.20f).
                SetEase(Ease.OutQuint);

        {
            // Must use first_index and last_index from the same drag, as set in Update before this
            // call.
            element _tempElement = _elements[first_index];
            _elements[first_index] = _elements[last_index];
            _elements[last_index] = _tempElement;

            swaper _swaper = swapers[first_index];
            swaper _swaper2 = swapers[last_index];

            Transform _tempMatcher = _swaper.transTargetMatcher;
            _swaper.transTargetMatcher = swapers[last_index].transTargetMatcher;
            _swaper2.transTargetMatcher = _tempMatcher;
            _swaper.Set_Color(m1.GetComponent<Matcher>().matcher_color);
            _swaper2.Set_Color(m2.GetComponent<Matcher>().matcher_color);
        }
    }
    /// <summary>
    /// Unlocks every swaper, then locks each column whose matcher entity equals the visible mover
    /// piece in the same position. When the count equals winCount it ends the wave.
    /// </summary>
    private void Check_Matching()
    {
        int currCorrect = 0;
        for(int i = 0; i < 4; i++)
        {
            // Unlocking first means a column that no longer matches after a swap becomes draggable
            // again.
            swapers[i].Unlock();
            if (mover.elem_s[i].entity == _elements[i] &&
                mover.elem_s[i].is_visible)
            {
                currCorrect++;
                swapers[i].Lock();
            }
        }

        // Exact equality: in modes 12 to 14 winCount equals the number of visible pieces, so
        // matching them all meets it.
        if(currCorrect == mover.winCount)
        {
            // Next wave
            Bonus_Manager.instance.Check_GenerationBonus();
            Bonus_Manager.instance.Check_GenerationObstacle();
            Bonus_Manager.instance.Check_GenerationPlasm();
            mover.ForceDown();
            Tutor.instance.Hide_Tutor();
            // The next row arrives after 0.9 s, while the 0.8 s block keeps input off as the mover
            // is forced down.
            Invoke("Generate_Wave", 0.9f);
            // Replaces the 0.21 s block started on release so the block ends at 0.8 s rather than
            // earlier.
            StopCoroutine("wait");
            StartCoroutine("wait", 0.8f);
        }
    }

    /// <summary>
    /// Returns all swapers and matchers to the unlocked, released state before a new run.
    /// </summary>
    private void Reset_Matchers()
    {
        for (int i = 0; i < 4; i++)
        {
            swapers[i].Unlock();
            matchers[i].Release();
        }
    }
    /// <summary>
    /// Adds points in steps: every scoreDelta (4) calls add 4 × scoreMultiplier, so with a
    /// multiplier of 2 four calls add 8.
    /// </summary>
    public void Check_NextScore()
    {
        scoreNextCount++;

        if(scoreNextCount == scoreDelta)
        {
            score += scoreDelta * scoreMultiplier;
            Check_Plasm();
            Update_Text();
            scoreNextCount = 0;
        }
    }
#endregion

    /// <summary>
    /// Updates only plasma_text; other plasma labels refresh on the next Update_Text.
    /// </summary>
    public void Add_Plasm(int n)
    {
        plasma += n;
        plasma_text.text = plasma.ToString();
        Audio_Manager.instance._Play(2, 0.75f);
        PlayerPrefs.SetInt("plasma", plasma);
    }
    /// <summary>
    /// Counts score steps; with nextPlasmMax at 3 from Start, the first reward comes after 3 steps,
    /// 12 Check_NextScore calls, and later ones every 2 or 3 steps.
    /// </summary>
    private void Check_Plasm()
    {
        nextPlasmaCounter++;
        if (nextPlasmaCounter == nextPlasmMax)
        {
            nextPlasmaCounter = 0;
            // Int Range excludes its max, so the next target is 2 or 3.
            nextPlasmMax = Random.Range(2, 4);

            StartCoroutine(IE_SpawnPlasm());
        }
    }

    /// <summary>
    /// Refreshes every plasma and score label and saves plasma.
    /// </summary>
    public void Update_Text()
    {
        plasma_text_game_over.text = plasma.ToString();
        pause_plasm.text = plasma.ToString();
        plasma_text.text = plasma.ToString();
        shop_text.text = plasma.ToString();
        after_main_menu_plasm.text = plasma.ToString();
        // Shows scoreBest as it is at call time, so callers that raise the best afterwards must
        // call this again to show it.
        best_text_game_over.text = scoreBest.ToString();
        current_text_game_over.text = scoreLast.ToString();
        score_text.text = score.ToString();

        PlayerPrefs.SetInt("plasma", plasma);
    }

    #region Other
    /// <summary>
    /// Starts a run from the menu: full speed reset, wave 0, first row, and all bonuses cleared.
    /// </summary>
    public void _Start()
    {
        game_ready = true;
        speed = speedInit;

        wave = 0;
        mode = Level_Manager.instance.Mode_Order(this.wave);
        Reset_Matchers();
        Generate_Wave();

        // Increment number it was played
        Increment_PlayCount();

        // Clear Bonuses
        Bonus_Manager.instance.Clear(true);

        Analytics_Controller.instance.Send_LevelStart();

        // Load ad
        TapDaq_Controller.instance.LoadAd_Screen();
    }

    /// <summary>
    /// Ends a run towards the main menu: saves the score as last and best, clears bonuses and rows,
    /// and deals a fresh matcher layout.
    /// </summary>
    public void _Home()
    {
        scoreLast = score;
        score = 0;

        // Plasm
        nextPlasmaCounter = 0;

        Update_Text();

        // Set best score
        if (scoreLast > scoreBest)
        {
            scoreBest = scoreLast;
            PlayerPrefs.SetInt("best_score", scoreBest);
        }

        // Clear
        Bonus_Manager.instance.Clear(true);

        foreach (Transform child in mover_container)
        {
            Destroy(child.gameObject);
        }

        // The second refresh shows the best score updated just above.
        Update_Text();

        // A new layout gives the next run a different starting arrangement.
        Generate_Match();

        TapDaq_Controller.instance.Hide_Screen();
    }
    /// <summary>
    /// Resumes after game over with the last score and speed; wave is not reset, so modes continue
    /// from where the run stopped.
    /// </summary>
    public void _Continue()
    {
        score = scoreLast;
        Update_Text();

        game_ready = true;
        // lastSpeed is stored by Game_Over, which must run before this.
        speed = lastSpeed;
        Reset_Matchers();
        Generate_Wave();

        // Increment number it was played
        Increment_PlayCount();

        // Clear Bonuses
        Bonus_Manager.instance.Clear(false);

        Bonus_Manager.instance.Hide_Bonus(true);
    }

    /// <summary>
    /// Restarts from scratch: destroys the rows, drops the pool so Generate_Wave rebuilds it, and
    /// zeroes score, speed and wave.
    /// </summary>
    public void Replay()
    {
        foreach (Transform child in mover_container)
        {
            Destroy(child.gameObject);
        }
        pool_pref = new GameObject[4];

        score = 0;
        Update_Text();

        game_ready = true;
        speed = speedInit;
        wave = 0;
        Reset_Matchers();
        Generate_Wave();

        // Increment number it was played
        Increment_PlayCount();

        // Clear Bonuses
        Bonus_Manager.instance.Clear(true);

        Analytics_Controller.instance.Send_LevelStart();

        // Load ad
        TapDaq_Controller.instance.LoadAd_Screen();
        // The ad is requested to load and the ad screen hidden in the same call sequence.
        TapDaq_Controller.instance.Hide_Screen();
    }

    /// <summary>
    /// Stops play: destroys the rows, freezes input and the speed timer, stores speed and score for
    /// _Continue, updates the best score and shows the game over menu after 1 s.
    /// </summary>
    public void Game_Over()
    {
        foreach (Transform child in mover_container)
        {
            Destroy(child.gameObject);
        }

        // Clear Bonuses
        Bonus_Manager.instance.Clear(false);

        Bonus_Manager.instance.Hide_Bonus(false);

        // Also stops the speed timer in Update.
        game_ready = false;
        // A row matched just before must not end its input block or bring the next row.
        StopCoroutine("wait");
        CancelInvoke("Generate_Wave");

        // Read by _Continue to resume at this speed.
        lastSpeed = speed;

        Effect_Manager.instance.DoSmokeRed();
        Effect_Manager.instance.DoBlow();

        // Releases each matcher so none stays selected or hovered, then makes it glow.
        for (int i = 0; i < 4; i++)
        {
            matchers[i].Release();
            matchers[i].DoGlow();
        }

        // Return if move is not released
        if (selectedMatcher != null)
            selectedMatcher.localPosition =
                new Vector3(selectedMatcherX, -5.89f);

        // score moves to scoreLast so _Continue can restore it.
        scoreLast = score;
        score = 0;

        nextPlasmaCounter = 0;


        // Runs before the best score check below, so best_text_game_over shows the stored best
        // from before this run.
        Update_Text();

        if (scoreLast > scoreBest)
        {
            scoreBest = scoreLast;
            PlayerPrefs.SetInt("best_score", scoreBest);
        }

        // Menu Show
        Menu.instance.hidden[4].SetActive(false);
        // The coroutine waits inside Menu, so the menu appears after the effects above.
        StartCoroutine(Menu.instance.Show_Game_Over(1f));

        // Report your score to the server.
        Monetization_System.instance.Report_Score(scoreLast);

        Vibro_Controller.instance.Vibrate_High();

        Analytics_Controller.instance.Send_LevelComplete(scoreLast);

    }

    public void Set_BackGround()
    {
        background = GameObject.Find("__*BackGround*__").transform.GetChild(0).GetComponent<Background_Base>();
    }
    #endregion

    /// <summary>
    /// Plays the reward animation at half speed and credits 2 plasma after 1 s of scaled time.
    /// </summary>
    IEnumerator IE_SpawnPlasm()
    {
        animGivePlasm.Stop();
        // Stop comes first so a reward arriving mid-animation restarts it.
        animGivePlasm["plasmGiving"].speed = 0.5f;
        animGivePlasm.Play();

        yield return new WaitForSeconds(1f);

        Add_Plasm(2);
    }

    /// <summary>
    /// Blocks input for _time seconds of real time, unaffected by time scale; started and stopped
    /// by name so a newer block can replace an older one.
    /// </summary>
    IEnumerator wait(float _time)
    {
        // Cleared at once when started, which also pauses the speed timer.
        game_ready = false;
        yield return new WaitForSecondsRealtime(_time);
        // Sets game_ready back regardless of game state, which is why Game_Over stops this
        // coroutine.
        game_ready = true;
    }

    // This method updates how many times user played game
    // used for ad reduction
    void Increment_PlayCount(){
        // Read and written straight to PlayerPrefs, so the count survives between sessions.
        PlayerPrefs.SetInt ("playCount", PlayerPrefs.GetInt ("playCount") + 1);
    }
    /// <summary>
    /// Returns the saved count of started runs, continues included.
    /// </summary>
    public int Get_PlayCount(){
        return PlayerPrefs.GetInt ("playCount");
    }
        
    #region RewardCallBacks

    /// <summary>
    /// Subscribed in Awake to Monetization_System's reward event; credits 50 plasma and flashes the
    /// glow.
    /// </summary>
    void RewardFinishCallback()
    {
        // Plasm
        Add_Plasm(50);
        // Add_Plasm refreshes only the in-game label, so the game over label is set here.
        plasma_text_game_over.text = plasma.ToString();

        // Fades the glow in over 0.2 s, then out over 0.4 s once the first tween completes.
        srendPlasmGlow.DOFade(1, 0.2f).OnComplete(() =>
        {
            srendPlasmGlow.DOFade(0, 0.4f);
        });
    }

    #endregion

}
