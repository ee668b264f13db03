/*
 * The hint shows while "first_play" is 0 in PlayerPrefs; hiding it sets the flag to 1, so later
 * calls to Show_Tutor keep it hidden.
 */
using UnityEngine;

// First-play hint, shown until the first row is won.
public class Tutor : MonoBehaviour
{
    public static Tutor instance;
    public GameObject hint;

    void Awake()
    {
        instance = this;
    }

    public bool IsTutor()
    {
        return PlayerPrefs.GetInt("first_play") == 0;
    }

    public void Show_Tutor()
    {
        hint.SetActive(IsTutor());
    }

    public void Hide_Tutor()
    {
        hint.SetActive(false);
        if (IsTutor()) PlayerPrefs.SetInt("first_play", 1);
    }
}
