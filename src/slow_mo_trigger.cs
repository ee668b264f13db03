/*
 * Slows the four mover elements for a while. The first layer-10 collider to enter hands movement
 * from the mover to the elements themselves. Each element that enters then moves at a third of its
 * speed. After 5 s plus 1 s, control goes back to the mover and the object is destroyed, while the
 * music low-pass filters stay on for the object's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class slow_mo_trigger : MonoBehaviour {

	public Animation anim;
	public ParticleSystem psys;

	float last_speed;

	AudioLowPassFilter low_pass_a;
	AudioLowPassFilter low_pass_b;
	Mover mov;
	// Use this for initialization
	void Start () {
		anim.Play("bonus_slow2");
		psys.Play();
		psys.playbackSpeed = 5;
		StartCoroutine("Free", 5f );
        
		low_pass_a = GameObject.Find("Music_a").GetComponent<AudioLowPassFilter>();
		low_pass_b = GameObject.Find("Music_b").GetComponent<AudioLowPassFilter>();

		low_pass_a.enabled = true;
		low_pass_b.enabled = true;
	}

    void OnTriggerEnter2D(Collider2D col) {
		if( col.gameObject.layer == 10 ) {
			if (mov == null)
			{
				Set_Mover_Action();
			}
			Elemental elem = col.GetComponent<Elemental>();
			// Example: with a saved speedAdditional of 6, elements start at 6 and drop to 2 on
			// entering.
			elem.move_speed = elem.move_speed / 3;
		}
    }

	void OnDestroy()
	{
		low_pass_a.enabled = false;
		low_pass_b.enabled = false;
		StopCoroutine("Free");
    }

	IEnumerator Free( float t ) {
		yield return new WaitForSeconds( t );
		anim.Play("bonus_slow3");
        yield return new WaitForSeconds(1);
        if (mov != null)
        {
            mov.elem_s[0].move = false;
            mov.elem_s[1].move = false;
            mov.elem_s[2].move = false;
            mov.elem_s[3].move = false;

            // A speedAdditional of exactly 20 is left as is rather than restored.
            if (mov.speedAdditional != 20f)
            {
                mov.speedAdditional = last_speed;
            }
        }
		Destroy( gameObject, 0.2f );
	}

	public void Set_Mover_Action() {
		mov = Game_Manager.mover;
		last_speed = mov.speedAdditional;
		mov.speedAdditional = 0;
		mov.elem_s[0].move = true; mov.elem_s[1].move = true; mov.elem_s[2].move = true; mov.elem_s[3].move = true;
		for (int i = 0; i < 4; i++ ) {
			mov.elem_s[i].move_speed = last_speed;
		}
    }
}
