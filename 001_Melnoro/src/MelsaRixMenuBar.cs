/*
 * Draws a row of icon buttons along the top-left of the screen on each GUI pass. The textures are
 * drawn for a 1080-pixel-high screen and scaled to the real one. Hovers and clicks turn into calls
 * on the interface manager, the hint pad and the cellphone, or into static flags. Create makes a
 * single instance and attaches a 2D AudioSource for the notification and commentary sounds. Start
 * loads the textures once, Update runs the blink and glow timers, and LateUpdate latches the
 * static director's-cut flags that OnGUI reads. Commentary mode is switched by the reveal button
 * or the comma key, and it turns a grayscale effect and particle cameras on and off.
 */
using System;
using UnityEngine;

public class MelsaRixMenuBar : MonoBehaviour, Melnoro.Ui.IMenuBar
{
	private bool visible = true;
	/// <summary>
	/// Seconds of blinking left: BlinkCellphone sets it to 10 and Update counts it down to 0.
	/// </summary>
	private float cellphoneBlinkTime = 0f;
	/// <summary>
	/// Copy of hasUnseenDC taken in LateUpdate; OnGUI reads this copy because hasUnseenDC is
	/// cleared right after copying.
	/// </summary>
	private static bool lastUnseenDC;
	/// <summary>
	/// Cleared in every LateUpdate, so it only affects the bar if it is set to true again during
	/// each frame.
	/// </summary>
	public static bool hasUnseenDC = false;
	/// <summary>
	/// Latched into lastAnyDC and cleared each frame like hasUnseenDC; while the latched value is
	/// false, the reveal button cannot turn commentary on.
	/// </summary>
	public static bool hasAnyDC;
	private static bool lastAnyDC;
	public bool Locked { get; set; }
	public string ActiveAction { get; set; }

	private static MelsaRixMenuBar melsaRixMenuBar;
	private Texture2D mainMenuOpaque, mainMenuTrans;
	private Texture2D cellphoneOpaque, cellphoneTrans;
	private Texture2D hotspotsOpaque, hotspotsTrans;
	private Texture2D hintpadOpaque, hintpadTrans;
	private Texture2D trustOpaque, trustTrans;
	private Texture2D bonusOpaque, bonusTrans, bonusOrangeOpaque, bonusOrangeTrans;
	private Texture2D bonusGlow;
	private AudioSource sfxAudioSource;
	private AudioClip notificationSFX;
	private AudioClip enterCommentarySFX, exitCommentarySFX;
	/// <summary>
	/// glowTimeStep runs from 0 to 1 over glowDuration seconds, and glowSize is recomputed from it
	/// on each GUI pass.
	/// </summary>
	private float glowSize = 0.5f, glowDuration = 2.0f, glowTimeStep;
    private float updateInterval = 0.5f;
    private float accumulatedTime;
    private float accumulatedFrames;
    private float timeLeft = 0.5f;
    private GUIStyle fpsStyle;
    private GUIContent fpsContent = new GUIContent();

	public static MelsaRixMenuBar Create()
	{
		// Only the first call builds the GUI layer and the audio source; later calls return the
		// same instance.
		if (melsaRixMenuBar == null)
		{
			melsaRixMenuBar = PosGuiLayers.CreateGUILayer<MelsaRixMenuBar>("Rue Menu Bar");

			melsaRixMenuBar.sfxAudioSource = melsaRixMenuBar.gameObject.AddComponent<AudioSource>();
			melsaRixMenuBar.sfxAudioSource.minDistance = 400.0f;
			melsaRixMenuBar.sfxAudioSource.spatialBlend = 0.0f; // 2D sound, forced
		}
		return melsaRixMenuBar;
	}

	/// <summary>
	/// The animated argument is not used, so visibility changes at once; a hidden bar still runs
	/// the per-pass resets in OnGUI before returning.
	/// </summary>
	public void SetVisible(bool visible, bool animated)
	{
		this.visible = visible;
	}

