/*
 * Exposes the four particle systems Scene assigns through one-line play and stop calls, reached
 * via the static instance set in Awake.
 */
using UnityEngine;

// Scene-wide particle effects.
public class Effect_Manager : MonoBehaviour
{
    public static Effect_Manager instance;
    public ParticleSystem smoke_white, smoke_red, blow, rain;

    void Awake()
    {
        instance = this;
    }

    public void DoSmokeWhite() { smoke_white.Play(); }
    public void DoSmokeRed() { smoke_red.Play(); }
    public void DoBlow() { blow.Play(); }
    public void DoRainGameOver() { rain.Play(); }
    public void DoRainStop() { rain.Stop(); }

    public bool isRainPlaying()
    {
        return rain.isPlaying;
    }
}
