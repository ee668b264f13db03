/*
 * Stretches this object's sprite at Start to cover the main orthographic camera's view on both
 * axes.
 */
using UnityEngine;

public class sprite_rescale : MonoBehaviour
{
	void Start ()
	{
		ResizeSpriteToScreen (gameObject, Camera.main, 1, 1);
	}


	void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
	{       
		SpriteRenderer mysprite = theSprite.GetComponent<SpriteRenderer>();

		// Resetting the scale first means an axis whose fit argument is 0 ends at scale 1, not at
		// some earlier value.
		theSprite.transform.localScale = Vector3.one;
		float width = mysprite.sprite.bounds.size.x;
		float height = mysprite.sprite.bounds.size.y;

		float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);
		// An orthographic size of 5 gives a 10-unit view height. On a 1080x1920 screen the width
		// is then 10 / 1920 × 1080 = 5.625 units.
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

		// The fit argument divides the result, so 1 fills the axis and 2 covers half of it.
		if (fitToScreenWidth != 0)
			theSprite.transform.localScale = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
		if (fitToScreenHeight != 0)
			theSprite.transform.localScale = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
	}
}
