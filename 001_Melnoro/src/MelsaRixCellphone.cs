using System.Collections.Generic;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;

/// <summary>
/// The player's phone, opened from the menu bar: the messages of the hint giver (saved as
/// MelsaRixSaveElementsObject.hintGiver). Each question of the current hint book is a message;
/// tapping one that has no answer yet reveals its first answer. A press outside the phone closes it.
/// </summary>
public class MelsaRixCellphone : MonoBehaviour, ICellphone
{
	private static MelsaRixCellphone melsaRixCellphone = null;

	private bool visible = false;
	private List<HintPage> hintBook;

	private UniversalFont interfaceFont;
	private Texture2D phone;

	private const float fontSize = 24f;

	public static MelsaRixCellphone Create()
	{
		if (melsaRixCellphone == null)
		{
			melsaRixCellphone = PosGuiLayers.CreateGUILayer<MelsaRixCellphone>("Rue Cellphone");
		}
		return melsaRixCellphone;
	}

	public void Start()
	{
		interfaceFont = new UniversalFont("Fonts/Nunito-Regular");
		phone = Resources.Load("Interfaces/Cellphone/Cellphone", typeof(Texture2D)) as Texture2D;
	}

	/// <summary>
	/// Cameras are disabled only on the hidden-to-visible change; the messages are read again on
	/// every call.
	/// </summary>
	public void Show()
	{
		if (!visible)
		{
			PosGuiLayers.DisableCameras();
			visible = true;
		}
		hintBook = PosScript.GetHintBook();
	}

	private void Dismiss()
	{
		if (visible)
		{
			visible = false;
			PosGuiLayers.EnableCameras();
		}
	}

	/// <summary>
	/// Closes the phone.
	/// </summary>
	public void Clear()
	{
		Dismiss();
	}

	public void OnGUI()
	{
		GUI.depth = 1;

		ICursorManager icm = LogicManager.InterfaceManager.CursorManager;
		// As on the hint pad, the hover is cleared every pass and taken again only while visible.
		icm.NotifyHoverGUIExited(gameObject);

		if (!visible)
		{
			return;
		}

		// Switched-off GUI layers close the phone, so the cameras come back on.
		if (PosGuiLayers.IsGUIOff)
		{
			Dismiss();
			return;
		}

		icm.NotifyHoverGUIEntered(gameObject);

		float scaleFactor = PosUiFitter.GetScaleFactor();
		Rect fullRect = PosUiFitter.GetGUIRect();
		Vector2 mousePos = Event.current.mousePosition;
		bool leftMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		bool leftMouseUp = PosGuiLayers.IsLeftMouseUp(true);

		float width = phone.width * scaleFactor;
		float height = phone.height * scaleFactor;
		Rect phoneRect = new Rect(fullRect.center.x - width / 2f, fullRect.center.y - height / 2f, width, height);
		GUI.DrawTexture(phoneRect, phone);

		string hintGiver = (LogicManager.InterfaceManager.CustomSaveElements as MelsaRixSaveElements).SaveElements.hintGiver;

		float x = phoneRect.x + 40f * scaleFactor;
		float y = phoneRect.y + 100f * scaleFactor;
		float textWidth = phoneRect.width - 80f * scaleFactor;
		float spacing = 12f * scaleFactor;

		y += DisplayLabel(x, y, PosTranslator.GetValue(hintGiver, hintGiver), Color.white, fontSize * 1.25f, textWidth).height + spacing;

		foreach (HintPage hp in hintBook)
		{
			if (y >= phoneRect.yMax - 60f * scaleFactor)
			{
				break;
			}

			Rect questionRect = DisplayLabel(x, y, PosTranslator.GetValue(hp.GetQuestionKey()), Color.white, fontSize, textWidth);
			y += questionRect.height;

			if (hp.GetTotalRevealedAnswers() < 1)
			{
				Rect revealRect = DisplayLabel(x, y, PosTranslator.GetValue("GUI_Cellphone_AskForHint", "Ask " + hintGiver), Color.yellow, fontSize, textWidth);
				if (revealRect.Contains(mousePos))
				{
					icm.EnableHoverGUIFlag(gameObject);
					if (leftMouseUp)
					{
						hp.RevealAnswer();
						leftMouseUp = false;
						Event.current.Use();
					}
				}
				y += revealRect.height + spacing;
			}
			else
			{
				Rect answerRect = DisplayLabel(x + 20f * scaleFactor, y, hintGiver + ": " + PosTranslator.GetValue(hp.GetRevealedAnswers()[0]), Color.green, fontSize, textWidth - 20f * scaleFactor);
				y += answerRect.height + spacing;
			}
		}

		// Presses inside the phone never reach the game; one outside closes it.
		if (leftMouseUp || leftMouseDown)
		{
			Event.current.Use();
			if (!phoneRect.Contains(mousePos))
			{
				Dismiss();
			}
		}
	}

	private Rect DisplayLabel(float x, float y, string text, Color color, float size, float width)
	{
		GUIStyle style = new GUIStyle(GUI.skin.label);
		interfaceFont.ForSize(style, Mathf.CeilToInt(size * PosUiFitter.GetScaleFactor() * PosPrefsManager.GetFontSize()));
		style.wordWrap = true;
		style.normal.textColor = color;
		GUIContent content = new GUIContent(text);
		Rect r = new Rect(x, y, width, style.CalcHeight(content, width));
		GUI.Label(r, content, style);
		return r;
	}
}
