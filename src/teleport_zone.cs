/*
 * Sets up a teleport zone that lasts 14 s. It sets the mover's extra speed to 0.8, makes element
 * particles transparent and moves their trails to sorting layer l1, order -1. It then plays its
 * exit animation, fades emission from 2 to 0 and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class teleport_zone : MonoBehaviour {

	public ParticleSystem p_sys_1;
	public ParticleSystem p_sys_2;

	public Animation anim;
	public GameObject mask;

	Mover mov;

	// Use this for initialization
	void Start () {		
		anim.Play("bonus_teleport");
		p_sys_1.Play();
		p_sys_2.Play();
		Set_Mover_Action();
		StartCoroutine("Hiding", 14f);

        // A current_meteor of 3, 4 or 5 removes the zone at once, but only after the mover changes
        // above are applied.
        int cm = PlayerPrefs.GetInt("current_meteor");
        if ( cm == 3 || cm == 4 || cm == 5 )
        {
            Destroy( gameObject );
        }
	}

    void Update()
    {
        if (mov == null)
        {
            // Retries the mover setup every frame while mov is null.
            Set_Mover_Action();
        }
    }

    void OnDestroy()
    {
        StopCoroutine("Hiding");
    }

    IEnumerator Hiding ( float t ) {		
		yield return new WaitForSeconds( t );
		anim.Play("bonus_teleport2");
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", 2,
			"to", 0,
			"time", 0.4f,
			"onupdate", "fade"
		));
		
		Destroy( gameObject, 2 ); 
	}
	void fade( float var )
	{
        p_sys_1.emissionRate = var;
		p_sys_2.emissionRate = var;
	}

	public void Set_Mover_Action() {
        mov = Game_Manager.mover;
        mov.speedAdditional = 0.8f;
		foreach (Elemental elem in mov.elem_s) {
			if (elem.particle != null) {
				elem.particle.startColor = new Color(
					0,0,0,0
				);
			}

			if (elem.trail != null) {				
				elem.trail.sortingLayerName = "l1";
                elem.trail.sortingOrder = -1;
			}
            
        }
    }
}