	public void Start()
	{
		mainMenuOpaque = Resources.Load("Interfaces/MenuBar/MainMenu_Opaque", typeof(Texture2D)) as Texture2D;
		mainMenuTrans = Resources.Load("Interfaces/MenuBar/MainMenu_Trans", typeof(Texture2D)) as Texture2D;
		cellphoneOpaque = Resources.Load("Interfaces/MenuBar/Cellphone_Opaque", typeof(Texture2D)) as Texture2D;
		cellphoneTrans = Resources.Load("Interfaces/MenuBar/Cellphone_Trans", typeof(Texture2D)) as Texture2D;
		hotspotsOpaque = Resources.Load("Interfaces/MenuBar/Hotspots_Opaque", typeof(Texture2D)) as Texture2D;
		hotspotsTrans = Resources.Load("Interfaces/MenuBar/Hotspots_Trans", typeof(Texture2D)) as Texture2D;
		hintpadOpaque = Resources.Load("Interfaces/MenuBar/Hintpad_Opaque", typeof(Texture2D)) as Texture2D;
		hintpadTrans = Resources.Load("Interfaces/MenuBar/Hintpad_Trans", typeof(Texture2D)) as Texture2D;
		trustOpaque = Resources.Load("Interfaces/MenuBar/Trust_Opaque", typeof(Texture2D)) as Texture2D;
		trustTrans = Resources.Load("Interfaces/MenuBar/Trust_Trans", typeof(Texture2D)) as Texture2D;
		
		// The bonus textures load only if director's cut is on when Start runs; otherwise
		// bonusOpaque stays null and the reveal button keeps a zero-size rect in OnGUI.
		if (MelsaRixMainMenu.directorsCutOn)
		{
			bonusOpaque = Resources.Load("Interfaces/MenuBar/DirectorCutHotSpot_Active", typeof(Texture2D)) as Texture2D;
			bonusTrans = Resources.Load("Interfaces/MenuBar/DirectorCutHotSpot_Default", typeof(Texture2D)) as Texture2D;
			bonusOrangeOpaque = Resources.Load("Interfaces/MenuBar/DirectorCutHotSpot_ActiveOrange", typeof(Texture2D)) as Texture2D;
			bonusOrangeTrans = Resources.Load("Interfaces/MenuBar/DirectorCutHotSpot_DefaultOrange", typeof(Texture2D)) as Texture2D;
			bonusGlow = Resources.Load("Interfaces/MenuBar/DirectorCutHotSpot_Glow", typeof(Texture2D)) as Texture2D;
		}
		
		notificationSFX = Resources.Load("Audio/SFX/Common/menubar_notification") as AudioClip;
		enterCommentarySFX = Resources.Load("Audio/SFX/Common/cog_dc_IN_v2") as AudioClip;
		exitCommentarySFX = Resources.Load("Audio/SFX/Common/cog_dc_OUT_v2") as AudioClip;
	}

	public void BlinkCellphone()
	{
		// The blink lasts 10 seconds of Time.deltaTime as counted in Update, while the
		// notification sound plays once.
		cellphoneBlinkTime = 10f;
		
		// Volume is read from the prefs on each call, so a changed SFX setting applies to the next
		// sound.
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = notificationSFX;
		sfxAudioSource.Play();
	}

	private class DummyAction : Melnoro.Gameplay.IAction
	{
		public string Name { get; set; }
		public string ScriptName { get; set; }
		public void Trigger() { }
	}

