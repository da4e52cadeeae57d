using UnityEngine;
using System;
using System.Collections.Generic;
using Melnoro.LogicManager;
using Melnoro.Gameplay;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
/* Implements the cognition bar, as well as all cognition logic.

The HUD consists of a button in the lower left corner.
Clicking the button flashes to the screen.
*/
public class MelsaRixCognitionBar : MonoBehaviour, ICognitionBar
{
	// Private class to keep track of a group of three objects that mod into a projection action
	private class ProjectionTrio
	{
		private List<GameObject> gameObjects;

		public ProjectionTrio(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
		{
			gameObjects = new List<GameObject>();

			gameObjects.Add(gameObject1);
			gameObjects.Add(gameObject2);
			gameObjects.Add(gameObject3);
		}

		public bool Contains(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
		{
			return gameObjects.Contains(gameObject1) && gameObjects.Contains(gameObject2) && gameObjects.Contains(gameObject3);
		}
		
		public bool Contains(GameObject gameObject)
		{
			return gameObjects.Contains(gameObject);
		}
		
		public bool Contains(List<GameObject> otherGameObjects)
		{
			foreach (GameObject obj in otherGameObjects)
			{
				if (!gameObjects.Contains(obj))
				{
					return false;
				}
			}

			return true;
		}
	}
	
	// Private class to hold stuff for Memory traversal.
	private class Memory
	{
		public string name;
		public Texture2D available;
		public Texture2D completed;
	}

	// Action that does nothing, used when a subroutine needs an action but none was given.
	private class DummyAction : IAction
	{
		public string Name { get; set; }
		public string ScriptName { get; set; }

		public void Trigger()
		{
		}
	}

    private static MelsaRixCognitionBar melsaRixCognitionBar;
    
    private bool initialized;
	
	private Texture2D vignette, normalButton, normalButtonCordelia, buttonGlow, 
						noPowerActive, noPowerActiveCordelia, postCogStateActive, projectionStateActive, 
						regressionStateActive, synergyStateActive, preCogStateActive, desaturateRamp, blackBackground, 
						synergyBackground, synergyGlow, memoryMainBlue, memoryMainOrange, memoryUnavailable;
	private List<Memory> memories;

	private Vector2 buttonHotspot, exitHotspot, helpHotspot;
	private float buttonMagnitude, exitMagnitude, helpMagnitude;
	
    private CognitionMode defaultCognitionMode = CognitionMode.NoPowerSelected;
	
    public CognitionMode CurrentCognitionMode { get; set; }

	// Post-cognition variables
	private Dictionary<GameObject, IAction> postCognitionActionMap = new Dictionary<GameObject, IAction>();
	
	
	// Projection variables
	private Dictionary<ProjectionTrio, IAction> projectionActionMap = new Dictionary<ProjectionTrio, IAction>();
	private IAction defaultProjectionAction = null;
	
	// Regression variables
	private Dictionary<GameObject, IAction> regressionActionMap = new Dictionary<GameObject, IAction>(); // The triggered actions
	private Dictionary<GameObject, IAction> regressionErrorMap = new Dictionary<GameObject, IAction>(); // The error actions
	private Dictionary<GameObject, IAction> regressionFinishedMap = new Dictionary<GameObject, IAction>(); // The finished actions
	public bool isStageTwoRegression = false;
	private bool regressionPassed = false;
	
	// Synergy variables
	private bool noCancel;
	private IAction defaultSynergyAction = null;
	private IAction synergyErrorAction = null;
	
	private Dictionary<string, List<string>> synergyItemMap = new Dictionary<string, List<string>>();
	private Dictionary<string, IAction> synergyActionMap = new Dictionary<string, IAction>();
	private Dictionary<string, int> synergyTotalMap = new Dictionary<string, int>();
	private Dictionary<string, bool> synergyFlagMap = new Dictionary<string, bool>();
	
	private string currentSynergyTag = null;
	private int currentSynergyCount = 0;
	private bool noiseFree;
	
	// Pre-cognition variables
	private bool lockedMode;
	private Dictionary<GameObject, IAction> preCognitionActionMap = new Dictionary<GameObject, IAction>();

    public bool inBonusMode;

	// Fader_White fields
	public static bool ShowTrust = false;
	private float fadeTime = 0.5f;
	private Color errorColor = new Color(0.7f, 0, 0);
	
	// We have to do the flash effects out of the Update method because we need access to the GUI. As such, Update
	// assigns variables that the GUI will read to perform the flashes. These will also ensure that the mouse clicks don't transfer through.
	private bool startFlashFadeOut = false; // Fades out to 100%
	private bool startFlashFadeIn = false; // Fades in from 100%
	
	private bool finishFlashFadeOut = false;
	private bool finishFlashFadeIn = false;
	
	private bool cancelFlashFadeOut = false;
	private bool cancelFlashFadeIn = false;
	
	private bool errorFlashFadeOut = false;
	private bool errorFlashFadeIn = false;
	
	private IAction startEffect; // The triggered script that will play during the start of fade.
	private IAction cancelEffect; // The triggered script that will play during the end of fade when the command is canceled.
	private IAction currentAction; // The IAction that's currently being triggered.

	// Glow variables
	private float glowSize = 0.5f, glowTimeStep = 0, glowDuration = 5f;
	private float synergyGlowSize = 0.5f, synergyGlowTimeStep = 0, synergyGlowDuration = 5f;
	private float memoryPosition = 0, memoryDirection = -1, memoryTimeStep;
	
	private AudioSource sfxAudioSource;
	private AudioSource ambienceAudioSource;
	
	private AudioClip enterCogSFX, exitCogSFX, cogAmbience, enterCogSFX_Cordelia, exitCogSFX_Cordelia, cogAmbience_Cordelia;
	
	// Friend Texture variables
	private Texture2D lastFriendTexture, currentFriendTexture, friendBG;
	private string currentFriendTextureName = String.Empty;
	private float friendTimer = 0;
	
	public static MelsaRixCognitionBar Create()
	{
		if (melsaRixCognitionBar == null)
		{
			melsaRixCognitionBar = PosGuiLayers.CreateGUILayer<MelsaRixCognitionBar>( "Rue Cognition Bar" );
			melsaRixCognitionBar.sfxAudioSource = melsaRixCognitionBar.gameObject.AddComponent<AudioSource>();
			melsaRixCognitionBar.sfxAudioSource.minDistance = 400.0f;
			melsaRixCognitionBar.sfxAudioSource.spatialBlend = 0.0f;
			
			melsaRixCognitionBar.ambienceAudioSource = melsaRixCognitionBar.gameObject.AddComponent<AudioSource>();
			melsaRixCognitionBar.ambienceAudioSource.minDistance = 500.0f;
			melsaRixCognitionBar.ambienceAudioSource.spatialBlend = 0.0f;
		}
		
		return melsaRixCognitionBar;
	}
	
	// Lazy initialization, since OnGUI is the only function guaranteed to be called before mouse events.
	// Putting all these resource loads in Awake doesn't work.
	private void InitTextures()
    {
        vignette = Resources.Load("Interfaces/Cognition/Cognition_Vignette", typeof(Texture2D)) as Texture2D;
		
        normalButton = Resources.Load("Interfaces/Cognition/Cognition_Button", typeof(Texture2D)) as Texture2D;
		normalButtonCordelia = Resources.Load("Interfaces/Cognition/Cognition_Button_Cordelia", typeof(Texture2D)) as Texture2D;
		buttonGlow = Resources.Load("Interfaces/Cognition/Cognition_Button_Glow", typeof(Texture2D)) as Texture2D;

        noPowerActive = Resources.Load("Interfaces/Cognition/Cognition_NoPowerActive", typeof(Texture2D)) as Texture2D;
		noPowerActiveCordelia = Resources.Load("Interfaces/Cognition/Cognition_NoPowerActive_Cordelia", typeof(Texture2D)) as Texture2D;
        postCogStateActive = Resources.Load("Interfaces/Cognition/Cognition_PostCogStateActive", typeof(Texture2D)) as Texture2D;
        projectionStateActive = Resources.Load("Interfaces/Cognition/Cognition_ProjectionStateActive", typeof(Texture2D)) as Texture2D;
        regressionStateActive = Resources.Load("Interfaces/Cognition/Cognition_RegressionStateActive", typeof(Texture2D)) as Texture2D;
        synergyStateActive = Resources.Load("Interfaces/Cognition/Cognition_SynergyStateActive", typeof(Texture2D)) as Texture2D;
        preCogStateActive = Resources.Load("Interfaces/Cognition/Cognition_PreCogStateActive", typeof(Texture2D)) as Texture2D;

        desaturateRamp = Resources.Load("Interfaces/Cognition/Cognition_RampPostCognition", typeof(Texture2D)) as Texture2D;
		
		synergyBackground = Resources.Load("Interfaces/Cognition/Cognition_Synergy_Background", typeof(Texture2D)) as Texture2D;
		synergyGlow = Resources.Load("Interfaces/Cognition/Cognition_Synergy_Glow", typeof(Texture2D)) as Texture2D;
		
		memoryMainBlue = Resources.Load("Interfaces/Cognition/Memory_Main_Blue", typeof(Texture2D)) as Texture2D;
		memoryMainOrange = Resources.Load("Interfaces/Cognition/Memory_Main_Orange", typeof(Texture2D)) as Texture2D;
		memoryUnavailable = Resources.Load("Interfaces/Cognition/Memory_Unavailable", typeof(Texture2D)) as Texture2D;
		
		memories = new List<Memory>();
		
		int memoryNumber = 1;
		TextAsset nameText = null;
		
		string folderPath = "Interfaces/Cognition/Memories/";
		
		do
		{
			string fullPath = folderPath + memoryNumber + "/";
			nameText = Resources.Load(fullPath + "MemoryName", typeof(TextAsset)) as TextAsset;
			
			if (nameText != null)
			{
				Memory memory = new Memory();
				
				memory.name = nameText.text.Trim();
				memory.available = Resources.Load(fullPath + memory.name + "_Available", typeof(Texture2D)) as Texture2D;
				memory.completed = Resources.Load(fullPath + memory.name + "_Completed", typeof(Texture2D)) as Texture2D;
				
				memories.Add(memory);
			}
			
			memoryNumber++;
		} while (nameText != null);

		friendBG = Resources.Load("Interfaces/Cognition/Cognition_TrustBG", typeof(Texture2D)) as Texture2D;
		
		enterCogSFX = Resources.Load("Audio/SFX/Common/cognitioninquick") as AudioClip;
		exitCogSFX = Resources.Load("Audio/SFX/Common/cognitionoutquick") as AudioClip;
		cogAmbience = Resources.Load("Audio/SFX/Common/ericapoweramb") as AudioClip;
		
		enterCogSFX_Cordelia = Resources.Load("Audio/SFX/Common/cognitioninquick_cordelia") as AudioClip;
		exitCogSFX_Cordelia = Resources.Load("Audio/SFX/Common/cognitionoutquick_cordelia") as AudioClip;
		cogAmbience_Cordelia = Resources.Load("Audio/SFX/Common/ericapoweramb_cordelia") as AudioClip;
		
		buttonHotspot = new Vector2(92, 180);
		exitHotspot = new Vector2(173, 189);
		helpHotspot = new Vector2(41, 113);
		
		buttonMagnitude = 47;
		exitMagnitude = 26;
		helpMagnitude = 26;
		
		initialized = true;
    }
	
	private void PlayAudioClip(AudioClip audioClip)
	{
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	private void EnableAmbience()
	{
		PosScript.MuteAmbience(true);
		
		ambienceAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		
		if (IsCordelia())
		{
			ambienceAudioSource.clip = cogAmbience_Cordelia;
		}
		else
		{
			ambienceAudioSource.clip = cogAmbience;
		}
		
		ambienceAudioSource.loop = true;
		ambienceAudioSource.Play();
	}
	
	private void DisableAmbience()
	{
		PosScript.MuteAmbience(false);
		
		ambienceAudioSource.volume = 0;
		ambienceAudioSource.loop = false;
		ambienceAudioSource.Stop();
	}

    public virtual void OnGUI()
    {
        GUI.depth = 20;
        
		UpdateCameraEffects();
		
		// UI is laid out against a 1080-pixel-high reference. On a 720p screen, for example, s =
		// 0.6667, so the 47 px button radius becomes about 31 px.
		float s = Screen.height / 1080f;
		float scaleFactor = PosUiFitter.GetScaleFactor();
		
        if (!initialized)
        {
            InitTextures();
        }

        // Draw the vignette across the entire screen
        if (CurrentCognitionMode != CognitionMode.None && !isStageTwoRegression || lockedMode)
        {
			Rect rect = new Rect((Screen.width - Camera.main.pixelWidth) * 0.5f, (Screen.height - Camera.main.pixelHeight) * 0.5f, Camera.main.pixelWidth, Camera.main.pixelHeight);
			GUI.DrawTexture(rect, vignette);
        }
		
		if (!PosGuiLayers.HideOverlayGUI && CurrentCognitionMode == CognitionMode.None)
		{
			string friendName = PosScript.GetGlobalString("Friend_Current", String.Empty);
			
			if (friendName != String.Empty)
			{
				int friendPoints = PosScript.GetGlobalInt("Friend_" + friendName, 0);
				
				// Trust points are clamped to 0..10 and written back to the global. This keeps the
				// texture name within the existing Trust_000..Trust_010 assets.
				if (friendPoints < 0 || friendPoints > 10)
				{
					friendPoints = Mathf.Clamp(friendPoints, 0, 10);
					
					PosScript.SetGlobalInt("Friend_" + friendName, friendPoints);
				}
				
				// Pads to three digits, e.g. 7 becomes "007", giving a name like
				// "<friend>_Trust_007".
				string digits = friendPoints + string.Empty;
				
				// This makes sure there are always three digits
				while (digits.Length < 3)
				{
					digits = "0" + digits;
				}
				
				string textureName = friendName + "_Trust_" + digits;
				
				bool hidden = PosScript.GetGlobalBool("Friend_Hide", false);
				
				if (!textureName.Equals(currentFriendTextureName))
				{
					string lastFriendTextureName = currentFriendTextureName;
					currentFriendTextureName = textureName;
					lastFriendTexture = currentFriendTexture;
					currentFriendTexture = Resources.Load("Interfaces/Cognition/Trust/" + textureName, typeof(Texture2D)) as Texture2D;
					
					if (!hidden)
					{
						// A trust change starts a 7-second display: fade in over seconds 7 to 6,
						// hold fully visible from 6 to 1, then fade out over the last second.
						friendTimer = 7;
					}
					
					// Another friend's meter is not shown as the previous level.
					if (lastFriendTextureName != String.Empty)
					{
						// Split by _ and check the friend name
						if (textureName.Split('_')[0] != lastFriendTextureName.Split('_')[0])
						{
							lastFriendTexture = null;
						}
					}
				}
				
				if (!hidden)
				{
					if (currentFriendTexture == null)
					{
						Debug.LogError(textureName + " doesn't exist!");

					}
					else
					{
						float alpha = 0f;
						if (friendTimer > 0)
						{
							if (friendTimer > 6)
							{
								// During the first second the alpha rises, e.g. friendTimer 6.5
								// gives alpha 0.5. The final branch reduces to alpha =
								// friendTimer.
								alpha = 1 - (friendTimer - 6);
							}
							else if (friendTimer > 1)
							{
								alpha = 1f;
							}
							else
							{
								alpha = 1f - (1 - friendTimer);
							}
						}
                        if (ShowTrust)
                        {
                            alpha = 1f;
                        }
						
						Texture2D tempTexture = currentFriendTexture;
						
						// For the first two seconds of the 7-second display the previous trust
						// level is shown; after that the new level replaces it, so the change is
						// visible to the player.
						if (lastFriendTexture != null && friendTimer > 5)
						{
							tempTexture = lastFriendTexture;
						}
						
						Color oldColor = GUI.color;
						GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
						
						float friendBGWidth = friendBG.width * scaleFactor;
						float friendBGHeight = friendBG.height * scaleFactor;
						Rect friendBGRect = new Rect(Screen.width - friendBGWidth, Screen.height - friendBGHeight, friendBGWidth, friendBGHeight);
						GUI.DrawTexture(friendBGRect, friendBG);
						
						float friendWidth = tempTexture.width * scaleFactor;
						float friendHeight = tempTexture.height * scaleFactor;
						Rect friendRect = new Rect(friendBGRect.center.x - (friendWidth / 2), friendBGRect.center.y - (friendHeight / 2), friendWidth, friendHeight);
						GUI.DrawTexture(friendRect, tempTexture);
						
						GUI.color = oldColor;
					}
				}
			}
			else
			{
				currentFriendTextureName = String.Empty;
				
				lastFriendTexture = null;
				currentFriendTexture = null;
			}
		}
		
		// Fader_White flash code goes here
        IScreenFader screenFader = LogicManager.InterfaceManager.ScreenFader;
		bool flashing = false;

        // Each flash runs as a two-stage state machine across OnGUI calls: the fade-out stage
        // waits for the fader to be fully faded in, starts the fade, and on a later call, once
        // fully faded out, applies the state change and hands over to the fade-in stage.
        if (startFlashFadeOut)
        {
            if (screenFader.IsFadedIn())
            {
                screenFader.FadeOut(Color.white, fadeTime);
            }
            else if (screenFader.IsFadedOut())
            {
                // The mode switch happens while the screen is fully white, so the new vignette and
                // camera effects appear hidden behind the flash. defaultCognitionMode goes back to
                // NoPowerSelected so that a later Enable that sets no mode starts in the neutral
                // state.
                CurrentCognitionMode = defaultCognitionMode;
                defaultCognitionMode = CognitionMode.NoPowerSelected;

                PosGuiLayers.SpecialSelectionMode = true;
				
                screenFader.FadeIn(Color.white, fadeTime);
                startFlashFadeOut = false;
                startFlashFadeIn = true;
            }
			
			EatMouseClick();
			flashing = true;
        }
        
        if (startFlashFadeIn)
        {
            if (screenFader.IsFadedIn())
            {
				// The start subroutine runs only once the fade-in has finished, so scripts never
				// act while the screen is still white.
				CallSubroutine("Cognition_Started", startEffect);
                startFlashFadeIn = false;
            }
			
			EatMouseClick();
			flashing = true;
        }
		
        if (finishFlashFadeOut)
        {
            if (screenFader.IsFadedIn())
            {
                screenFader.FadeOut(Color.white, fadeTime);
            }
            else if (screenFader.IsFadedOut())
            {
                // In stage-two regression the mode is kept and only the triggered action is run
                // under cover of the flash; the Cognition_Finished subroutine is skipped for that
                // case in finishFlashFadeIn.
                if (!isStageTwoRegression)
                {
                    PosGuiLayers.SpecialSelectionMode = false;
                    CurrentCognitionMode = CognitionMode.None;
                }
				else
				{
					// currentAction must be non-null here: the click handler and ForceRegression
					// set finishFlashFadeOut only when they have chosen an action.
					currentAction.Trigger();
				}

                screenFader.FadeIn(Color.white, fadeTime);
                finishFlashFadeOut = false;
                finishFlashFadeIn = true;
            }
			
			EatMouseClick();
			flashing = true;
        }
        
        if (finishFlashFadeIn)
        {
            if (screenFader.IsFadedIn())
            {
                if (!isStageTwoRegression)
                {
                    CallSubroutine("Cognition_Finished", currentAction);
                }

                finishFlashFadeIn = false;
            }
			
			EatMouseClick();
			flashing = true;
        }
		
        if (cancelFlashFadeOut)
        {
            if (screenFader.IsFadedIn())
            {
                screenFader.FadeOut(Color.white, fadeTime);
            }
            else if (screenFader.IsFadedOut())
            {
				// Cancelling also drops any regression that is in progress, so the next entry
				// starts again at stage one.
				isStageTwoRegression = false;
				regressionPassed = false;

                PosGuiLayers.SpecialSelectionMode = false;
                CurrentCognitionMode = CognitionMode.None;
				
                screenFader.FadeIn(Color.white, fadeTime);
                cancelFlashFadeOut = false;
                cancelFlashFadeIn = true;
            }
			
			EatMouseClick();
			flashing = true;
        }
		
        if (cancelFlashFadeIn)
        {
            if (screenFader.IsFadedIn())
            {
                CallSubroutine("Cognition_Canceled", cancelEffect);
                cancelFlashFadeIn = false;
            }
			
			EatMouseClick();
			flashing = true;
        }
		
        if (errorFlashFadeOut)
        {
            if (screenFader.IsFadedIn())
            {
                // The error flash calls the fader with an extra argument of 0.5 and uses the dark
                // red errorColor, which sets it apart from the white flashes of the other steps.
                screenFader.FadeOut(errorColor, fadeTime, 0.5f);
            }
            else if (screenFader.IsFadedOut())
            {
				GameObject regressed = PosScriptCognition_RegressionListener.selectedGameObject;
				if (isStageTwoRegression && regressed != null && regressionErrorMap.ContainsKey(regressed))
				{
					regressionErrorMap[regressed].Trigger();
				}

                screenFader.FadeIn(errorColor, fadeTime, 0.5f);
                errorFlashFadeOut = false;
                errorFlashFadeIn = true;
            }
			
			EatMouseClick();
			flashing = true;
        }
		
        if (errorFlashFadeIn)
        {
            if (screenFader.IsFadedIn())
            {
                errorFlashFadeIn = false;
            }
			
			EatMouseClick();
			flashing = true;
        }
		
		// The flash blocks above still run when the GUI is hidden or locked; only the button and
		// the memory strip are skipped.
		if (PosGuiLayers.IsGUIOff || PosGuiLayers.HideOverlayGUI || lockedMode)
		{
			LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		
		bool postCognitionUnlocked = PosScript.GetGlobalBool("Unlocked_Post_Cognition");
		bool projectionUnlocked = PosScript.GetGlobalBool("Unlocked_Projection");
		bool regressionUnlocked = PosScript.GetGlobalBool("Unlocked_Regression");
		bool synergyUnlocked = PosScript.GetGlobalBool("Unlocked_Synergy");
		bool preCognitionUnlocked = IsPrecognitionUnlocked();
		bool memoriesUnlocked = PosScript.GetGlobalBool("Unlocked_Memories");
		
		// If no power is unlocked, the cognition button is not drawn at all. Memories alone do not
		// make it appear.
		if (!postCognitionUnlocked && !projectionUnlocked && !regressionUnlocked && !synergyUnlocked && !preCognitionUnlocked)
		{
			LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		
		if (CurrentCognitionMode == CognitionMode.Synergy)
		{
			if (blackBackground == null)
			{
				blackBackground = new Texture2D(1, 1);
				blackBackground.wrapMode = TextureWrapMode.Clamp;
				blackBackground.SetPixel(0, 0, Color.black);
				blackBackground.Apply();
			}
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackground);
			
			// The image gets stretched to match the screen, so we preserve the aspect ratio by changing the width to match the height proportion
			float height = Screen.height;
			// The background is scaled to the full screen height and its width follows the aspect
			// ratio. For example, a 1920x1080 texture on a 1440-pixel-high screen becomes 2560
			// wide and is centred horizontally.
			float width = synergyBackground.width * height / synergyBackground.height;
			
			GUI.DrawTexture(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), synergyBackground);
		}
		else
		{
			// Leaving synergy resets noiseFree, so IsSynergyDone cannot report a stale result from
			// an earlier synergy session.
			noiseFree = false;
		}
		
		Texture2D desiredButton = normalButton;
		
		if (IsCordelia())
		{
			desiredButton = normalButtonCordelia;
		}
		
        if (CurrentCognitionMode == CognitionMode.NoPowerSelected)
        {
			if (IsCordelia())
			{
				desiredButton = noPowerActiveCordelia;
			}
			else
			{
				desiredButton = noPowerActive;
			}
        } else if (CurrentCognitionMode == CognitionMode.PostCognition)
        {
            desiredButton = postCogStateActive;
        }
        else if (CurrentCognitionMode == CognitionMode.Projection)
        {
            desiredButton = projectionStateActive;
        }
        else if (CurrentCognitionMode == CognitionMode.Regression)
        {
            desiredButton = regressionStateActive;
        }
        else if (CurrentCognitionMode == CognitionMode.Synergy)
        {
            desiredButton = synergyStateActive;
        }
        else if (CurrentCognitionMode == CognitionMode.PreCognition)
        {
            desiredButton = preCogStateActive;
        }
		
		// This is an inverted parabola over glowTimeStep in 0..1: 0 at both ends and 1 at 0.5. It
		// makes the glow pulse once every glowDuration seconds.
		glowSize = -Mathf.Pow(glowTimeStep * 2 - 1, 2) + 1;
		
		float iconWidth = desiredButton.width * s;
		float iconHeight = desiredButton.height * s;

		float x = buttonHotspot.x;
		float y = buttonHotspot.y;

		float iconX = 0;
		float iconY = Screen.height - iconHeight;

		Rect buttonRect = new Rect(iconX, iconY, iconWidth, iconHeight);
		
		float glowWidth = buttonGlow.width * s * glowSize;
		float glowHeight = buttonGlow.height * s * glowSize;
		// The glow is centred on buttonHotspot, measured from the top of the button image in
		// 1080-reference pixels, so it follows the button when the resolution changes.
		Rect glowRect = new Rect(x * s - glowWidth / 2, Screen.height + y * s - iconHeight - glowHeight / 2, glowWidth, glowHeight);
		
		if (PosGuiLayers.SpecialSelectionMode && CurrentCognitionMode != CognitionMode.NoPowerSelected)
        {
			// In synergy the button glows only once enough items are chosen to complete the
			// current tag. The glow therefore tells the player that confirming will succeed.
			if (synergyUnlocked && CurrentCognitionMode == CognitionMode.Synergy)
			{
				if (currentSynergyTag != null)
				{
					// synergyTotalMap must contain currentSynergyTag. GetSynergyImage only picks
					// tags from synergyItemMap whose flags are set, and ToggleSynergyAction always
					// adds a total.
					if (currentSynergyCount >= synergyTotalMap[currentSynergyTag])
					{
						GUI.DrawTexture(glowRect, buttonGlow);
					}
				}
			}
			else
			{
				GUI.DrawTexture(glowRect, buttonGlow);
			}
        }
		else
		{
			glowTimeStep = 0;
		}
		
		GUI.DrawTexture(buttonRect, desiredButton);
		
		Event e = Event.current;
		bool lockingStateMachine = false;
		
		if (memoriesUnlocked && CurrentCognitionMode == CognitionMode.None)
		{
			float memoryWidth = memoryMainBlue.width * scaleFactor;
			float memoryHeight = memoryMainBlue.height * scaleFactor;
			float memoryX = buttonRect.x + 130 * scaleFactor;
			float memoryY = buttonRect.y + 150 * scaleFactor - memoryHeight / 2;
			
			Rect memoryRect = new Rect(memoryX, memoryY, memoryWidth, memoryHeight);

			float unavailableWidth = memoryUnavailable.width * scaleFactor;
			float unavailableHeight = memoryUnavailable.height * scaleFactor;
			float unavailableY = memoryRect.center.y - unavailableHeight / 2;

			Vector2 eventMousePos = e.mousePosition;

			if (PosScript.GetGlobalBool("Global_PlayerIsCordelia"))
			{
				GUI.DrawTexture(memoryRect, memoryMainOrange);

				if (memoryRect.Contains(eventMousePos))
				{
					LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
					LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);
					lockingStateMachine = true;
					
					if (PosGuiLayers.IsLeftMouseUp(true))
					{
						CallSubroutine("ReturnFromCordelia", new DummyAction());
						EatMouseClick();
					}
				}
			}
			else
			{
				if (memoryRect.Contains(eventMousePos))
				{
					LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
					LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);
					lockingStateMachine = true;
					
					if (PosGuiLayers.IsLeftMouseUp(true))
					{
						if (PosScript.GetGlobalBool("Global_DirectCharacterSwitch"))
						{
							// With direct character switching, the click enters the first
							// available memory in folder order instead of sliding out the list.
							foreach (Memory memory in memories)
							{
								if (PosScript.GetGlobalBool("Memory_" + memory.name + "_Available"))
								{
									CallSubroutine("EnterVision_" + memory.name, new DummyAction());
									break;
								}
							}
						}
						else
						{
							memoryDirection = -memoryDirection;
						}
						
						EatMouseClick();
					}
				}

				Color tempColor = GUI.color;
				GUI.color = new Color(tempColor.r, tempColor.g, tempColor.b, memoryPosition);

				// memoryPosition is a value between 0 and 1, which represents how advanced we are into sliding the memories in.
				float memoryX2 = unavailableWidth * memories.Count * memoryPosition;
				float tempMemoryX = memoryX2 - unavailableWidth * memories.Count;
				// Slots more than half a slot width still hidden are neither drawn nor clickable,
				// so a memory cannot be entered until it has mostly slid out.
				float cutoff = -unavailableWidth / 2;
				
				foreach (Memory memory in memories)
				{
					if (PosScript.GetGlobalBool("Memory_" + memory.name + "_Available"))
					{
						if (tempMemoryX >= cutoff)
						{
							bool pressed = false;
							
							Rect tempMemoryRect = new Rect(tempMemoryX + memoryRect.xMax + 1, unavailableY, unavailableWidth, unavailableHeight);
							
							if (tempMemoryRect.Contains(eventMousePos))
							{
								LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
								LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);
								lockingStateMachine = true;
								
								if (PosGuiLayers.IsLeftMouseUp(true))
								{
									pressed = true;
									EatMouseClick();
								}
							}
							
							if (PosScript.GetGlobalBool("Memory_" + memory.name + "_Completed"))
							{
								GUI.DrawTexture(tempMemoryRect, memory.completed);
							}
							else
							{
								GUI.DrawTexture(tempMemoryRect, memory.available);
							}

							if (pressed)
							{
								// Picking a memory retracts an open strip. A direction that is
								// already negative is left alone, because negating it would open
								// the strip again.
								if (memoryDirection > 0)
								{
									memoryDirection = -memoryDirection;
								}

								CallSubroutine("EnterVision_" + memory.name, new DummyAction());
							}
						}

						tempMemoryX += unavailableWidth;
					}
				}

				GUI.color = tempColor;

				GUI.DrawTexture(memoryRect, memoryMainBlue);
				// Update supplies memoryTimeStep as the frame's deltaTime, used once per frame, so
				// the strip takes one second to slide fully in or out.
				memoryPosition = Mathf.Clamp01(memoryPosition + memoryDirection * memoryTimeStep);
				memoryTimeStep = 0;
			}
		}
		
