/*
 * Registers itself statically and on Start copies its first four element prefabs into
 * Game_Manager. Choosing a level checks its unlock flag, stores it zero-based in PlayerPrefs,
 * rebuilds the background from it and, a frame later, has Menu start play.
 */
using System.Collections;
using UnityEngine;

// Levels: builds the chosen background, hands out the element prefabs and picks wave modes.
public class Level_Manager : MonoBehaviour
{
    public static Level_Manager instance;
    public GameObject[] backgrounds;
    public GameObject[] elements;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < 4; i++) Game_Manager.instance.prefabs[i] = elements[i];
    }

    public void Create_BackGround()
    {
        Transform holder = GameObject.Find("__*BackGround*__").transform;
        // The child is unparented before Destroy, which takes effect later, so childCount drops at
        // once and the loop can end.
        while (holder.childCount > 0)
        {
            Transform old = holder.GetChild(0);
            old.parent = null;
            Destroy(old.gameObject);
        }
        GameObject go = Instantiate(backgrounds[PlayerPrefs.GetInt("current_level")]);
        go.transform.parent = holder;
    }

    public int Get_Level()
    {
        return PlayerPrefs.GetInt("current_level") + 1;
    }

    public int Mode_Order(int wave)
    {
        // Wave 7 gives Range(0, 4), so 0 to 3; from wave 28 on, the result runs from 0 to 14.
        return Random.Range(0, Mathf.Min(wave / 2, 14) + 1);
    }

    public void Choose_Level(string name)
    {
        int n = int.Parse(name.Substring(6));
        if (PlayerPrefs.GetInt("lvl_" + n) != 1) return;
        PlayerPrefs.SetInt("current_level", n - 1);
        Create_BackGround();
        Game_Manager.instance.Set_BackGround();
        StartCoroutine(IE_Start_Level());
    }

    IEnumerator IE_Start_Level()
    {
        yield return null;
        Menu.instance.StartCoroutine(Menu.instance._START_2());
    }
}
