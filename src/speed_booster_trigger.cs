/*
 * Shows a booster in stages and speeds up elements that pass down through it. Showing starts the
 * particles from index 3 down to 0, enables the collider after 1 s and reveals the three sprites.
 * Hiding, 14 s later, hides the sprites in order, fades the particle alpha from 1 to 0 over 1 s
 * and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class speed_booster_trigger : MonoBehaviour {

	public ParticleSystem[] p_sys;
	public SpriteRenderer[] sprites;
	// Use this for initialization
	void Start () {
        StartCoroutine(Showing());
	}

    void OnTriggerEnter2D( Collider2D col ) {
		// Only layer-10 colliders whose position is still above the booster count.
		if ( col.transform.position.y > transform.position.y && col.gameObject.layer == 10 ) {
			Elemental elem = col.GetComponent<Elemental>();
			// An element riding with the mover starts from 1; one already moving on its own keeps its
			// speed. The branches below double it downwards.
			if (!elem.move) elem.move_speed = 1;

			if (elem.move_speed < 0)
			{
				// Example: -0.8 becomes 1.6 and 2 becomes 4, while a move_speed of exactly 0 stays
				// 0.
				elem.move_speed = -1 * elem.move_speed * 2;
			}
			else if (elem.move_speed > 0)
			{
				elem.move_speed = elem.move_speed * 2;
			}
			elem.move = true;
		}
    }

    void OnDestroy()
    {
        StopCoroutine("Hiding");
    }

    IEnumerator Showing()
    {
        p_sys[3].Play();
        yield return new WaitForSeconds(1f);
        // Triggers take effect only from here, 1 s after the first particles start.
        GetComponent<Collider2D>().enabled = true;

        p_sys[2].Play();
        yield return new WaitForSeconds(0.2f);
        p_sys[1].Play();
        yield return new WaitForSeconds(0.2f);
        p_sys[0].Play();

        sprites[0].enabled = true;

        yield return new WaitForSeconds(0.3f);
        sprites[1].enabled = true;

        yield return new WaitForSeconds(0.3f);
        sprites[2].enabled = true;

        // Started by name so that OnDestroy can stop it by name.
        StartCoroutine("Hiding", 14f);
    }
        
    IEnumerator Hiding (float time) {		        
        yield return new WaitForSeconds(time);
        sprites[0].enabled = false;

        yield return new WaitForSeconds(0.3f);
        sprites[1].enabled = false;

        yield return new WaitForSeconds(0.3f);        
        sprites[2].enabled = false;

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", 1,
            "onupdate", "fade",
            "easetype", iTween.EaseType.linear
        ));

        Destroy(gameObject, 1); 
	}

	void fade(float var)
	{        
        // Keeps each system's color and replaces only its alpha.
        p_sys[0].startColor = new Color(p_sys[0].startColor.r, p_sys[0].startColor.g, p_sys[0].startColor.b, var);
        p_sys[1].startColor = new Color(p_sys[1].startColor.r, p_sys[1].startColor.g, p_sys[1].startColor.b, var);
        p_sys[2].startColor = new Color(p_sys[2].startColor.r, p_sys[2].startColor.g, p_sys[2].startColor.b, var);
        p_sys[3].startColor = new Color(p_sys[3].startColor.r, p_sys[3].startColor.g, p_sys[3].startColor.b, var);
    }
}
