/*
 * Scrolls a background scene. While the inherited move flag is set, FixedUpdate slides the object
 * left, and optionally up, at 0.7 units per second, and it spins six windmills at fixed rates
 * either way. A coroutine that restarts itself moves two falling-star transforms to random points.
 * Reset puts back the saved positions, flags and sprite groups, and restarts the sun and copter
 * resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Back_Platform : Background_Base
{
    public bool move_down;
    public bool move_left;

    public Transform border_a;
    public Transform border_down;
    public Transform camera_border;

    public Transform group_a;
    public Transform group_b;

    public Animation mayak;
    public Transform stars;

    public Transform star_spawn;
    public Transform bird_spawn;
    public GameObject bird_a_pref;

    public Transform[] waves;
    public Transform[] wind_mills;

    public sun _sun;
    public copter c1;
    public copter c2;
    public copter c3;

    public Vector3 init_pos;
    Vector3 init_gr_a;
    Vector3 init_gr_b;

       // Use this for initialization
    void Start ()
    {
        move = false;
        move_down = false;
        move_left = true;

        mayak["mayak"].speed = 0.85f;

        Group_1_Sprites(true);
        Group_2_Sprites(false);

        transform.position = init_pos;
        
        fall_star_1 = GameObject.Find("fall_star_a").transform;
        fall_star_2 = GameObject.Find("fall_star_b").transform;
        StartCoroutine(falling_star());

        // Reset relies on these saved positions, so if Reset ran before Start the groups would go
        // to the zero vector.
        init_gr_a = group_a.localPosition;
        init_gr_b = group_b.localPosition;
    }

    void FixedUpdate()
    {
        if (move)
        {
            if (move_left)
                transform.Translate(Time.deltaTime * -0.7f, 0f, 0f, Space.World);
            if (move_down)
                transform.Translate(0f, Time.deltaTime * 0.7f, 0f, Space.World);
        }

        // Rates are in degrees per second about local z, and indices 0 to 5 require at least six
        // entries.
        wind_mills[0].Rotate(new Vector3(0, 0, Time.deltaTime * 10), Space.Self);
        wind_mills[1].Rotate(new Vector3(0, 0, Time.deltaTime * 25), Space.Self);
        wind_mills[2].Rotate(new Vector3(0, 0, Time.deltaTime * 50), Space.Self);
        wind_mills[3].Rotate(new Vector3(0, 0, Time.deltaTime * 60), Space.Self);
        wind_mills[4].Rotate(new Vector3(0, 0, Time.deltaTime * 60), Space.Self);
        wind_mills[5].Rotate(new Vector3(0, 0, Time.deltaTime * 55), Space.Self);
    }

    IEnumerator falling_star()
    {
        // The integer Random.Range excludes its maximum, so the wait is 2 or 3 seconds and the
        // offset on 82 is -10 to 6.
        int rnd = Random.Range(2, 4);
        yield return new WaitForSeconds(rnd);

        int rnd_dist = Random.Range(-10, 7);
        Vector3 new_point = new Vector3(star_spawn.position.x + rnd_dist, star_spawn.position.y, 0.0f);

        fall_star_1.position = new_point;
        // Range(1, 2) always yields 1, so the second star follows one second later at the same
        // point.
        rnd = Random.Range(1, 2);

        yield return new WaitForSeconds(rnd);
        fall_star_2.position = new_point;

        // A fresh coroutine starts each cycle, so the stars repeat until the object stops.
        StartCoroutine(falling_star());
    }

    public override void Reset()
    {
        StartCoroutine(_sun.Reset(0.0f));
        StartCoroutine(c1.Reset(0.0f));
        StartCoroutine(c2.Reset(0.0f));
        StartCoroutine(c3.Reset(0.0f));

        transform.position = init_pos;
        group_a.localPosition = init_gr_a;
        group_b.localPosition = init_gr_b;

        move_down = false;
        move_left = true;

        Group_1_Sprites(true);
        Group_2_Sprites(false);
    }

    public override void Move(bool b)
    {
        move = b;
    }

}
