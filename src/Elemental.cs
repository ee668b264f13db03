/*
 * Drives one falling element. While move is set, it moves downward at the global speed times its
 * own move_speed, and it stands still during pause. Other code switches its visibility, resets it
 * to the top, fades its colors, regrows it and shortens its trail. Awake caches the starting scale
 * and depth that Reset_Settings restores. Start may swap in a random Spine skeleton, which mesh
 * tinting then uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Elemental : MonoBehaviour {

	public element entity;

    [Space(10)]
    [Header("_REFS_")]
    public ParticleSystem particle;
    public TrailRenderer trail;
    public Sprite self_sprite;
    public SpriteRenderer Glow;
    public Color elem_color; 

    //private variables
    SpriteRenderer sp_rend;
    MeshRenderer m_rend;

    float trail_time;

    [Space(10)]	
	public bool is_visible;

    /// <summary>
    /// Must be set before Awake, which picks the sprite or mesh renderer from it. Later branches
    /// use the renderer picked here.
    /// </summary>
    public bool is_mesh;

    public int column_index;

    float init_scale;

    Color particle_color;

    public float falling_scale;

    public bool move;
    /// <summary>
    /// Multiplies Game_Manager.speed. A negative value makes Update move the element upward.
    /// </summary>
    public float move_speed;

    float z_pos;
    float z_scale;

    [Header("                    __ROTATIONS__     ")]
    public bool semi_rotate;
    public bool full_rotate;

    [Header("     __Multiple Clones (for spine objects)__     ")]
    public bool can_change_mode;
    /// <summary>
    /// Paired by index with anim_names, which must be at least as long.
    /// </summary>
    public SkeletonDataAsset[] modes;
    SkeletonAnimation current_skel;
    public string[] anim_names;

    void Awake() {
		is_visible = true;
        if (!is_mesh) sp_rend = GetComponent<SpriteRenderer>();
        if (is_mesh)
        {
            if (GetComponent<MeshRenderer>() != null)
            {
                m_rend = GetComponent<MeshRenderer>();
            }
            else
            {
                m_rend = GetComponentInChildren<MeshRenderer>();
            }
        }
        init_scale = transform.localScale.x;
        z_pos = transform.localPosition.z;
        z_scale = transform.localScale.z;
	}

	void Start () {
        if (semi_rotate) StartCoroutine(IE_SemiRotate());
        if (full_rotate) StartCoroutine(IE_FullRotate());
        if (can_change_mode)
        {
            int rnd = Random.Range(0, modes.Length);
            // The old SkeletonAnimation is removed only at the end of the frame, so
            // IE_SetSkeletonData waits before it looks the component up again.
            Destroy(gameObject.GetComponent<SkeletonAnimation>());
            gameObject.AddComponent<SkeletonAnimation>();
            StartCoroutine(IE_SetSkeletonData(rnd));
        }

        if (Glow != null) Glow.enabled = false;
        // Stores the trail length and particle color that Reset_Settings puts back.
        trail_time = trail.time;
        if (particle != null)
        {
            particle_color = particle.startColor;
        }
	}

	void Update () {
		if ( Pause._pause )
        {
            return;
        }
        // Example: speed 5 and move_speed 0.4 give 2 units per second downward.
        if (move) transform.Translate( Vector3.down * Time.deltaTime * (Game_Manager.speed * move_speed ), Space.World );
	}

	public void Visible()
    {
        if (particle != null)
        {
            particle.Play();
            particle.enableEmission = true;
        }
		trail.enabled = true;
        if (!is_mesh) sp_rend.enabled = true;
        if (is_mesh) m_rend.enabled = true;
		// Bonus_Plasm checks is_visible when it picks a column.
		is_visible = true;
	}
    
    public IEnumerator Reset_Settings()
    {
        // Jumps back to y 14 at the cached depth and scale, shows the element and stops its own
        // movement.
        transform.position = new Vector3( 0, 14f, z_pos);
		transform.localScale = new Vector3( init_scale, init_scale, z_scale);
		Visible ();
		Reset_Colors ();
        gameObject.tag = "element";
        if (Glow != null)
        {
            Glow.enabled = false;
        }
        move = false;

        // The trail length and particle color come back only 0.3 s after the jump.
        yield return new WaitForSeconds(0.3f);

        if (particle != null)
        {
            particle.startColor = particle_color;
        }
        trail.time = trail_time;
    }

    /// <summary>
    /// Shrinks the trail time from 1 to 0 over 0.2 s; Reset_Settings restores it.
    /// </summary>
    public void Active_After_Effect()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0f,
            "time", 0.2f,
            "onupdate", "Trail_Unscale",
            "easetype", iTween.EaseType.linear
        ));
    }

    void Trail_Unscale(float var)
    {
        trail.time = var;
    }

	public void UnColoring() {
		if (!is_mesh)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
    			"from", 1.0f,
    			"to", 0.3f,
    			"time", 4f,
    			"onupdate", "Un_Color_sprite",
    			"easetype", iTween.EaseType.linear
    		));
        }

        if (is_mesh)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1.0f,
                "to", 0.3f,
                "time", 4f,
                "onupdate", "Un_Color_mesh",
                "easetype", iTween.EaseType.linear
            ));
        }
	}

	void Un_Color_sprite(float var)
    {
        // var runs from 1.0 to 0.3 over 4 s, so the sprite ends gray at 0.3 with alpha 0.9.
        sp_rend.color = new Color(var, var, var, var+0.6f);
		if (particle != null)
		{
			particle.startColor = new Color(var, var, var, var+0.6f);
		}
    }

    void Un_Color_mesh(float var)
    {
        // current_skel is null until IE_SetSkeletonData finishes, and until then only the
        // particles are tinted.
        if (current_skel != null)
        {
            current_skel.skeleton.R = var;
            current_skel.skeleton.G = var;
            current_skel.skeleton.B = var;
        }
        if (particle != null)
        {
            particle.startColor = new Color(var, var, var, var + 0.6f);
        }
    }

    public void Scaling()
    {
        // Regrows from zero to init_scale on all three axes over 6 s.
        transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", new Vector3(init_scale, init_scale, init_scale),
			"islocal",true,
			"time", 6f,
			"easetype", iTween.EaseType.linear
		));
    }

    public void Invisible() {
		if (particle != null)
		{
			particle.Stop();
			particle.enableEmission = false;
		}
		trail.enabled = false;
        if (!is_mesh) sp_rend.enabled = false;
        if (is_mesh) m_rend.enabled = false;
        is_visible = false;
    }

    IEnumerator IE_SetSkeletonData(int rnd)
    {
        yield return new WaitForSeconds(0.2f);
        SkeletonAnimation skel = GetComponent<SkeletonAnimation>();
        // rnd picks both the skeleton asset and its animation name. Reset runs again after 0.1 s,
        // before current_skel is set.
        skel.skeletonDataAsset = modes[rnd];
        skel.Reset();
        skel.AnimationName = anim_names[rnd];
        skel.loop = true;
        skel.timeScale = 2;
        yield return new WaitForSeconds(0.1f);
        skel.Reset();
        current_skel = skel;
    }

    IEnumerator IE_SemiRotate()
    {
        // iTween RotateBy counts in full turns, so -0.05 is 18 degrees. Each sway starts after 1.8
        // s, a little before the 2 s tween ends, and the coroutine restarts itself so the sway
        // never stops.
        iTween.RotateBy(gameObject, iTween.Hash(
            "z", -0.05f,
            "islocal", true,
            "time", 2f,
            "easetype", iTween.EaseType.easeInOutSine
        ));
        yield return new WaitForSeconds(1.8f);
        iTween.RotateBy(gameObject, iTween.Hash(
            "z", 0.05f,
            "islocal", true,
            "time", 2f,
            "easetype", iTween.EaseType.easeInOutSine
        ));
        yield return new WaitForSeconds(1.8f);
        StartCoroutine(IE_SemiRotate());
    }

    IEnumerator IE_FullRotate()
    {
        // One full turn every 10 s, restarted by the coroutine itself.
        iTween.RotateBy(gameObject, iTween.Hash(
           "z", -1f,
           "time", 10f,
           "easetype", iTween.EaseType.easeInOutSine
        ));
        yield return new WaitForSeconds(10);
        StartCoroutine(IE_FullRotate());
    }

    void Reset_Colors()
    {
        // Undoes the UnColoring tint, and skips the skeleton if it is not set up yet.
        if (!is_mesh) sp_rend.color = Color.white;
        if ((is_mesh) && (current_skel != null))
        {
            current_skel.skeleton.R = 1f;
            current_skel.skeleton.G = 1f;
            current_skel.skeleton.B = 1f;
        }
    }
}
