/*
 * Cuts the mover's extra speed to a fifth for 2 s and lets the elements move on their own at the
 * saved speed. It then restores the speed and destroys the parent object 1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class wave_trigger : MonoBehaviour {

	float last_speed;
	Mover mov;
	public AudioSource _audio;
	// Use this for initialization
	void Start () {
		Set_Mover_Action();
        StartCoroutine("Free", 2f);
        if (!Audio_Manager.instance.isMuted()) _audio.Play();
    }

    void OnTriggerEnter2D( Collider2D col ) {
		if( col.gameObject.layer == 10 ) {
			Elemental elem = col.GetComponent<Elemental>();
			// Example: 6 becomes -0.4, which Elemental turns into slow upward motion.
			elem.move_speed = - 2.4f / elem.move_speed;
		}
    }

    IEnumerator Free( float t ) {
		yield return new WaitForSeconds(t);
		mov.elem_s[0].move = false;
		mov.elem_s[1].move = false;
		mov.elem_s[2].move = false;	
		mov.elem_s[3].move = false;	

		// A speedAdditional of exactly 20 is not overwritten.
		if (mov.speedAdditional != 20f)
        {
            mov.speedAdditional = last_speed;
        }
        
		yield return new WaitForSeconds(1);
        // Destroys the parent, not just this trigger.
        Destroy(transform.parent.gameObject);
    }

	public void Set_Mover_Action() {
		mov = Game_Manager.mover;
		last_speed = mov.speedAdditional;
		mov.speedAdditional = mov.speedAdditional/5;
		mov.elem_s[0].move = true; mov.elem_s[1].move = true; mov.elem_s[2].move = true; mov.elem_s[3].move = true;
		for (int i = 0; i < 4; i++ ) {
			mov.elem_s[i].move_speed = last_speed;
		}
	}

    void OnDestroy() {
        StopCoroutine("Free");
    }
}
