/*
 * Sets the particle renderer's sorting layer and order from the inspector fields at Start, and
 * also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleRenderOrder : MonoBehaviour
{

	public string layer_name;
	public int renderOrder;

	// Use this for initialization
	void Start ()
    {

			GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = layer_name;
			GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = renderOrder;
	}
	
}
