/*
 * Adjusts the canvas layout once at Start to the screen's height-to-width ratio. Each ratio band
 * sets its own reference resolution and anchored positions for the score panel, plasma and back
 * elements, plus a local position for the levels header. A ratio that falls in no band keeps the
 * values set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Canvas_Scaler : MonoBehaviour
{
    private CanvasScaler _canvas_scaler;
	public RectTransform score_ui; 
	public RectTransform back;
	public RectTransform plasma;
    public Transform levels_header;

    void Start()
    {
        _canvas_scaler = GetComponent<CanvasScaler>();

		// Height over width, so a portrait 1080x1920 screen gives 1.777 and falls in the 1.7 to
		// 1.8 band.
		float ratio = (float)Screen.height / Screen.width;
		Debug.Log(ratio);
		// 1.312, 1.500, 1.592, 1.777

		if (ratio > 1.25f && ratio < 1.4f) {
			_canvas_scaler.referenceResolution = new Vector2(1023, 600);
			score_ui.anchoredPosition = new Vector3 (0, -396, 0);
			plasma.anchoredPosition = new Vector3 (-13, -800, 0);
			back.anchoredPosition = new Vector3 (286, -798, 0);
            levels_header.localPosition = new Vector3(0, 7.03f, 0);

		} else if (ratio > 1.4f && ratio < 1.55f) {
			_canvas_scaler.referenceResolution = new Vector2(895, 600);
			score_ui.anchoredPosition = new Vector3 (0, -399, 0);
			plasma.anchoredPosition = new Vector3 (-13, -800, 0);
			back.anchoredPosition = new Vector3 (286, -793, 0);
            levels_header.localPosition = new Vector3(0, 7.03f, 0);

		} else if (ratio > 1.65f && ratio < 1.7f) {
			score_ui.anchoredPosition = new Vector3 (0, -424, 0);

		} else if (ratio > 1.7f && ratio < 1.8f) {
			plasma.anchoredPosition = new Vector3 (-13, -821, 0);
			back.anchoredPosition = new Vector3 (286, -820, 0);

		} else if (ratio >= 1.59f && ratio < 1.65f) {
			// For example, 1620x2592 gives 1.6 and lands in this band.
			_canvas_scaler.referenceResolution = new Vector2(837, 600);
            levels_header.localPosition = new Vector3(0, 7.08f, 0);
			plasma.anchoredPosition = new Vector3 (-13, -802, 0);
			back.anchoredPosition = new Vector3 (286, -795, 0);
		}
	}
}
