/*
 * Shows a hint notepad as a GUI overlay that Create builds only once. Show turns the cameras off,
 * loads the hint book and makes the pad visible, and Dismiss undoes this. On each OnGUI pass the
 * pad clears its hover state and draws the notepad centred and scaled. It then lists each page's
 * question under either a clickable brain icon or the page's first revealed answer. Clicks inside
 * the pad are consumed, and a click outside closes it. OnGUI reads the font and textures that
 * Start loads.
 */
using UnityEngine;
using Melnoro.Gameplay;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using Melnoro.LogicManager;

public class MelsaRixHintPad : MonoBehaviour
{
	private static MelsaRixHintPad melsaRixHintPad = null;
	
	private bool visible = false;
	private float scaleFactor = 1f;
	
	System.Collections.Generic.List<HintPage> hintBook;
	
	UniversalFont interfaceFont;
	Texture2D notepad;
	Texture2D brain;
	
	Color bloodRed = new Color(0.5f, 0f, 0f);

	public static MelsaRixHintPad Create()
	{
		if(melsaRixHintPad == null)
		{
			melsaRixHintPad = PosGuiLayers.CreateGUILayer<MelsaRixHintPad>("Rue Hint Pad");
		}
		
		return melsaRixHintPad;
	}
	
	
	public void Start()
	{
		interfaceFont = new UniversalFont("Fonts/Nunito-Regular");
		
		notepad = Resources.Load("Interfaces/HintPad/Notepad", typeof(Texture2D)) as Texture2D;
		brain = Resources.Load("Interfaces/HintPad/Brain", typeof(Texture2D)) as Texture2D;
	}
	
	
	public void OnGUI()
	{
		GUI.depth = 1;
		
		ICursorManager icm = LogicManager.InterfaceManager.CursorManager;
		// Hover is cleared on every pass, even while hidden, so a hidden pad doesn't keep the
		// GUI-hover state set.
		icm.NotifyHoverGUIExited(gameObject);
		
		if(!visible)
		{
			return;	
		}
		
		// If GUI layers are switched off while the pad is open, it closes itself so the cameras
		// are turned back on.
		if(PosGuiLayers.IsGUIOff)
		{
			Dismiss();
			return;
		}
		
		icm.NotifyHoverGUIEntered(gameObject);
		
		scaleFactor = PosUiFitter.GetScaleFactor();
		Rect fullRect = PosUiFitter.GetGUIRect();
		
		Vector3 mouseTorbenix = Event.current.mousePosition;
		bool leftMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		bool leftMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		
		float width = notepad.width*scaleFactor;
		float height = notepad.height*scaleFactor;
		
		Rect r = new Rect(fullRect.center.x-width/2f, fullRect.center.y-height/2f, width, height);
		
		GUI.DrawTexture(r, notepad);

		float spacing = 10f * scaleFactor;
		float indent = 40f * scaleFactor;
	
		// The text column starts 140 scaled units right of the notepad's edge and 60 down, and is
		// 160 units narrower than the pad, which leaves a 20-unit right margin.
		float x = r.x + 140f*scaleFactor;
		float y = r.y + 60f*scaleFactor;
		float textWidth = r.width - 160f * scaleFactor;
		
		float brainWidth = brain.width * scaleFactor;
		float brainHeight = brain.height * scaleFactor;
		
		foreach(HintPage hp in hintBook)
		{
			{
				Rect labelRect0 = DisplayLabel(x, y, hp.GetQuestionKey(), Color.black, 24f, true, textWidth);
				y += labelRect0.height;
			}
			
			// An unanswered page shows the brain icon. A release over it reveals an answer and
			// reloads the hint book. Clearing leftMouseUp stops that same release from reaching
			// the outside-click check below.
			if (hp.GetTotalRevealedAnswers() < 1)
			{				
				Rect r1 = new Rect(x, y, brainWidth, brainHeight);
				GUI.DrawTexture(r1, brain);
				
				if(r1.Contains(mouseTorbenix))
				{
					icm.EnableHoverGUIFlag(gameObject);
					
					if(leftMouseUp)
					{
						hp.RevealAnswer();
						RefreshHints();
						leftMouseUp = false;
						Event.current.Use();
					}
				}
				
				y += brainHeight + spacing;
			}	
			else
			{				
				Rect labelRect1 = DisplayLabel(x+indent, y, hp.GetRevealedAnswers()[0], bloodRed, 24f, true, textWidth - indent);
				// The row moves down by at least the brain's height, so answered and unanswered
				// rows keep the same pitch.
				y += Mathf.Max(brainHeight, labelRect1.height) + spacing;
			}
		}
		
		if(r.Contains(mouseTorbenix))
		{
			if(leftMouseUp || leftMouseDown)
			{
				Event.current.Use();
			}
		}
		else
		{
			if(leftMouseUp || leftMouseDown)
			{
				Event.current.Use();
				
				Dismiss();
			}
		}
	}
	
	public void Show()
	{
		// The guard makes repeated Show calls do nothing, so cameras are turned off once and the
		// achievement call runs only when the pad opens.
		if(!visible)
		{
			PosGuiLayers.DisableCameras();
			RefreshHints();
			visible = true;
			
			InterfaceManager.UnlockAchievement("EP3.DearJournal");
		}
	}
	
	public void Dismiss()
	{
		if(visible)
		{
			visible = false;
			PosGuiLayers.EnableCameras();
		}
	}
	
	private void RefreshHints()
	{
		hintBook = PosScript.GetHintBook();
	}
	
	private class DummyAction : IAction
	{
		public string Name { get; set; }
        public string ScriptName { get; set; }

		public DummyAction()
		{
			
		}
		
		public void Trigger()
		{
			
		}
	}
	
	 /// <summary>
	 /// Looks up the translated text, falling back to the key itself. It sizes the font by the
	 /// scale factor, rounded up, so 24 at scale 1.25 gives 30. Height is measured at the width
	 /// used, and the rect is returned so callers can stack rows.
	 /// </summary>
	 private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, bool wordWrap = false, float wordWrapWidth = 0f)
    {
        string localText = PosTranslator.GetValue(text, text);
        GUIContent guiC = new GUIContent(localText);
		GUIStyle style = new GUIStyle();
		interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize * scaleFactor));
		style.alignment = TextAnchor.UpperLeft;
        style.normal.textColor = color;
        style.wordWrap = wordWrap;

		float width = 0;
		float wordwrapWidth = 0;
		float height = 0;

		if (wordWrap)
		{
			wordwrapWidth = wordWrapWidth;
		}
		else
		{
			// Without wrapping, the label width is the style's widest single-line width.
			style.CalcMinMaxWidth(guiC, out width, out wordwrapWidth);
		}

        height = style.CalcHeight(guiC, wordwrapWidth);

		Rect labelRect = new Rect(x, y, wordwrapWidth, height);
		
		GUI.Label(labelRect, guiC, style);
		
		return labelRect;
	}
}
