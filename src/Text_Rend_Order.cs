/*
 * Copies the inspector sorting layer and order onto this text mesh's renderer once at Start.
 */
using UnityEngine;

public class Text_Rend_Order : MonoBehaviour {

	public string layer;
	public int order;

	// Use this for initialization
	void Start () {

		GetComponent<TextMesh>().GetComponent<Renderer>().sortingLayerName = layer;
		GetComponent<TextMesh>().GetComponent<Renderer>().sortingOrder = order;
		
	}
	
}