	public void OnGUI()
	{
		// Set Depth
		GUI.depth = 2;
		
		// This runs before the visibility check, so the grayscale effect follows commentary mode
		// even while the bar is hidden.
		if (MelsaRixMainMenu.directorsCutOn)
			UpdateCameraEffects();
		
		if (MelsaRixMainMenu.commentaryModeOn)
		{
			// Commentary mode is left when a GUI layer is busy or the cognition bar is out of
			// Selection mode.
			if (PosGuiLayers.IsBusy || (Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).CognitionBar.CurrentCognitionMode != Melnoro.Ui.Rue.CognitionMode.Selection)
			{
				ToggleCommentary();
				// ToggleCommentary clears SpecialSelectionMode on exit; this sets it again while
				// the cognition bar is still outside Selection mode.
				if ((Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).CognitionBar.CurrentCognitionMode != Melnoro.Ui.Rue.CognitionMode.Selection)
					PosGuiLayers.SpecialSelectionMode = true;
			}
		}
		
		// Both flags are per pass: they are reset here and set to true below only while the left
		// button is held over the hotspot or trust icon.
		PosGuiLayers.HotspotTriggerOverride = false;
		MelsaRixCognitionBar.ShowTrust = false;
		
		Melnoro.Ui.ICursorManager cursorManager = Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager;
		
		// Hover is released before the visibility check, so a hidden bar does not keep the
		// GUI-hover state.
		cursorManager.NotifyHoverGUIExited(gameObject);
		
		// When a GUI is open, hover and clicks are blocked on every button, but the buttons are
		// still drawn in their transparent state.
		bool gameBusy = Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen();
		
		if (!visible || PosGuiLayers.IsGUIOff || PosGuiLayers.HideOverlayGUI) return;
		
		// Example: a 720-pixel-high screen gives 0.667, so a 150-pixel-wide texture is drawn 100
		// pixels wide.
		float guiResize = (float)Screen.height / 1080.0f;
		
		Rect mainButtonArea = new Rect(0f, 0f, mainMenuOpaque.width * guiResize, mainMenuOpaque.height * guiResize);
		// The buttons sit side by side, with each x starting at the right edge of the previous
		// rect.
		Rect phoneButtonArea = new Rect(mainButtonArea.width, 0f, cellphoneOpaque.width * guiResize, cellphoneOpaque.height * guiResize);
		Rect hotspotButtonArea = new Rect(phoneButtonArea.x + phoneButtonArea.width, 0f, hotspotsOpaque.width * guiResize, hotspotsOpaque.height * guiResize);
		
		Vector3 mousePos = Event.current.mousePosition;
		bool leftMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		bool leftMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		bool leftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		bool hovering = false;
		float endX = hotspotButtonArea.xMax;
		
		// Main Menu
		if (!gameBusy && mainButtonArea.Contains(mousePos) && !PosGuiLayers.SpecialSelectionMode && (Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).CognitionBar.CurrentCognitionMode == Melnoro.Ui.Rue.CognitionMode.Selection)
		{
			// The main menu needs no special selection mode and a cognition bar in Selection mode;
			// it opens on mouse-up, while the hotspot and trust buttons react while the button is
			// held.
			cursorManager.NotifyHoverGUIEntered(gameObject, true);
			cursorManager.EnableHoverGUIFlag(gameObject);
			GUI.DrawTexture(mainButtonArea, mainMenuOpaque);
			
			hovering = true;
			
			if (leftMouseUp)
			{
				Melnoro.LogicManager.LogicManager.InterfaceManager.MainMenu.Show(false);
			}
		}
		else
			GUI.DrawTexture(mainButtonArea, mainMenuTrans);
			
		// Cellphone
		if (PosScript.GetGlobalBool("Global_PlayerIsCordelia"))
		{
			// With Global_PlayerIsCordelia set, the phone slot shows the hint pad textures
			// instead, but the rect keeps the cellphone texture's size.
			if (!gameBusy && phoneButtonArea.Contains(mousePos) && !MelsaRixMainMenu.commentaryModeOn)
			{
				cursorManager.NotifyHoverGUIEntered(gameObject, true);
				cursorManager.EnableHoverGUIFlag(gameObject);
				GUI.DrawTexture(phoneButtonArea, hintpadOpaque);
				
				hovering = true;
				
				if (leftMouseUp)
				{
					MelsaRixHintPad.Create().Show();
				}
			}
			else
				GUI.DrawTexture(phoneButtonArea, hintpadTrans);
		}
		else
		{
			if (!gameBusy && phoneButtonArea.Contains(mousePos) && !MelsaRixMainMenu.commentaryModeOn)
			{
				cursorManager.NotifyHoverGUIEntered(gameObject, true);
				cursorManager.EnableHoverGUIFlag(gameObject);
				GUI.DrawTexture(phoneButtonArea, cellphoneOpaque);
				
				hovering = true;
				
				if (leftMouseUp)
				{
					(Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).Cellphone.Show();
				}
			}
			else if (cellphoneBlinkTime > 0f)
			{
				// Blink
				float timeBlink = Mathf.Clamp01((Mathf.Sin(Time.realtimeSinceStartup * 2.0f) * 0.5f + 0.5f) * 0.5f + 0.5f);
				// The alpha above maps sin from -1..1 to 0..1 and then to 0.5..1, so the opaque
				// icon pulses between half and full opacity with a period of about 3.14 s.
				Color oldColor = GUI.color;
				
				GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, timeBlink);
				GUI.DrawTexture(phoneButtonArea, cellphoneOpaque);
				
				// GUI.color is restored so that later draws are not faded.
				GUI.color = oldColor;
			}
			else
				GUI.DrawTexture(phoneButtonArea, cellphoneTrans);
		}
		
