/*
 * Keeps an on/off vibration setting in PlayerPrefs and runs the phone's single vibration, whatever
 * strength is asked for, only while the setting is on.
 */
using UnityEngine;

// Vibrates the phone unless vibration is switched off.
public class Vibro_Controller : MonoBehaviour
{
    public static Vibro_Controller instance;

    void Awake()
    {
        instance = this;
    }

    public bool Is_Vibrate()
    {
        // A setting that was never saved reads as 1, so vibration starts on.
        return PlayerPrefs.GetInt("vibro", 1) == 1;
    }

    public void Switch()
    {
        PlayerPrefs.SetInt("vibro", Is_Vibrate() ? 0 : 1);
    }

    public void Vibrate_Soft() { Vibrate_High(); }
    public void Vibrate_Medium() { Vibrate_High(); }

    public void Vibrate_High()
    {
        if (Is_Vibrate()) Handheld.Vibrate();
    }
}
