/*
 * Forwards level start and completion, with Level_Manager's current level and the final score, to
 * Analytics.Send through a static instance set in Awake.
 */
using UnityEngine;

// Sends level start and level complete events.
public class Analytics_Controller : MonoBehaviour
{
    public static Analytics_Controller instance;

    void Awake()
    {
        instance = this;
    }

    public void Send_LevelStart()
    {
        Analytics.Send("level_start", Level_Manager.instance.Get_Level());
    }

    public void Send_LevelComplete(int score)
    {
        Analytics.Send("level_complete", Level_Manager.instance.Get_Level(), score);
    }
}
