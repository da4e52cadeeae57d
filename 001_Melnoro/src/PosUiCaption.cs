using System.Collections.Generic;
using Melnoro.Ui;
using UnityEngine;

/// <summary>
/// Caption layer: subtitle and tutorial lines, each kept under its line id and drawn on a box
/// tinted by its colour, at its anchor of the GUI rect. Lines at the same anchor stack, the newest nearest the edge. Lines
/// fade in and out; they stay up while the GUI is off, since cutscenes turn it off.
/// </summary>
public class PosUiCaption : MonoBehaviour, ICaption
{
	private class Line
	{
		public string lineID;
		public string text;
		public Color color;
		public TextAnchor anchor;
		public float leftPadding;
		public bool leaveVisibleBackground;
		public float alpha;
		public bool hiding;
	}

	private const float fadeTime = 0.25f;
	private const float fontSize = 30f;
	private const float edgeMargin = 40f;
	private const float boxPadding = 10f;

	private List<Line> lines = new List<Line>();
	private UniversalFont captionFont;
	private GUIStyle captionStyle;

	/// <summary>
	/// Left (and right) margin of a line in screen pixels, not scaled; a line's own left padding
	/// adds to it.
	/// </summary>
	public virtual float GetDefaultLeftMargin()
	{
		return 100f;
	}

	public void Start()
	{
		captionFont = new UniversalFont("Fonts/SubtitleFont");
	}

	public void Display(string lineID, string text, Color color, bool instant, TextAnchor anchor)
	{
		Display(lineID, text, color, instant, anchor, 0f, false);
	}

	/// <summary>
	/// A line already up under the same id is updated in place and keeps its fade.
	/// </summary>
	public void Display(string lineID, string text, Color color, bool instant, TextAnchor anchor, float leftPadding, bool leaveVisibleBackground)
	{
		Line line = Find(lineID);
		if (line == null)
		{
			line = new Line();
			line.lineID = lineID;
			lines.Add(line);
		}
		line.text = text;
		line.color = color;
		line.anchor = anchor;
		line.leftPadding = leftPadding;
		line.leaveVisibleBackground = leaveVisibleBackground;
		line.hiding = false;
		if (instant)
		{
			line.alpha = 1f;
		}
	}

	/// <summary>
	/// A line shown with leaveVisibleBackground stays until Hide() or InstantHide().
	/// </summary>
	public void Hide(string lineID)
	{
		Line line = Find(lineID);
		if (line != null && !line.leaveVisibleBackground)
		{
			line.hiding = true;
		}
	}

	public void Hide()
	{
		foreach (Line line in lines)
		{
			line.hiding = true;
		}
	}

	public void InstantHide()
	{
		lines.Clear();
	}

	private Line Find(string lineID)
	{
		foreach (Line line in lines)
		{
			if (line.lineID == lineID)
			{
				return line;
			}
		}
		return null;
	}

	/// <summary>
	/// Fades run in real time, so a skip's fast game time does not cut them short.
	/// </summary>
	public void Update()
	{
		float step = Time.unscaledDeltaTime / fadeTime;
		for (int i = lines.Count - 1; i >= 0; i--)
		{
			Line line = lines[i];
			line.alpha = Mathf.Clamp01(line.alpha + (line.hiding ? -step : step));
			if (line.hiding && line.alpha <= 0f)
			{
				lines.RemoveAt(i);
			}
		}
	}

	public void OnGUI()
	{
		GUI.depth = 3;

		if (lines.Count == 0 || Event.current.type != EventType.Repaint)
		{
			return;
		}

		float scaleFactor = PosUiFitter.GetScaleFactor();
		Rect guiRect = PosUiFitter.GetGUIRect();

		if (captionStyle == null)
		{
			captionStyle = new GUIStyle(GUI.skin.label);
			captionStyle.wordWrap = true;
			captionStyle.normal.textColor = Color.white;
		}
		captionFont.ForSize(captionStyle, Mathf.CeilToInt(fontSize * scaleFactor * PosPrefsManager.GetFontSize()));

		// Per vertical band, how far the stack has grown from its edge (or centre).
		Dictionary<int, float> bandHeights = new Dictionary<int, float>();
		Color oldColor = GUI.color;
		Color oldBackground = GUI.backgroundColor;

		for (int i = lines.Count - 1; i >= 0; i--)
		{
			Line line = lines[i];
			int anchor = (int)line.anchor;
			int band = anchor / 3;
			int column = anchor % 3;

			float left = guiRect.x + GetDefaultLeftMargin() + line.leftPadding;
			float width = guiRect.xMax - GetDefaultLeftMargin() - left;
			GUIContent content = new GUIContent(line.text);
			captionStyle.alignment = (TextAnchor)(3 + column);
			float textHeight = captionStyle.CalcHeight(content, width - 2f * boxPadding * scaleFactor);
			float height = textHeight + 2f * boxPadding * scaleFactor;

			float stacked;
			bandHeights.TryGetValue(band, out stacked);
			float y;
			if (band == 0)
			{
				y = guiRect.y + edgeMargin * scaleFactor + stacked;
			}
			else if (band == 1)
			{
				y = guiRect.center.y - height / 2f + stacked;
			}
			else
			{
				y = guiRect.yMax - edgeMargin * scaleFactor - height - stacked;
			}
			bandHeights[band] = stacked + height;

			Rect boxRect = new Rect(left, y, width, height);
			GUI.color = new Color(1f, 1f, 1f, line.alpha);
			GUI.backgroundColor = line.color;
			GUI.Box(boxRect, GUIContent.none);
			GUI.Label(new Rect(boxRect.x + boxPadding * scaleFactor, boxRect.y + boxPadding * scaleFactor,
			                   boxRect.width - 2f * boxPadding * scaleFactor, textHeight), content, captionStyle);
		}

		GUI.color = oldColor;
		GUI.backgroundColor = oldBackground;
	}
}
