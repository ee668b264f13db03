/*
 * Wraps the Leaderboard, Store_Review, Billing and Ads calls. A confirmed purchase or restore of
 * "no_ads" hides the banner, clears the "ads" flag and closes the popup, and a rewarded video
 * raises OnRewardFinish only when it is watched to the end.
 */
using UnityEngine;

// Ads, the no-ads purchase, the leaderboard and the rating prompt.
public class Monetization_System : MonoBehaviour
{
    public static Monetization_System instance;
    public delegate void RewardDel();
    public event RewardDel OnRewardFinish;

    void Awake()
    {
        instance = this;
    }

    public void Report_Score(int score) { Leaderboard.Report_Score(score); }
    public void Show_LeaderBoard() { Leaderboard.Show(); }
    public void Rate() { Store_Review.Request(); }

    public void Purchase()
    {
        if (Billing.Purchase("no_ads")) No_Ads();
    }

    public void Restore()
    {
        if (Billing.Restore("no_ads")) No_Ads();
    }

    void No_Ads()
    {
        // The banner is hidden before "ads" is set to 0, since Hide_Screen does nothing once that
        // flag is off.
        TapDaq_Controller.instance.Hide_Screen();
        PlayerPrefs.SetInt("ads", 0);
        Menu.instance.goNoAdsPopUP.SetActive(false);
    }

    public void Show_RewardVideo()
    {
        Ads.Show_Rewarded(finished =>
        {
            if (finished && OnRewardFinish != null) OnRewardFinish();
        });
    }

    public void Force_Inter()
    {
        if (PlayerPrefs.GetInt("ads") != 1) return;
        Ads.Show_Interstitial();
        Menu.instance.goNoAdsPopUP.SetActive(true);
    }
}
