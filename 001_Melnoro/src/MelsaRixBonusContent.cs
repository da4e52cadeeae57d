using UnityEngine;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;

/// <summary>
/// Full-screen bonus picture ("Interfaces/BonusContent/" + title) with its description below, over
/// every other layer; the sibling of MelsaRixBonusVideo. The exit button closes it and triggers the
/// action given to Show.
/// </summary>
public class MelsaRixBonusContent : MonoBehaviour, IBonusContent
{
	private static MelsaRixBonusContent melsaRixBonusContent = null;

	private bool visible = false;
	private IAction action;
	private string title;
	private string description;
	private Texture2D picture;

	private UniversalFont interfaceFont;
	private Texture2D exit;
	private Texture2D blackBackground;

	private const float fontSize = 28f;

	public static MelsaRixBonusContent Create()
	{
		if (melsaRixBonusContent == null)
		{
			melsaRixBonusContent = PosGuiLayers.CreateGUILayer<MelsaRixBonusContent>("Rue Bonus Content");
		}
		return melsaRixBonusContent;
	}

	public void Start()
	{
		interfaceFont = new UniversalFont("Fonts/SubtitleFont");
		exit = Resources.Load("Interfaces/BonusVideo/Exit", typeof(Texture2D)) as Texture2D;
		blackBackground = new Texture2D(1, 1);
		blackBackground.SetPixel(0, 0, Color.black);
		blackBackground.Apply();
	}

	/// <summary>
	/// Cameras are disabled only on the hidden-to-visible change, so showing the next picture
	/// does not stack.
	/// </summary>
	public void Show(IAction action, string title, string description)
	{
		if (!visible)
		{
			PosGuiLayers.DisableCameras();
			visible = true;
		}
		this.action = action;
		this.title = title;
		this.description = description;
		picture = Resources.Load("Interfaces/BonusContent/" + title, typeof(Texture2D)) as Texture2D;
		if (picture == null)
		{
			Debug.LogWarning("Missing bonus content picture " + title);
		}
	}

	/// <summary>
	/// The action is cleared before Trigger, so a Dismiss from inside it cannot run it twice.
	/// </summary>
	private void Dismiss()
	{
		if (visible)
		{
			visible = false;
			PosGuiLayers.EnableCameras();
		}
		picture = null;
		if (action != null)
		{
			IAction tempAction = action;
			action = null;
			tempAction.Trigger();
		}
	}

	public void OnGUI()
	{
		GUI.depth = -5;

		ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;
		cursorManager.NotifyHoverGUIExited(gameObject);

		if (!visible)
		{
			return;
		}

		cursorManager.NotifyHoverGUIEntered(gameObject);

		Event e = Event.current;
		float scaleFactor = PosUiFitter.GetScaleFactor();
		Rect fullRect = PosUiFitter.GetGUIRect();

		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), blackBackground);

		GUIStyle style = new GUIStyle(GUI.skin.label);
		interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize * scaleFactor));
		style.wordWrap = true;
		style.alignment = TextAnchor.UpperCenter;
		style.normal.textColor = Color.white;

		float margin = 40f * scaleFactor;
		string text = string.IsNullOrEmpty(description) ? string.Empty : PosTranslator.GetValue(description, description);
		GUIContent content = new GUIContent(text);
		float textHeight = text.Length > 0 ? style.CalcHeight(content, fullRect.width - 2f * margin) : 0f;

		// The picture keeps its aspect ratio in the room above the description.
		Rect pictureArea = new Rect(fullRect.x + margin, fullRect.y + margin, fullRect.width - 2f * margin, fullRect.height - 3f * margin - textHeight);
		if (picture != null)
		{
			float scale = Mathf.Min(pictureArea.width / picture.width, pictureArea.height / picture.height);
			float w = picture.width * scale;
			float h = picture.height * scale;
			GUI.DrawTexture(new Rect(pictureArea.center.x - w / 2f, pictureArea.center.y - h / 2f, w, h), picture);
		}
		else
		{
			GUI.Label(pictureArea, PosTranslator.GetValue(title, title), style);
		}

		if (textHeight > 0f)
		{
			GUI.Label(new Rect(fullRect.x + margin, pictureArea.yMax + margin, fullRect.width - 2f * margin, textHeight), content, style);
		}

		float exitSize = exit.width * 1.5f * scaleFactor;
		Rect exitRect = new Rect(fullRect.xMax - margin - exitSize, fullRect.y + margin / 2f, exitSize, exitSize);
		GUI.DrawTexture(exitRect, exit);

		if (exitRect.Contains(e.mousePosition))
		{
			cursorManager.EnableHoverGUIFlag(gameObject);
			if (PosGuiLayers.IsLeftMouseUp(true))
			{
				e.Use();
				Dismiss();
				return;
			}
		}

		// Nothing beneath the picture gets the mouse while it is up.
		if (e.isMouse)
		{
			e.Use();
		}
	}
}