		// Hotspots
		if (!gameBusy && hotspotButtonArea.Contains(mousePos))
		{
			cursorManager.NotifyHoverGUIEntered(gameObject, true);
			cursorManager.EnableHoverGUIFlag(gameObject);
			GUI.DrawTexture(hotspotButtonArea, hotspotsOpaque);
			
			hovering = true;
			
			if (leftMouseHeldDown)
			{
				// HotspotTriggerOverride stays true only for passes in which the button is held
				// over this icon, because it is reset at the top of OnGUI.
				PosGuiLayers.HotspotTriggerOverride = true;
			}
		}
		else
			GUI.DrawTexture(hotspotButtonArea, hotspotsTrans);
		
		// DC reveal button
		Rect revealButtonArea = new Rect(0f, 0f, 0f, 0f);
		
		// Trust
		if (trustOpaque != null)
		{
			// The trust button appears only if its texture loaded; the reveal button goes after
			// it, or right after the hotspot button when there is no trust texture.
			Rect trustButtonArea = new Rect(hotspotButtonArea.x + hotspotButtonArea.width, 0f, trustOpaque.width * guiResize, trustOpaque.height * guiResize);
			
			if (bonusOpaque != null)
			{
				// The reveal button sits 10 scaled pixels lower than the other buttons.
				revealButtonArea = new Rect(trustButtonArea.x + trustButtonArea.width, 10f * guiResize, bonusOpaque.width * guiResize, bonusOpaque.height * guiResize);
			}
			
			if (!gameBusy && !MelsaRixMainMenu.commentaryModeOn && trustButtonArea.Contains(mousePos))
			{
				cursorManager.NotifyHoverGUIEntered(gameObject, true);
				cursorManager.EnableHoverGUIFlag(gameObject);
				GUI.DrawTexture(trustButtonArea, trustOpaque);
				
				hovering = true;
				
				if (leftMouseHeldDown)
				{
					MelsaRixCognitionBar.ShowTrust = true;
				}
			}
			else
				GUI.DrawTexture(trustButtonArea, trustTrans);
				
			endX = trustButtonArea.xMax;
		}
		else
		{
			if (bonusOpaque != null)
			{
				revealButtonArea = new Rect(hotspotButtonArea.x + hotspotButtonArea.width, 10f * guiResize, bonusOpaque.width * guiResize, bonusOpaque.height * guiResize);
			}
		}
		
