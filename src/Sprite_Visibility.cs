using UnityEngine;

/// <summary>
/// Start and OnBecameInvisible have empty bodies, so this component has no effect.
/// </summary>
public class Sprite_Visibility : MonoBehaviour
{
    private SpriteRenderer sp;

    // Use this for initialization
    void Start()
    {		
    }

	void OnBecameInvisible(){

		} 
}
