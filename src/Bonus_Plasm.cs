/*
 * Places a plasm bubble 0.5 units above a random visible element of the mover and keeps it there
 * every frame. It leaves with a burst animation when used. It leaves with a leave animation when
 * the mover fires OnMoverDown or when the 1.5 s check finds no mover. Both paths fade the
 * particles and destroy the object 1.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bonus_Plasm : MonoBehaviour , IUsable {

	public AudioSource audio;							

	public ParticleSystem psys;
	public Animation anim;

    Mover mov;
    int elem_index;

    Vector3 v = Vector3.zero;
    public int increment_value = 1;

	// Use this for initialization
	void Start () {
        mov = Game_Manager.mover;
        elem_index = Random.Range(0,4);
        // Draws indices 0 to 3 again until it hits a visible element.
        while (!mov.elem_s[elem_index].is_visible )
        {
            elem_index = Random.Range(0, 4);
        }
        v = new Vector3(mov.elem_s[elem_index].transform.position.x, mov.elem_s[elem_index].transform.position.y +0.5f, 0);
        transform.position = v;
        mov.OnMoverDown += Leave;
        StartCoroutine("Check");        
	}

    void Update() {
        if (mov != null)
        {
            v = new Vector3(mov.elem_s[elem_index].transform.position.x, mov.elem_s[elem_index].transform.position.y + 0.5f, 0);
            transform.position = v;
        }
    }

    void OnDestroy()
    {
        StopCoroutine("Check");
    }

	public void Use() {
        if (!Audio_Manager.instance.isMuted()) audio.Play();
        Game_Manager.mover.OnMoverDown -= Leave;
        mov = null;

        transform.parent = null;
		anim.Play("bonus_plasm_boom");
		iTween.ValueTo( gameObject, iTween.Hash(
            "from", 5f,
            "to", 0,
			"time", 0.5f,
			"onupdate", "fade"
		));
		Destroy(gameObject, 1.5f);
	}

	public void Leave() {
        mov = null;
        transform.parent = null;
		anim.Play("bonus_plasm_leave");
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", 5f,
			"to", 0,
			"time", 0.5f,
			"onupdate", "fade"
		));
		Destroy(gameObject, 1.5f);
	}
	void fade(float var) {		
		psys.playbackSpeed = 3;
		psys.emissionRate = var;		
		// var falls from 5 to 0, so emission drops to 0 and alpha goes from 1 to 0. At var 2.5 the
		// alpha is 0.5.
		psys.startColor = new Color( 1,1,1, var/5 );
	}
		
	IEnumerator Check ()  {
		yield return new WaitForSeconds( 1.5f );
		if (mov == null)
		{
            Leave();
		}
	}
	
}