		// The reveal button and the comma shortcut exist only with director's cut on and the
		// gameplay commentary pref enabled.
		if (MelsaRixMainMenu.directorsCutOn && PosPrefsManager.GetGameplayCommentary())
		{
			// Glow Scale
			glowSize = -Mathf.Pow(glowTimeStep*2.0f-1.0f, 2) + 1;
			
			// Catch the keycode in a non-TextField context. Also see https://answers.unity.com/questions/236637/any-way-to-handle-keyevents-globally-and-never-las.html
			Event evt = Event.current;
			// Toggling on KeyUp gives one toggle per press, and Use consumes the event so later
			// GUI code does not also act on it.
			if (evt.isKey && evt.type == EventType.KeyUp && evt.keyCode == KeyCode.Comma)
			{
				ToggleCommentary();
				evt.Use();
			}
			
			Texture2D oldTexture = bonusOpaque;
			Texture2D oldTransTexture = bonusTrans;
			
			// The orange textures mark unseen commentary, as latched in LateUpdate.
			if (lastUnseenDC)
			{
				oldTexture = bonusOrangeOpaque;
				oldTransTexture = bonusOrangeTrans;
			}
			
			if (!gameBusy && revealButtonArea.Contains(mousePos) && (Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).CognitionBar.CurrentCognitionMode == Melnoro.Ui.Rue.CognitionMode.Selection)
			{
				cursorManager.NotifyHoverGUIEntered(gameObject, true);
				cursorManager.EnableHoverGUIFlag(gameObject);
				
				if (lastUnseenDC)
				{
					// Draw the glow behind the hover sprite
					float w = bonusGlow.width * guiResize * glowSize;
					float h = bonusGlow.height * guiResize * glowSize;
					// The glow is centred on the reveal rect and scaled by glowSize; for example,
					// a 200-pixel glow at a scale of 1 with glowSize 0.75 becomes a 150x150 rect.
					Rect glowButtonArea = new Rect(revealButtonArea.center.x - w/2.0f, revealButtonArea.center.y - h/2.0f, w, h);
					GUI.DrawTexture(glowButtonArea, bonusGlow);
					GUI.DrawTexture(revealButtonArea, oldTexture);
				}
				else
				{
					GUI.DrawTexture(revealButtonArea, oldTexture);
				}
				
				hovering = true;
				
				if (leftMouseUp)
				{
					// A click can always turn commentary off, but it can only turn it on while
					// lastAnyDC is true.
					if  (MelsaRixMainMenu.commentaryModeOn || lastAnyDC)
						ToggleCommentary();
				}
			}
			else
			{
				GUI.DrawTexture(revealButtonArea, oldTransTexture);
				// Resetting the step makes the glow grow again from zero size on each new hover.
				glowTimeStep = 0.0f;
			}
				
			endX = revealButtonArea.xMax;
		}
		
