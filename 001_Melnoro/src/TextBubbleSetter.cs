/*
 * Keeps a speech bubble sized and laid out around its text every frame. The text is a translation
 * lookup on key, reloaded when the gameplay language changes or ChangeKey is called. Update
 * measures the TextMesh text with a GUIStyle that uses the same font and size, and scales the
 * result into local units. It then moves the four corners, the connectors and the text parent
 * along x for horizontal alignment and along z for vertical alignment. Each pass keeps the other
 * axis, so the two alignments combine.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextBubbleSetter : MonoBehaviour {
	public string key;
	public GameObject bubbleCorner0, 
			bubbleCorner1, 
			bubbleCorner2, 
			bubbleCorner3, 
			bubbleConnector0, 
			bubbleConnector1, 
			bubbleConnector2, 
			bubbleConnector3, 
			textParent, 
			textObject;
	
	public Color color = Color.white;
	/// <summary>
	/// Language of the text last loaded into textObject; CheckLanguage reloads the text only when
	/// the current setting differs from this.
	/// </summary>
	private string LastLanguage = string.Empty;
	public float
			characterWidth = 0.1075f,
			characterHeight = 0.130f,
			bubbleWidth = 0.5f,
			bubbleHeight = 0.5f;
	/// <summary>
	/// Base local coordinates for the bubble edges and the text. RightX and BottomZ are private,
	/// never assigned and so stay 0: with Left alignment the right corners land at -bubbleWidth,
	/// and with Top alignment the lower corners land at +bubbleHeight.
	/// </summary>
	private float
			LeftX = 0.5f, RightX,
			TopZ = -0.5f, BottomZ,
			TextX = 0.25f,
			TextZ = -0.25f;
	
	public enum alignHorizontalEnum {Left, Right};
	public alignHorizontalEnum alignHorizontal;  
	public enum alignVerticalEnum {Top, Bottom};
	public alignVerticalEnum alignVertical;
	
	/// <summary>
	/// With wordWrap on, the bubble takes wordWrapWidth as its width and only its height is
	/// measured.
	/// </summary>
	public bool wordWrap;
	public float wordWrapWidth = 200f;
	public float scaleOffset = 0.428f;
	
	// Use this for initialization
	public void Start () {
		CheckLanguage();
	}
	
	// Update is called once per frame
	public void Update () {
		CheckLanguage();

		char[] delimiterChars = {'\n'};
		float maxLetterCount = 0;
		float lineCount = 1;
		string[] words;
		words = textObject.GetComponent<TextMesh>().text.Split(delimiterChars);
        foreach (string s in words) {
			if (s.Length > maxLetterCount) {
				maxLetterCount = s.Length;
			}
			lineCount ++;
		}
		bubbleWidth = maxLetterCount * characterWidth * -1;
		bubbleHeight = lineCount * characterHeight;
		
        TextMesh textObjectTextMesh = textObject.GetComponent<TextMesh>();

		GUIContent tempContent = new GUIContent(textObjectTextMesh.text);
		GUIStyle tempStyle = new GUIStyle();
		tempStyle.alignment = TextAnchor.MiddleCenter;
		tempStyle.font = textObjectTextMesh.font;
		tempStyle.normal.textColor = new Color(0,0,1,1);
		tempStyle.fontSize = Mathf.CeilToInt((float)textObjectTextMesh.fontSize);
        tempStyle.wordWrap = wordWrap;
		
		float minWidth = 0;
        float maxWidth = 0;

        // Without wrap, maxWidth comes back as the width of the widest unwrapped line; with wrap,
        // the width is fixed and CalcHeight wraps the text to it.
        if (wordWrap)
        {
            maxWidth = wordWrapWidth;
        }
        else
        {
            tempStyle.CalcMinMaxWidth(tempContent, out minWidth, out maxWidth);
        }

		float actualHeight = tempStyle.CalcHeight(tempContent, maxWidth);
		// GUI pixels to local units: a 200-pixel width gives 200 × 0.01 × 0.428 = 0.856.
		bubbleWidth = maxWidth * 0.01f * scaleOffset;
		bubbleHeight = actualHeight * 0.01f * scaleOffset;

		// Left keeps corners 0 and 3 at LeftX and moves corners 1 and 2 and connector 1 to RightX
		// - bubbleWidth, so the bubble grows toward negative x while the text stays at TextX.
		if(alignHorizontal.ToString().Equals("Left")) {
			// Runs only when corners 1 and 2 are assigned; corner 0, corner 3 and textParent are
			// used without a check.
			if (bubbleCorner1 && bubbleCorner2) {
				bubbleCorner0.transform.localPosition = new Vector3 (LeftX, bubbleCorner0.transform.localPosition.y, bubbleCorner0.transform.localPosition.z);
				bubbleCorner1.transform.localPosition = new Vector3 (RightX - bubbleWidth, bubbleCorner1.transform.localPosition.y, bubbleCorner1.transform.localPosition.z);
				bubbleCorner2.transform.localPosition = new Vector3 (RightX - bubbleWidth, bubbleCorner2.transform.localPosition.y, bubbleCorner2.transform.localPosition.z);
				bubbleCorner3.transform.localPosition = new Vector3 (LeftX, bubbleCorner3.transform.localPosition.y, bubbleCorner3.transform.localPosition.z);
				if (bubbleConnector1) {
					bubbleConnector1.transform.localPosition = new Vector3 (RightX - bubbleWidth, bubbleConnector1.transform.localPosition.y, bubbleConnector1.transform.localPosition.z);
				}
				textParent.transform.localPosition = new Vector3 (TextX, textParent.transform.localPosition.y, textParent.transform.localPosition.z);
			}
		}
		else if(alignHorizontal.ToString().Equals("Right")) {
			if (bubbleCorner1 && bubbleCorner2) {
				bubbleCorner0.transform.localPosition = new Vector3 (LeftX + bubbleWidth, bubbleCorner0.transform.localPosition.y, bubbleCorner0.transform.localPosition.z);
				bubbleCorner1.transform.localPosition = new Vector3 (RightX, bubbleCorner1.transform.localPosition.y, bubbleCorner1.transform.localPosition.z);
				bubbleCorner2.transform.localPosition = new Vector3 (RightX, bubbleCorner2.transform.localPosition.y, bubbleCorner2.transform.localPosition.z);
				bubbleCorner3.transform.localPosition = new Vector3 (LeftX + bubbleWidth, bubbleCorner3.transform.localPosition.y, bubbleCorner3.transform.localPosition.z);
				if (bubbleConnector3) {
					bubbleConnector3.transform.localPosition = new Vector3 (LeftX + bubbleWidth, bubbleConnector3.transform.localPosition.y, bubbleConnector3.transform.localPosition.z);
				}
				textParent.transform.localPosition = new Vector3 (TextX + bubbleWidth, textParent.transform.localPosition.y, textParent.transform.localPosition.z);
			}
		}

		// Top pins corners 0 and 1 and connector 0 at TopZ and moves corners 2 and 3 and connector
		// 2 to BottomZ + bubbleHeight; the text stays at TextZ.
		if(alignVertical.ToString().Equals("Top")) {
			if (bubbleCorner2 && bubbleCorner3) {
				bubbleCorner0.transform.localPosition = new Vector3 (bubbleCorner0.transform.localPosition.x, bubbleCorner0.transform.localPosition.y, TopZ);
				bubbleCorner1.transform.localPosition = new Vector3 (bubbleCorner1.transform.localPosition.x, bubbleCorner1.transform.localPosition.y, TopZ);
				bubbleCorner2.transform.localPosition = new Vector3 (bubbleCorner2.transform.localPosition.x, bubbleCorner2.transform.localPosition.y, BottomZ+bubbleHeight);
				bubbleCorner3.transform.localPosition = new Vector3 (bubbleCorner3.transform.localPosition.x, bubbleCorner3.transform.localPosition.y, BottomZ+bubbleHeight);
				if (bubbleConnector0) {
					bubbleConnector0.transform.localPosition = new Vector3 (bubbleConnector0.transform.localPosition.x, bubbleConnector0.transform.localPosition.y, TopZ);
				}
				if (bubbleConnector2) {
					bubbleConnector2.transform.localPosition = new Vector3 (bubbleConnector2.transform.localPosition.x, bubbleConnector2.transform.localPosition.y, BottomZ+bubbleHeight);
				}
				textParent.transform.localPosition = new Vector3 (textParent.transform.localPosition.x, textParent.transform.localPosition.y, TextZ);
			}
		}
		else {
			bubbleCorner0.transform.localPosition = new Vector3 (bubbleCorner0.transform.localPosition.x, bubbleCorner0.transform.localPosition.y, TopZ-bubbleHeight);
			bubbleCorner1.transform.localPosition = new Vector3 (bubbleCorner1.transform.localPosition.x, bubbleCorner1.transform.localPosition.y, TopZ-bubbleHeight);
			bubbleCorner2.transform.localPosition = new Vector3 (bubbleCorner2.transform.localPosition.x, bubbleCorner2.transform.localPosition.y, BottomZ);
			bubbleCorner3.transform.localPosition = new Vector3 (bubbleCorner3.transform.localPosition.x, bubbleCorner3.transform.localPosition.y, BottomZ);
			if (bubbleConnector0) {
				bubbleConnector0.transform.localPosition = new Vector3 (bubbleConnector0.transform.localPosition.x, bubbleConnector0.transform.localPosition.y, TopZ-bubbleHeight);
			}
			if (bubbleConnector2) {
				bubbleConnector2.transform.localPosition = new Vector3 (bubbleConnector2.transform.localPosition.x, bubbleConnector2.transform.localPosition.y, BottomZ);
			}
			textParent.transform.localPosition = new Vector3 (textParent.transform.localPosition.x, textParent.transform.localPosition.y, TextZ-bubbleHeight);
		}
	}
	
	/// <summary>
	/// Comparing with the stored language means the translation lookup runs only after a change,
	/// not on every frame.
	/// </summary>
	void CheckLanguage() {
		if (LastLanguage != PosPrefsManager.GetGameplayLanguage()) {
			TextMesh textMesh = textObject.GetComponent<TextMesh>();
			textMesh.text = PosTranslator.GetValue(key, key);
			LastLanguage = PosPrefsManager.GetGameplayLanguage();
		}
	}

	/// <summary>
	/// Sets the text at once and records the current language, so the next CheckLanguage does not
	/// reload it.
	/// </summary>
	public void ChangeKey(string key) {
		this.key = key;
        TextMesh textMesh = textObject.GetComponent<TextMesh>();
		textMesh.text = PosTranslator.GetValue(key, key);
		LastLanguage = PosPrefsManager.GetGameplayLanguage();
    }
}