		// While any flash is running, the button, exit and help hotspots ignore input. The flash
		// blocks have already consumed the click.
		if (flashing)
		{
			return;
		}

		Vector2 mousePos = Input.mousePosition;

		// Input.mousePosition has its origin at the bottom left. Subtracting from the button's
		// height flips y, so hotspots are measured from the top of the button image, which sits at
		// the screen's bottom edge.
		mousePos.y = buttonRect.height - mousePos.y;
		if ((buttonHotspot * s - mousePos).magnitude < buttonMagnitude * s && !MelsaRixMainMenu.commentaryModeOn)
		{
			LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
			LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);

			if (PosGuiLayers.IsLeftMouseUp(true))
			{
				if (CurrentCognitionMode == CognitionMode.None)
				{
					Enable(CognitionMode.NoPowerSelected, false);
				}
				else
				{
					currentAction = null;

					// Once pre-cognition is unlocked it replaces every other power. The Has*
					// queries likewise return false for the other powers in that case.
					if (preCognitionUnlocked)
					{
						// Pre-Cognition
						
						if (CurrentCognitionMode == CognitionMode.PreCognition && PosScriptCognition_PreCognitionListener.selectedGameObject != null)
						{
							// Throws if the selected object has no pre-cognition action; the
							// listener is expected to select only registered objects.
							currentAction = preCognitionActionMap[PosScriptCognition_PreCognitionListener.selectedGameObject];
						}
					}
					else
					{
						// Post-Cognition
						
						if (postCognitionUnlocked && CurrentCognitionMode == CognitionMode.PostCognition)
						{
							if (PosScriptCognition_PostCognitionListener.selectedGameObject != null)
							{
								currentAction = postCognitionActionMap[PosScriptCognition_PostCognitionListener.selectedGameObject];
							}
						}
						
						// Projection
						
						else if (projectionUnlocked && CurrentCognitionMode == CognitionMode.Projection)
						{
							// A projection matches only when exactly three objects are selected;
							// the order of selection does not matter. Any other selection falls
							// back to the default action.
							if (PosScriptCognition_ProjectionListener.selectedGameObjects.Count == 3)
							{
								foreach (ProjectionTrio trio in projectionActionMap.Keys)
								{
									if (trio.Contains(PosScriptCognition_ProjectionListener.selectedGameObjects))
									{
										currentAction = projectionActionMap[trio];
										break;
									}
								}
							}

							if (currentAction == null)
							{
								currentAction = defaultProjectionAction;
							}
						}
						
						// Regression
						
						else if (regressionUnlocked && CurrentCognitionMode == CognitionMode.Regression)
						{
							if (PosScriptCognition_RegressionListener.selectedGameObject != null)
							{
								// The first confirmation of regression starts stage two and runs
								// the triggered action. The second confirmation ends regression
								// only after RegressionPassed(true); otherwise currentAction stays
								// null and the error flash plays.
								if (!isStageTwoRegression)
								{
									isStageTwoRegression = true;
									regressionPassed = false;

									currentAction = regressionActionMap[PosScriptCognition_RegressionListener.selectedGameObject];
								}
								else if (regressionPassed)
								{
									isStageTwoRegression = false;
									regressionPassed = false;

									currentAction = regressionFinishedMap[PosScriptCognition_RegressionListener.selectedGameObject];
								}
							}
						}
						
						// Synergy
						
						else if (synergyUnlocked && CurrentCognitionMode == CognitionMode.Synergy)
						{
							if (currentSynergyTag != null)
							{
								// Even if it doesn't exist, ToggleSynergyAction should've added it for us
								if (currentSynergyCount >= synergyTotalMap[currentSynergyTag])
								{
									currentAction = synergyActionMap[currentSynergyTag];
									currentSynergyTag = null;
									currentSynergyCount = 0;
									
									// The inventory is closed only on a successful synergy.
									// Partial matches and errors leave it open so the player can
									// keep choosing items.
									LogicManager.InterfaceManager.InventoryWindow.Dismiss();
								}
								else
								{
									currentAction = defaultSynergyAction;
								}
							}
							else
							{
								currentAction = synergyErrorAction;
							}
						}
					}
					
					// A non-null action confirms with the white finish flash and leaves the power
					// audio. A null action gives the red error flash and the mode stays active.
					if (currentAction != null)
					{
						finishFlashFadeOut = true;
						
						if (IsCordelia())
						{
							PlayAudioClip(exitCogSFX_Cordelia);
						}
						else
						{
							PlayAudioClip(exitCogSFX);
						}
						
						DisableAmbience();
					}
					else
					{
						errorFlashFadeOut = true;
					}
				}

				e.Use();
			}
		} else {
			if (CurrentCognitionMode != CognitionMode.None)
			{
				if ((exitHotspot * s - mousePos).magnitude < exitMagnitude * s)
				{
					LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(gameObject);
					LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(gameObject);
					
					if (PosGuiLayers.IsLeftMouseUp(true))
					{
						// When Enable or ForceRegression is called with noCancel set, the exit
						// hotspot shows the error flash instead of cancelling.
						if (noCancel)
						{
							errorFlashFadeOut = true;
						}
						else
						{
							Disable();
						}

						e.Use();
					}
				}
				else if (CurrentCognitionMode != CognitionMode.NoPowerSelected && (helpHotspot * s - mousePos).magnitude < helpMagnitude * s)
				{
					string text = String.Empty;

					if (CurrentCognitionMode == CognitionMode.PostCognition)
					{
						text = "GUI_Cognition_PostCognition_Tooltip";
					}
					else if (CurrentCognitionMode == CognitionMode.Projection)
					{
						text = "GUI_Cognition_Projection_Tooltip";
					}
					else if (CurrentCognitionMode == CognitionMode.Regression)
					{
						if (isStageTwoRegression)
						{
							text = "GUI_Cognition_Regression_Phase2_Tooltip";
						}
						else
						{
							text = "GUI_Cognition_Regression_Phase1_Tooltip";
						}
					}
					else if (CurrentCognitionMode == CognitionMode.Synergy)
					{
						text = "GUI_Cognition_Synergy_Tooltip";
					}
					
					if (text != String.Empty)
					{
						// PosTranslator is given the key as its fallback, so a missing translation
						// shows the raw key instead of nothing.
						PosUiHotspots.DrawHotspot(PosTranslator.GetValue(text, text), new Vector3(5 * s, buttonRect.y + 50 * s), TextAnchor.LowerLeft, 0, true, buttonRect.width * 2);
					}
				}
				else if (!lockingStateMachine)
				{
					LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
				}
			}
			else if (!lockingStateMachine)
			{
				LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);
			}
		}
    }
	
	// Updates should be independent of the GUI, as the GUI may not run
	public void Update()
	{
		if (friendTimer > 0)
		{
			friendTimer -= Time.deltaTime;
			
			if (friendTimer < 0)
			{
				friendTimer = 0;
			}
		}

		// This wraps glowTimeStep over 0..1 once every glowDuration seconds, e.g. 5 s per pulse.
		glowTimeStep += Time.deltaTime * (1 / glowDuration);
		
		if (glowTimeStep >= 1)
		{
			glowTimeStep = 0;
		}
		
		synergyGlowTimeStep += Time.deltaTime * (1 / synergyGlowDuration);
		
		if (synergyGlowTimeStep >= 1)
		{
			synergyGlowTimeStep = 0;
		}

		// This stores the frame's deltaTime for OnGUI, which uses it up on its first pass.
		memoryTimeStep = Time.deltaTime;
	}

	// Returns true if the current script is Cordelia
	private bool IsCordelia()
	{
		return PosScript.GetGlobalBool("Global_PlayerIsCordelia");
	}
	
	public bool IsPrecognitionUnlocked()
	{
		return PosScript.GetGlobalBool("Unlocked_Pre_Cognition");
	}

    public bool IsMouseOver()
    {
        if (!initialized)
        {
			InitTextures();
        }
        
		float s = Screen.height / 1080f;

        Vector2 mousePos = Input.mousePosition;
        // This must match the flip in OnGUI, which uses the height of the drawn button. That
        // height varies with the mode texture; this method always uses normalButton's height.
        mousePos.y = normalButton.height * s - mousePos.y;

        // Main image
        if ((buttonHotspot * s - mousePos).magnitude < buttonMagnitude * s)
        {
            return true;
        }

        // Exit
        if (CurrentCognitionMode != CognitionMode.None)
        {
            if ((exitHotspot * s - mousePos).magnitude < exitMagnitude * s)
            {
                return true;
            }
        }
        
        // Help
        if (CurrentCognitionMode != CognitionMode.None && CurrentCognitionMode != CognitionMode.NoPowerSelected)
        {
            if ((helpHotspot * s - mousePos).magnitude < helpMagnitude * s)
            {
                return true;
            }
        }
        
        return false;
    }
	
	// Forces regression mode on the given object, whatever the current mode is.
	// If regression is already running, it triggers whatever the current step (step 1 vs. step 2) is.
    // This just skips the part where you press the mouse.
	public void ForceRegression(bool noCancel, GameObject go)
	{
		// defaultCognitionMode is applied by the start flash, but no start flash is requested
		// here, so it stays Regression until a later Enable or Clear.
		defaultCognitionMode = CognitionMode.Regression;
		this.noCancel = noCancel;
		
		if (IsCordelia())
		{
			 PlayAudioClip(enterCogSFX_Cordelia);
		}
		else
		{
			 PlayAudioClip(enterCogSFX);
		}

		CurrentCognitionMode = CognitionMode.Regression;
	
		// Set the gameObject we clicked on so that it can be used as is
		PosScriptCognition_RegressionListener.selectedGameObject = go;
		
		// Now do the step 1 or step 2 that we would normally do in the IsLeftMouseUp branch of OnGUI
		currentAction = null;
		if (!isStageTwoRegression)
		{
			isStageTwoRegression = true;
			regressionPassed = false;

			// Like the click path, this throws if go has no regression actions.
			currentAction = regressionActionMap[go];
		}
		else if (regressionPassed)
		{
			isStageTwoRegression = false;
			regressionPassed = false;

			currentAction = regressionFinishedMap[go];
		}
		
		// Copied from the IsLeftMouseUp branch of OnGUI
		if (currentAction != null)
		{
			finishFlashFadeOut = true;
		}
		else
		{
			errorFlashFadeOut = true;
		}
	}

	// Consumes an event so that the player can't trigger clicks after an action has finished/canceled without vacillating (as an example)
	private void EatMouseClick()
	{
		LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(gameObject);

		// A click is consumed only on its own mouse down or mouse up events. Other events such as
		// layout or repaint pass through untouched.
		if (PosGuiLayers.IsLeftMouseDown(true) || PosGuiLayers.IsLeftMouseUp(true))
		{
			Event.current.Use();
		}
	}
	
	// Checks the conditions as to whether or not to enable and disable the camera effects
	private void UpdateCameraEffects()
	{
		// Stage-two regression turns the desaturation and noise off, so the scene plays in full
		// colour during that stage.
		if (CurrentCognitionMode != CognitionMode.None && !isStageTwoRegression)
		{
			EnableCameraEffects();
		}
		else
		{
			DisableCameraEffects();
		}
	}

	// The camera effects will be taken from the black-bar camera, which avoids having
	// to store any assets on the main camera prefab (since we only enable the effect on
	// playmode anyway).
	private void EnableCameraEffects()
	{
		Camera mainCamera = Camera.main;
		DesaturateEffect desat = mainCamera.GetComponent<DesaturateEffect>();

        if (desat == null)
        {
			// This requires a GameObject named BlackBarCamera with both effects. If either is
			// missing, this throws on the first entry into cognition.
			Camera blackBarCamera = GameObject.Find("BlackBarCamera").GetComponent<Camera>();
			
            desat = mainCamera.gameObject.AddComponent<DesaturateEffect>();
			desat.shader = blackBarCamera.GetComponent<DesaturateEffect>().shader;
        }
		
		NoiseEffect noise = mainCamera.GetComponent<NoiseEffect>();
		
		if (noise == null)
		{
			Camera blackBarCamera = GameObject.Find("BlackBarCamera").GetComponent<Camera>();
			
			noise = mainCamera.gameObject.AddComponent<NoiseEffect>();
			noise.shaderRGB = blackBarCamera.GetComponent<NoiseEffect>().shaderRGB;
			noise.shaderYUV = blackBarCamera.GetComponent<NoiseEffect>().shaderYUV;
			noise.grainTexture = blackBarCamera.GetComponent<NoiseEffect>().grainTexture;
			noise.scratchTexture = blackBarCamera.GetComponent<NoiseEffect>().scratchTexture;
		}

		// Ramp settings are applied only on the transition to enabled, so other code can adjust
		// them while the effect stays on.
		if (!desat.enabled)
		{
			desat.desaturateAmount = 0.5f;
			desat.textureRamp = desaturateRamp;
			desat.rampOffsetR = 0;
			desat.rampOffsetG = 0;
			desat.rampOffsetB = 0;
			desat.enabled = true;
		}

		noise.enabled = true;
	}
	
	// Disables the effects (if they exist)
	private void DisableCameraEffects()
	{
		Camera mainCamera = Camera.main;
		
		// Camera.main can be null during scene changes. Enabling does not check for this, so it
		// depends on a camera existing while a mode is active.
		if (mainCamera == null)
		{
			return;
		}
		
		DesaturateEffect desat = mainCamera.GetComponent<DesaturateEffect>();
		
		if (desat != null)
		{
			desat.enabled = false;
		}

		NoiseEffect noise = mainCamera.GetComponent<NoiseEffect>();
		
		if (noise != null)
		{
			noise.enabled = false;
		}
	}

	private void CallSubroutine(string subroutineName, IAction action)
	{
		// LogicManager always receives an action; a null one is replaced by the no-op DummyAction.
		if (action == null)
		{
			action = new DummyAction();
		}
		
		LogicManager.InterfaceManager.CallSubroutine(subroutineName, action);
	}

	// Public methods for handling cognition options ------------------------
	
	public void Clear()
	{
		defaultCognitionMode = CognitionMode.NoPowerSelected;
		
		currentAction = null;
		startEffect = null;
		cancelEffect = null;
		
		postCognitionActionMap.Clear();
		
		defaultProjectionAction = null;
		projectionActionMap.Clear();
		
		regressionActionMap.Clear();
		regressionErrorMap.Clear();
		regressionFinishedMap.Clear();

		isStageTwoRegression = false;
		regressionPassed = false;

		defaultSynergyAction = null;
		synergyErrorAction = null;
		
		synergyItemMap.Clear();
		synergyActionMap.Clear();
		synergyTotalMap.Clear();
		synergyFlagMap.Clear();

		currentSynergyTag = null;
		currentSynergyCount = 0;
		
		preCognitionActionMap.Clear();
		
		startFlashFadeOut = false;
		startFlashFadeIn = false;
		
		finishFlashFadeOut = false;
		finishFlashFadeIn = false;

		cancelFlashFadeOut = false;
		cancelFlashFadeIn = false;
		
		errorFlashFadeOut = false;
		errorFlashFadeIn = false;
		
		lockedMode = false;
		
		glowSize = 0.5f;
		glowTimeStep = 0;
		glowDuration = 5f;

		synergyGlowSize = 0.5f;
		synergyGlowTimeStep = 0;
		synergyGlowDuration = 5f;

		memoryPosition = 0;
		memoryDirection = -1;
	}
	
	public void Reset()
	{
		currentFriendTextureName = String.Empty;

		lastFriendTexture = null;
		currentFriendTexture = null;

		friendTimer = 0;
	}

    /// <summary>
    /// This only queues the start flash; the mode itself changes when the screen is fully white.
    /// The enter sound and ambience start at once.
    /// </summary>
    public void Enable(CognitionMode cognitionMode, bool noCancel)
    {
        defaultCognitionMode = cognitionMode;
		this.noCancel = noCancel;
		
		startFlashFadeOut = true;
		
		if (IsCordelia())
		{
			PlayAudioClip(enterCogSFX_Cordelia);
		}
		else
		{
			PlayAudioClip(enterCogSFX);
		}
		
		EnableAmbience();
    }
	
	// Handles the cancel event
	public void Disable()
	{
		cancelFlashFadeOut = true;
		
		if (IsCordelia())
		{
			PlayAudioClip(exitCogSFX_Cordelia);
		}
		else
		{
			PlayAudioClip(exitCogSFX);
		}
		
		DisableAmbience();
	}
	
	public void SetEffects(IAction triggeredAction, IAction canceledAction)
	{
		startEffect = triggeredAction;
		cancelEffect = canceledAction;
	}

    public void RemoveEffects()
    {
        startEffect = null;
        cancelEffect = null;
    }
	
	public void SetPostCognitionAction(GameObject gameObject, IAction action)
	{
		if (action != null)
		{
			postCognitionActionMap[gameObject] = action;
		}
		else
		{
			RemovePostCognitionAction(gameObject);
		}
	}

	public void RemovePostCognitionAction(GameObject gameObject)
	{
		if (postCognitionActionMap.ContainsKey(gameObject))
		{
			postCognitionActionMap.Remove(gameObject);
		}
	}
	
	public bool HasPostCognitionAction(GameObject gameObject)
	{
		return !IsPrecognitionUnlocked() && postCognitionActionMap.ContainsKey(gameObject);
	}
	
	public void SetDefaultProjectionAction(IAction action)
	{
		defaultProjectionAction = action;
	}
	
	public void RemoveDefaultProjectionAction()
	{
		defaultProjectionAction = null;
	}
	
	/// <summary>
	/// Trios are matched as sets, so (a,b,c) and (c,a,b) map to the same entry. Setting a null
	/// action for an unknown trio does nothing.
	/// </summary>
	public void SetProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3, IAction action)
	{
		// ProjectionTrio has no custom equality, so an existing trio has to be found by a linear
		// search over the keys; a new instance would be a separate key.
		ProjectionTrio trio = null;

		foreach (ProjectionTrio t in projectionActionMap.Keys)
		{
			if (t.Contains(gameObject1, gameObject2, gameObject3))
			{
				trio = t;
				break;
			}
		}
	
		if (trio != null)
		{
			if (action != null)
			{
				projectionActionMap[trio] = action;
			}
			else
			{
				projectionActionMap.Remove(trio);
			}
		}
		else if (action != null)
		{
			trio = new ProjectionTrio(gameObject1, gameObject2, gameObject3);
			projectionActionMap[trio] = action;
		}
	}
	
	// Projection doesn't take the order of game objects into account unlike synergy does. projectionActionMap keeps track of sets of objects,
	// so remove removes one of the sets that it contains.
	public void RemoveProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
	{
		foreach (ProjectionTrio trio in projectionActionMap.Keys)
		{
			if (trio.Contains(gameObject1, gameObject2, gameObject3))
			{
				// Returning right after Remove matters: continuing the foreach over Keys after
				// modifying the dictionary would throw InvalidOperationException.
				projectionActionMap.Remove(trio);
				
				return;
			}
		}
	}
	
	public bool HasProjectionAction()
	{
		 return !IsPrecognitionUnlocked() && (projectionActionMap.Count > 0 || defaultProjectionAction != null);
	}
	
	// Adds the triggered, error, and finished actions for a game object. If any are null, we just remove this game object as if we hadn't
	// even tried to add it to begin with.
	public void SetRegressionActions(GameObject gameObject, IAction triggered, IAction error, IAction finished)
	{
		if (triggered != null && error != null && finished != null)
		{
			regressionActionMap[gameObject] = triggered;
			regressionErrorMap[gameObject] = error;
			regressionFinishedMap[gameObject] = finished;
		}
		else
		{
			RemoveRegressionActions(gameObject);
		}
	}
	
	// Simply removes the gameobject from the regression queue. If none exist, the regression can't be activated.
	public void RemoveRegressionActions(GameObject gameObject)
	{
		if (regressionActionMap.ContainsKey(gameObject))
		{
			regressionActionMap.Remove(gameObject);
			regressionErrorMap.Remove(gameObject);
			regressionFinishedMap.Remove(gameObject);
			
			// Removing a registered object also ends any stage-two regression, even if the removed
			// object was not the one being regressed.
			isStageTwoRegression = false;
			regressionPassed = false;
		}
	}
	
	// Returns true if the current script has a regression action for particular game object, false otherwise.
	public bool HasRegressionAction(GameObject gameObject)
	{
		return !IsPrecognitionUnlocked() && regressionActionMap.ContainsKey(gameObject);
	}
	
	// Records whether the script has declared that you passed the stage one regression game
	public void RegressionPassed(bool passed)
	{
		regressionPassed = passed;
	}
	
	public bool IsStageTwoRegression()
	{
		return isStageTwoRegression;
	}

	public void SetDefaultSynergyAction(IAction action)
	{
		defaultSynergyAction = action;
	}
	
	public void RemoveDefaultSynergyAction()
	{
		defaultSynergyAction = null;
	}
	
	// Sets the synergy error action
	public void SetSynergyErrorAction(IAction action)
	{
		synergyErrorAction = action;
	}
	
	public void TagSynergyItem(string tag, InventoryItem item)
	{
		// synergyItemMap stores lists of synergy tags that each item is associated with. Thus if you have an item and we're
		// looking for tags B and C, we can check the B list and the C list to see if the item exists in either one.
		
		if (!synergyItemMap.ContainsKey(item.Name))
		{
			synergyItemMap[item.Name] = new List<string>();
		}

		// We want to make sure that there are no duplicates of tags
		if (!synergyItemMap[item.Name].Contains(tag))
		{
			synergyItemMap[item.Name].Add(tag);
		}
	}
	
	// Sets a synergy action to a specific tag. We also store requiredTotal which tells us
	// how many items the player is required to have to make the tag key functional.
	public void SetSynergyAction(string tag, int requiredTotal, IAction action)
	{
		if (action != null)
		{
			synergyActionMap[tag] = action;
			// requiredTotal is the item count at which the tag completes. With 3, for example,
			// choosing 2 tagged items shows the blurred image and "SynergyNoise3-2" noise.
			synergyTotalMap[tag] = requiredTotal;
			
			// If we already have the tag, we don't want to reset its value
			
			if (!synergyFlagMap.ContainsKey(tag))
			{
				// synergyFlagMap must hold every tag referenced from synergyItemMap;
				// GetSynergyImage and HasSynergyAction index it without a check.
				synergyFlagMap[tag] = false;
			}
		}
		else
		{
			RemoveSynergyAction(tag);
		}
	}
	
	// Single-item responses are equivalent to a tag that has no action attached to it, so we can pass null
	public void RemoveSynergyAction(string tag)
	{
		if (synergyActionMap.ContainsKey(tag))
		{
			synergyActionMap.Remove(tag);
		}
		
		if (synergyTotalMap.ContainsKey(tag))
		{
			synergyTotalMap.Remove(tag);
		}
		
		if (synergyFlagMap.ContainsKey(tag))
		{
			// The flag is kept but cleared rather than removed, so lookups for items still tagged
			// with it keep working.
			synergyFlagMap[tag] = false;
		}
	}
	
	// Toggles whether a synergy action for a specific tag is enabled. Even if a tag has no action assigned, it will still be added (to allow for single-item responses)
	public void ToggleSynergyAction(string tag, bool enable)
	{
		synergyFlagMap[tag] = enable;
		
		if (!synergyActionMap.ContainsKey(tag))
		{
			// A tag with a null action and a MaxValue total can never complete. Choosing items for
			// it still gives a partial image, and confirming runs the default action.
			synergyActionMap[tag] = null;
		}
		
		if (!synergyTotalMap.ContainsKey(tag))
		{
			synergyTotalMap[tag] = Int32.MaxValue;
		}
	}

	// Returns true if the current script has a synergy action for any inventory item
	public bool HasSynergyAction()
	{
		// If any of the synergy flags are enabled, return true
		
		if (PosScript.GetGlobalBool("Unlocked_Synergy"))
		{
			foreach (string tag in synergyFlagMap.Keys)
			{
				if (synergyFlagMap[tag])
				{
					return !IsPrecognitionUnlocked();
				}
			}
		}
		
		return false;
	}

	// Returns true if the inv item participates in some synergy action
	public bool HasSynergyAction(string invItem)
	{
		if (PosScript.GetGlobalBool("Unlocked_Synergy"))
		{
			// If the item even exists in the synergy item map...
			if (!IsPrecognitionUnlocked())
			{
				if (synergyItemMap.ContainsKey(invItem))
				{
					foreach (string tag in synergyItemMap[invItem])
					{
						// Throws if the item was tagged with a name that was never passed to
						// SetSynergyAction or ToggleSynergyAction.
						if (synergyFlagMap[tag])
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

	public Rect DrawSynergyImage(Texture2D synergyImage)
	{
		// Matches OnGUI's background width, so the image is placed flush with the right edge of
		// the centred background.
		float width = synergyBackground.width * Screen.height / synergyBackground.height;
		
		float scaleFactor = PosUiFitter.GetXScaleFactor();
		float x = (Screen.width + width) / 2 - synergyImage.width * scaleFactor;
		float y = (Screen.height - synergyImage.height * scaleFactor) / 2;
		float imageWidth = synergyImage.width * scaleFactor;
		float imageHeight = synergyImage.height * scaleFactor;
		
		Rect imageRect = new Rect(x, y, imageWidth, imageHeight);
		
		if (currentSynergyTag != null)
		{
			if (currentSynergyCount >= synergyTotalMap[currentSynergyTag])
			{
				// 5.625 is the peak scale of the synergy glow. It pulses with the same parabola as
				// the button glow, 0 to 5.625 and back every synergyGlowDuration seconds.
				synergyGlowSize = 5.625f * (-Mathf.Pow(synergyGlowTimeStep * 2 - 1, 2) + 1);
				
				float tempWidth = synergyGlowSize * PosUiFitter.GetXScaleFactor() * synergyGlow.width;
				float tempHeight = synergyGlowSize * PosUiFitter.GetXScaleFactor() * synergyGlow.height;
				
				Rect tempRect = new Rect(imageRect.x + (imageRect.width - tempWidth) / 2, imageRect.y + (imageRect.height - tempHeight) / 2, tempWidth, tempHeight);
				GUI.DrawTexture(tempRect, synergyGlow);
			}
		}
		
		GUI.DrawTexture(imageRect, synergyImage);
		
		return imageRect;
	}
	
	// Returns the constant image given an input list. Adds noise images to a parameter based upon what item was clicked
	public Texture2D GetSynergyImage(List<string> items, List<Texture2D> noiseImages)
	{
		// The current tag and count are recalculated from scratch on every call, so they always
		// describe the item list given last.
		noiseImages.Clear();
		currentSynergyTag = null;
		currentSynergyCount = 0;
		
		if (items.Count == 0)
		{
			return Resources.Load("Interfaces/Cognition/Cognition_Synergy_Blank", typeof(Texture2D)) as Texture2D;
		}
		
		List<string> possibleTags = null; // We store the possible tags in a list in case two items are associated with the same tag

		foreach (string item in items)
		{
			// If the item doesn't even exist in the itemmap, we can't do anything
			if (!synergyItemMap.ContainsKey(item))
			{
				possibleTags = null;
				break;
			}
			
			// If the tags are null, that means this is the first item we're checking, and so we load the associated tags
			if (possibleTags == null)
			{
				possibleTags = new List<string>();
				
				foreach (string tag in synergyItemMap[item])
				{
					if (synergyFlagMap[tag])
					{
						possibleTags.Add(tag);
					}
				}
				
				// The tag flags may not be turned on, in which case we doesn't have an action and can't do anything
				if (possibleTags.Count == 0)
				{
					possibleTags = null;
					break;
				}
			}
			else
			{
				// Otherwise, we have to check to see if each item we click shares any tags with the previous items. If they don't share
				// the tag, then they can't have any sort of synergy interaction.
				
				bool foundTag = true;
				
				// noTag is used to capture all the tags that we enabled, but the item didn't have. We need this so that we can remove
				// these from possibleTags so they don't count as matches.
				List<string> noTag = new List<string>();
				noTag.AddRange(possibleTags);
				
				foreach (string tag in synergyItemMap[item])
				{
					if (synergyFlagMap[tag])
					{
						if (!possibleTags.Contains(tag))
						{
							possibleTags = null;
							foundTag = false;
							break;
						}
						else
						{
							noTag.Remove(tag);
						}
					}
				}
				
				if (!foundTag)
				{
					break;
				}
				
				foreach (string tag in noTag)
				{
					possibleTags.Remove(tag);
				}
			}
		}
		
		if (possibleTags != null)
		{
			if (possibleTags.Count > 0)
			{
				// Find the best tag, where the required total can't be less than the number of items clicked
				int lowestRequirement = Int32.MaxValue;
				
				foreach (string tag in possibleTags)
				{
					int requirement = synergyTotalMap[tag];
					
					if (items.Count <= requirement && requirement < lowestRequirement)
					{
						lowestRequirement = requirement;
						currentSynergyTag = tag;
					}
				}
				
				// If none satisfy that condition, we try again, this time where the required total is less than the number
				// of items clicked.
				if (currentSynergyTag == null)
				{
					lowestRequirement = Int32.MaxValue;
				
					foreach (string tag in possibleTags)
					{
						int requirement = synergyTotalMap[tag];
						
						if (items.Count > requirement && requirement < lowestRequirement)
						{
							lowestRequirement = requirement;
							currentSynergyTag = tag;
						}
					}
				}
			}
		}

		Texture2D constantImage = null;
		string noiseImagesPath = null;

		// Depending on if we found the best tag, we load the appropriate image and noise images for the constant image
		
		if (currentSynergyTag == null)
		{
			constantImage = Resources.Load("Interfaces/Cognition/Cognition_Synergy_White", typeof(Texture2D)) as Texture2D;
			noiseImagesPath = "Interfaces/Cognition/SynergyNoiseFull";
		}
		else
		{
			currentSynergyCount = items.Count;
			
			// A partial selection prefers the "_Blur" image and falls back to the plain tag image.
			// A completed one uses the plain image directly.
			if (currentSynergyCount < synergyTotalMap[currentSynergyTag])
			{
				constantImage = Resources.Load("Interfaces/Cognition/Cognition_Synergy_" + currentSynergyTag + "_Blur", typeof(Texture2D)) as Texture2D;
			}
			
			if (constantImage == null)
			{
				constantImage = Resources.Load("Interfaces/Cognition/Cognition_Synergy_" + currentSynergyTag, typeof(Texture2D)) as Texture2D;
			}
			
			if (constantImage == null)
			{
				// Without any tag image, black is shown with no noise, so noiseFree becomes true
				// even if the selection is still partial.
				constantImage = Resources.Load("Interfaces/Cognition/Cognition_Synergy_Black", typeof(Texture2D)) as Texture2D;
			}
			else if (currentSynergyCount < synergyTotalMap[currentSynergyTag])
			{
				// The noise folder is keyed by total and count, e.g. "SynergyNoise3-1" for 1 of 3
				// items.
				noiseImagesPath = "Interfaces/Cognition/SynergyNoise" + synergyTotalMap[currentSynergyTag] + "-" + currentSynergyCount;
			}
		}

		if (noiseImagesPath != null)
		{
			UnityEngine.Object[] images = Resources.LoadAll(noiseImagesPath, typeof(Texture2D));

			foreach (UnityEngine.Object image in images)
			{
				Texture2D texture = image as Texture2D;
				
				if (texture != null)
				{
					noiseImages.Add(texture);
				}
			}
			
			// noiseFree is true only when no noise folder was chosen, either because the selection
			// is complete or because the black fallback was used. IsSynergyDone reports this
			// value.
			noiseFree = false;
		}
		else
		{
			noiseFree = true;
		}

		return constantImage;
	}
	
	
	
	public void SetPreCognitionAction(GameObject gameObject, IAction action)
	{
		if (action != null)
		{
			preCognitionActionMap[gameObject] = action;
		}
		else
		{
			RemovePreCognitionAction(gameObject);
		}
	}

	public void RemovePreCognitionAction(GameObject gameObject)
	{
		if (preCognitionActionMap.ContainsKey(gameObject))
		{
			preCognitionActionMap.Remove(gameObject);
		}
	}
	
	public bool HasPreCognitionAction(GameObject gameObject)
	{
		return preCognitionActionMap.ContainsKey(gameObject);
	}
	
	// Sets the locked mode to true or false--this is when we opened up prefs and want to lock the GUI
	public void SetLockedMode(bool lockedMode)
	{
		this.lockedMode = lockedMode;
	}
	
	public bool IsSynergyDone()
	{
		return noiseFree && CurrentCognitionMode == CognitionMode.Synergy;
	}
}
