using UnityEngine;

// Banner ad at the bottom of the screen, only while ads are on.
public class TapDaq_Controller : MonoBehaviour
{
    public static TapDaq_Controller instance;

    void Awake()
    {
        instance = this;
    }

    bool Ads_On()
    {
        return PlayerPrefs.GetInt("ads") == 1;
    }

    public void LoadAd_Screen() { if (Ads_On()) Ads.Load_Banner(); }
    public void Show_Screen() { if (Ads_On()) Ads.Show_Banner(); }
    public void Hide_Screen() { if (Ads_On()) Ads.Hide_Banner(); }
}
