/*
 * A colored catcher slot at the bottom of a column that reacts to falling objects and to player
 * input. A trigger tagged "element" that carries the same entity scores: it plays a burst and a
 * bounce tween and knocks the element away. Any other entity ends the game. Select, Hover and
 * Release switch between selected, hovered and resting scale and position. Lock raises the slot
 * out of play, and while locked those three calls do nothing.
 */
using UnityEngine;
using DG.Tweening;


public class Matcher : MonoBehaviour 
{
	public element entity;
	public int column_index;

	public Color matcher_color;

	public bool locked;

    [Header("_FX_")]
    public ParticleSystem psMatch;
    public ParticleSystem psSelect;
    public Animation hole_rot;
    public SpriteRenderer srGlow;
    public SpriteRenderer srThis;
    public SpriteRenderer srHole;

    public Sprite Element_sprite;

    void Start ()
	{
		
	}

	/// <summary>
	/// A trigger tagged "empty" also counts toward scoring, through the same Check_NextScore call
	/// used for a match.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.CompareTag("empty"))
		{
			Game_Manager.instance.Check_NextScore();
		}
		
		if(col.CompareTag("element"))
		{
			Elemental elem = col.GetComponent<Elemental>();

			// Match is decided by comparing the element's entity with this slot's entity field,
			// not by color.
			if(entity == elem.entity)
			{
                psMatch.Play();

                srGlow.DOColor(new Color(matcher_color.r, matcher_color.g, matcher_color.b, 0.75f), 0.3f).OnComplete(() =>
                {
                    srGlow.DOFade(0, 0.3f);
                });

                // Dips 0.24 units below the resting y of -5.89 and comes back, taking 0.3 s in
                // all.
                transform.DOLocalMoveY(-6.13f, 0.15f).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    transform.DOLocalMoveY(-5.89f, 0.15f).SetEase(Ease.OutCubic);
                });

                // Moves the matched element 20 units down along its own axes, in its local space.
                col.transform.Translate(0, -20, 0);
				Game_Manager.instance.Check_NextScore();
				Vibro_Controller.instance.Vibrate_Medium();

				
			}
			else
			{
				Game_Manager.instance.Game_Over();
			}
		}
	}

    // ------------------------------------------------------------------------------

    public void Select()
    {
        // Every input handler returns early while locked. Lock and UnLock themselves are not
        // guarded.
        if (locked)
            return;

        // While selected, the collider is off, so no trigger (match or game over) fires until
        // Release turns it back on.
        GetComponent<Collider2D>().enabled = false;

        // Scales used by the states: 0.72 selected, 0.52 hovered, 0.57 resting.
        transform.localScale = new Vector3(0.72f, 0.72f, 0);
        psSelect.Play();
        srThis.sortingOrder = 1;
        hole_rot["hole_rotate"].speed = 4.0f;

        srHole.color = new Color(matcher_color.r, matcher_color.g, matcher_color.b, 1f);
        srGlow.color = new Color(matcher_color.r, matcher_color.g, matcher_color.b, 0.3f);
    }

    public void Hover()
    {
        if (locked)
            return;

        transform.localScale = new Vector3(0.52f, 0.52f, 0);
        // Y positions used by the states: -6.29 hovered, -5.89 resting, -5.06 locked. UnLock
        // returns the slot to resting height.
        transform.localPosition = new Vector3(transform.localPosition.x, -6.29f, 0);
    }

    public void Release()
    {
        if (locked)
            return;

        GetComponent<Collider2D>().enabled = true;

        transform.localScale = new Vector3(0.57f, 0.57f, 0);
        transform.localPosition = new Vector3(transform.localPosition.x, -5.89f, 0);
        srThis.sortingOrder = 0;
        psSelect.Stop();
        hole_rot["hole_rotate"].speed = 1.0f;

        srHole.color = new Color(matcher_color.r, matcher_color.g, matcher_color.b, 0.4f);
        srGlow.color = new Color(matcher_color.r, matcher_color.g, matcher_color.b, 0f);
    }

    public void Lock() {

        locked = true;
        transform.localPosition = new Vector3(transform.localPosition.x, -5.06f, 0);
    }

    public void UnLock() {

        locked = false;
        transform.localPosition = new Vector3(transform.localPosition.x, -5.89f, 0);
    }


    public void DoGlow() {

        // A red flash of 0.5 s in and 0.5 s out. The glow is then reset to this slot's own hue at
        // zero alpha, so later fades start from the slot's color and not red.
        srGlow.DOColor(new Color(1f, 0f, 0f, 1), 0.5f).SetEase(Ease.OutCubic).OnComplete(() => {

            srGlow.DOColor(new Color(1f, 0f, 0f, 0f), 0.5f).SetEase(Ease.OutCubic).OnComplete(() => {
                srGlow.color = new Color(matcher_color.r, matcher_color.g, matcher_color.b, 0f);

            });

        });
    }
}