		// Mouse down and up over any button are consumed so they are not handled again by later
		// GUI code.
		if (hovering)
			if (leftMouseUp || leftMouseDown)
				Event.current.Use();
	}
	
	private void PlayAudioClip(AudioClip audioClip)
	{
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	public void Update()
	{
		// Clamped so the countdown stops at 0 instead of going negative.
		cellphoneBlinkTime = Mathf.Max(cellphoneBlinkTime - Time.deltaTime, 0f);
		
		// With glowDuration 2 the step grows by 0.5 per second and wraps to 0, giving a 2-second
		// cycle.
		glowTimeStep += Time.deltaTime * (1.0f/glowDuration);
		if (glowTimeStep >= 1.0f) glowTimeStep = 0.0f;
	}

	public void LateUpdate()
	{
		// Unity runs Update, then LateUpdate, then OnGUI in a frame, so OnGUI sees flags raised
		// earlier in the same frame; clearing them means each must be raised again every frame.
		lastUnseenDC = hasUnseenDC;
		hasUnseenDC = false;
		
		lastAnyDC = hasAnyDC;
		hasAnyDC = false;
	}
	
	private void UpdateCameraEffects()
	{
		// The grayscale effect is on only when both commentary mode and the gameplay commentary
		// pref are on.
		if (MelsaRixMainMenu.commentaryModeOn && PosPrefsManager.GetGameplayCommentary())
			EnableCameraEffects();
		else
			DisableCameraEffects();
	}
	
	private void EnableCameraEffects()
	{
		Camera mainCamera = Camera.main;
		if (mainCamera == null)
			return;
		
		GrayscaleEffect grayscaleEffect = mainCamera.GetComponent<GrayscaleEffect>();
		// The first time on a camera, this adds the effect and copies its shader, ramp texture and
		// ramp offset from the GrayscaleEffect on the object named BlackBarCamera, which must
		// exist.
		if (grayscaleEffect == null)
		{
			Camera blackBarCamera = GameObject.Find("BlackBarCamera").GetComponent<Camera>();
			
			grayscaleEffect = mainCamera.gameObject.AddComponent<GrayscaleEffect>();
			
			grayscaleEffect.shader = blackBarCamera.GetComponent<GrayscaleEffect>().shader;
			grayscaleEffect.textureRamp = blackBarCamera.GetComponent<GrayscaleEffect>().textureRamp;
			grayscaleEffect.rampOffset = blackBarCamera.GetComponent<GrayscaleEffect>().rampOffset;
		}
		
		// Later calls only re-enable the component that was already added.
		grayscaleEffect.enabled = true;
	}
	
	private void DisableCameraEffects()
	{
		Camera mainCamera = Camera.main;
		// Check null first, because scenes in VD sometimes don't have a main camera
		if (mainCamera == null)
		{
			return;
		}
		
		// Leave the filters of a security camera alone
		if (mainCamera.GetComponent<SecurityCamera>() != null)
		{
			return;
		}
		
		GrayscaleEffect grayscaleEffect = mainCamera.GetComponent<GrayscaleEffect>();
		if (grayscaleEffect != null)
		{
			grayscaleEffect.enabled = false;
		}
	}
	
	private void ToggleCommentary()
	{
		if (!MelsaRixMainMenu.commentaryModeOn)
		{
			MelsaRixMainMenu.commentaryModeOn = true;
			PlayAudioClip(enterCommentarySFX);
			// In a DC closeup the inset particle camera is used; otherwise the main particle
			// camera is enabled only when not in a closeup and DC particles are not hidden.
			if (PosScript.GetGlobalBool("DCInCloseup"))
			{
				GameObject particleCameraInset = GameObject.Find("MainCameraDCParticlesInsetPrefab");
				if (particleCameraInset != null)
					particleCameraInset.GetComponent<Camera>().enabled = true;
			}
			else if (!PosScript.GetGlobalBool("InCloseup") && !PosScript.GetGlobalBool("HideDCParticles"))
			{
				GameObject particleCamera = GameObject.Find("MainCameraDCParticlesPrefab");
				if (particleCamera != null)
					particleCamera.GetComponent<Camera>().enabled = true;
			}
			
			// SpecialSelectionMode follows commentary mode in both branches.
			PosGuiLayers.SpecialSelectionMode = true;
		}
		else
		{
			MelsaRixMainMenu.commentaryModeOn = false;
			PlayAudioClip(exitCommentarySFX);
			// Exiting disables both particle cameras whichever one was on, and skips any that are
			// not found.
			GameObject particleCamera = GameObject.Find("MainCameraDCParticlesPrefab");
			if (particleCamera != null)
				particleCamera.GetComponent<Camera>().enabled = false;
			GameObject particleCameraInset = GameObject.Find("MainCameraDCParticlesInsetPrefab");
			if (particleCameraInset != null)
				particleCameraInset.GetComponent<Camera>().enabled = false;
			
			PosGuiLayers.SpecialSelectionMode = false;
		}
	}
}
