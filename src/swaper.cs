/*
 * A swap token tinted through two sprite renderers and bound to a target slot. Set_Target must run
 * before Lock or Unlock, which look up the Matcher on that target. Locking fades in the multiplier
 * sprite and locks the slot, and unlocking reverses both.
 */
using UnityEngine;
using DG.Tweening;

public class swaper : MonoBehaviour 
{
    public Transform transTargetMatcher;

    public SpriteRenderer srMian;
    public SpriteRenderer srMultiplier;

	bool locked;

	public void Set_Color (Color c)
	{
        srMian.color = c;
        srMultiplier.color = c;
	}

    public void Set_Alpha(float a)
    {
        // Changes only the main sprite's alpha. The multiplier sprite's fade is left to Lock and
        // Unlock.
        srMian.color = new Color(srMian.color.r, srMian.color.g, srMian.color.b, a);
    }

	public void Set_Target(Transform t)
	{
		transTargetMatcher = t;
	}

    public bool IsLocked ()
	{
		return locked;
	}
	
    public void Lock ()
	{
		locked = true;
		transTargetMatcher.GetComponent<Matcher>().Lock();

        srMultiplier.DOFade(1, 0.2f);

    }

    public void Unlock ()
	{
		locked = false;
        srMultiplier.DOFade(0, 0.2f);
        transTargetMatcher.GetComponent<Matcher>().UnLock();
	}
}
