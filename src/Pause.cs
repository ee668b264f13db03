using UnityEngine;

// Pause panel: stops time and play until "resume" or "home" is tapped.
public class Pause : MonoBehaviour
{
    public static Pause instance;
    public static bool _pause;
    public GameObject panel;
    bool home;

    void Awake()
    {
        instance = this;
        _pause = false;
        enabled = false;
    }

    public void _Pause()
    {
        _pause = true;
        Time.timeScale = 0;
        Game_Manager.game_ready = false;
        Game_Manager.instance.StopCoroutine("wait");
        panel.SetActive(true);
        Game_Manager.instance.Update_Text();
        Menu.instance._active = true;
    }

    void Update()
    {
        // The panel stays up for the frame of the "home" tap, so Menu's switch sees it as well.
        if (home)
        {
            home = false;
            Unpause();
            return;
        }
        if (!Input.GetMouseButtonUp(0)) return;
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D col = Physics2D.OverlapPoint(new Vector2(pos.x, pos.y), 1 << 8);
        if (col == null) return;
        if (col.name == "resume")
        {
            Unpause();
            Game_Manager.game_ready = true;
            Menu.instance._active = false;
        }
        else if (col.name == "home") home = true;
    }

    void Unpause()
    {
        _pause = false;
        Time.timeScale = 1;
        panel.SetActive(false);
        enabled = false;
    }
}
