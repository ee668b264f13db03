using UnityEngine;

// Base of every level background: two sprite groups, falling stars, reset and scrolling.
public abstract class Background_Base : MonoBehaviour
{
    public bool move;
    [HideInInspector] public Transform fall_star_1, fall_star_2;
    public SpriteRenderer[] group_1_sprites, group_2_sprites;

    public void Group_1_Sprites(bool b)
    {
        foreach (SpriteRenderer s in group_1_sprites) s.enabled = b;
    }

    public void Group_2_Sprites(bool b)
    {
        foreach (SpriteRenderer s in group_2_sprites) s.enabled = b;
    }

    public abstract void Reset();
    public abstract void Move(bool b);
}
