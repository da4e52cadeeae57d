/*
 * Places a labelled UI marker at a screen point and shows or hides it by toggling its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class PosUi2Hotspot : MonoBehaviour {

	public RectTransform hotspotTransform;
	public Text hotspotText;

	public PosUi2Hotspot () {

	}

	public void Show(Vector3 centerPoint, string text) {
		// Y is flipped against Screen.height to treat centerPoint's y as counted from the top,
		// e.g. y 100 on a 1080 screen becomes 980.
		hotspotTransform.position = new Vector3(
			centerPoint.x,
			Screen.height - centerPoint.y,
			centerPoint.z);
		hotspotText.text = text;
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
