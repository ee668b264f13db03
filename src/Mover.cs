/*
 * A row of four elements that falls at the game speed, scaled by speedAdditional. ForceDown runs a
 * timed sequence. It notifies OnMoverDown subscribers, shrinks the elements to their falling
 * scale, boosts the fall speed, and triggers each element's after-effect. It then unparents the
 * elements and destroys the row after about 1.8 s. Anim_Elem sways the two containers in opposite
 * directions and restarts itself by name, which lets OnDestroy stop it by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mover : MonoBehaviour 
{
	public Transform[] pos_s;
	public float[] vertical_pos_s;
	public float[] crazy_vertical_pos_s;
	public float[] symmetry_vertical_pos_s;

	public Elemental[] elem_s;

	public Transform Cont_a;
	public Transform Cont_b;

	public float speedAdditional;

	public bool move;

	public int winCount;

	void Awake ()
	{
		// Each row spawns at world y 9.
		transform.position = new Vector3(0, 9, 0);
		speedAdditional = 1f;
		move = true;

		winCount = 4;
		
		// The three height patterns hold exactly four entries, one per element slot.
		vertical_pos_s = new float[4];
		crazy_vertical_pos_s = new float[4];
		symmetry_vertical_pos_s = new float[4];

		vertical_pos_s[0] = -2;
		vertical_pos_s[1] = -1;
		vertical_pos_s[2] = 0;
		vertical_pos_s[3] = 1;

		symmetry_vertical_pos_s[0] = 0;
		symmetry_vertical_pos_s[1] = 2;
		symmetry_vertical_pos_s[2] = 2;
		symmetry_vertical_pos_s[3] = 0;

		crazy_vertical_pos_s[0] = 0;
		crazy_vertical_pos_s[1] = 2;
		crazy_vertical_pos_s[2] = 1;
		crazy_vertical_pos_s[3] = 4;

		// Only the array is created here. All four slots must be filled before ForceDown, which
		// indexes every slot.
		elem_s = new Elemental[4];
	}

	void Start ()
	{
		
	}

    // ------------------------------------------------------------------------------

    void Update()
    {
        // A global pause freezes the fall.
        if (Pause._pause)
            return;

        if (move)
        {
            // Distance per frame is deltaTime times the game speed times speedAdditional. The
            // multiplier is 1 until ForceDown raises it.
            transform.Translate(Vector3.down*Time.deltaTime * (Game_Manager.speed*speedAdditional));
        }
	}

    void OnDestroy()
    {
        // A coroutine stops by name only if it was started with the string overload, as Anim_Elem
        // restarts itself.
        StopCoroutine("Anim_Elem");
        // Swaps every subscriber for a no-op, so a later invoke calls no handler.
        OnMoverDown = () => { return; };
    }

    // ------------------------------------------------------------------------------

    public event MoverDel OnMoverDown;



    public void ForceDown() {

        StartCoroutine(IE_ForceDown());
    }


    // ------------------------------------------------------------------------------

    IEnumerator IE_ForceDown() {
        // Subscribers hear about the drop before any animation starts.
        if (OnMoverDown != null)
            OnMoverDown();

        for (int i = 0; i < 4; i++)
        {
            // Shrinks each element over 0.3 s. Only visible elements with a glow also get a faint
            // glow and stop their own movement.
            iTween.ScaleTo(elem_s[i].gameObject, iTween.Hash("scale", new Vector3(elem_s[i].falling_scale, elem_s[i].falling_scale, 1), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
            if (elem_s[i].is_visible && elem_s[i].Glow != null)
            {
                elem_s[i].Glow.enabled = true;
                elem_s[i].Glow.color = new Color(elem_s[i].elem_color.r, elem_s[i].elem_color.g, elem_s[i].elem_color.b, 0.05f);
                elem_s[i].move = false;
            }
        }

        yield return new WaitForSeconds(0.4f);

        // The check adds game speed to the multiplier. For example, a game speed of 5 gives 25,
        // which is over 23, so the multiplier drops to 17 and the fall runs at 5 × 17 = 85
        // units/s.
        speedAdditional = 20f;
        if (speedAdditional + Game_Manager.speed > 23f)
        {
            speedAdditional = 17f;
        }
        for (int i = 0; i < 4; i++)
        {
            elem_s[i].Active_After_Effect();
            if (elem_s[i].Glow != null)
            {
                elem_s[i].Glow.color = new Color(elem_s[i].elem_color.r, elem_s[i].elem_color.g, elem_s[i].elem_color.b, 0.4f);
            }
        }
		
		if(!Audio_Manager.instance.isMuted ())
		{
			GetComponent < AudioSource > ().Play ();
		}

        yield return new WaitForSeconds(0.4f);

        for (int i = 0; i < 4; i++)
        {
            // Unparenting keeps the elements alive when this object is destroyed below.
            elem_s[i].transform.parent = null;
        }

        Effect_Manager.instance.DoSmokeWhite();

        yield return new WaitForSeconds(1.0f);

        Destroy(gameObject);
    }


	public IEnumerator Anim_Elem()
	{
		// Cont_a rises to 0.6 while Cont_b sinks to -0.6 over 1.3 s. The two then swap, so each
		// full sway takes 2.6 s.
		iTween.MoveTo(Cont_a.gameObject,iTween.Hash("y",0.6f,"islocal",true,"time",1.3f,"easetype",iTween.EaseType.easeInOutSine));
		iTween.MoveTo(Cont_b.gameObject,iTween.Hash("y",-0.6f,"islocal",true,"time",1.3f,"easetype",iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(1.3f);
		
		iTween.MoveTo(Cont_b.gameObject,iTween.Hash("y",0.6f,"islocal",true,"time",1.3f,"easetype",iTween.EaseType.easeInOutSine));
		iTween.MoveTo(Cont_a.gameObject,iTween.Hash("y",-0.6f,"islocal",true,"time",1.3f,"easetype",iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(1.3f);
		
		// Restarts by string name so StopCoroutine("Anim_Elem") in OnDestroy can end the loop.
		StartCoroutine("Anim_Elem");
	}

    public delegate void MoverDel();
}
