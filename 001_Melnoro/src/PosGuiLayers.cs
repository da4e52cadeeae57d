using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using Melnoro.Hotspots;
using Melnoro.LogicManager;
using Melnoro.Characters;
using Melnoro.ThreadAction;

public class PosGuiLayers
{	
  public static string GameVersion = "1.00";
	
	/// \brief Whether the Steam file exists - meaning that this is the Steam build
	public static bool IsSteamVersion = false;

  /// \brief True if this is a build with MP4 movies, false if WMVs
  public static bool MP4Ready = false;
  /// \brief Whether the Steam build is a debug build
	public static bool IsSteamDebug = false;
  /// \brief True if this is a debug build
  public static bool IsDebug = false;
  /// \brief True if this is a demo build with limited gameplay, false if this is the full game
  public static bool IsDemo = false;
  /// \brief True if this is a build that shouldn't connect to the network (promo builds e.g.)
  public static bool HideExternalLinks = false;

  /// \brief Set from ini files, true if the save data should be loaded when the intro and title screen are visited;
  /// false if no data load happens until the Load button is clicked.
  public static bool LoadCustomSaveDataInMenu = false;

	static bool isBusy = false;

  public static bool shouldToggleSleep = true;

	/// \brief Whether the character is moving via a character path click, so that hotspots can throw a speed flag
	public static bool CharacterPathClick { get; set; }
  /// \brief Whether the GUI is busy or not (i.e. this can be used to prevent GUI input)
  public static bool IsBusy { 
        get { return isBusy;}
        set { 	isBusy = value; } }

  /// \brief Whether interface is off or not (i.e. this can be used to prevent interface)
  public static bool IsGUIOff { get; set; }

  /// \brief Whether to hide the overlay GUI (i.e. when the user is on the main menu, they should not see the overlay UI)
  public static bool HideOverlayGUI { get; set; }

	/// \brief A flag to hide the overlay hover text, that gets toggled back
	public static bool HideOverlayGUIFlags_HoverTextOn { get; set; }
	
	/// \brief Whether to let hotspots get their mousedown callbacks even when conditions are not met (e.g. in walkbuttons)
  public static bool HotspotTriggerOverride { get; set; }

	/// \brief Whether to let hotspots continue holding down generalized long-press buttons
  public static bool HotspotTriggerOverride2 { get; set; }

	/// \brief Whether to disable even interaction with the generalized long-press button (e.g. on the noir screen)
  public static bool DisableLongPressHotspot { get; set; }

	/// \brief Whether to disable all other buttons, so that you're just holding for the long-press hotspot
  public static bool DisableHotspotButton { get; set; }

	/// \brief Whether to disable walking
  public static bool NoWalking { get; set; }

	/// \brief Whether to disable FOV when something is zoomed in
  public static bool NoTeleporting { get; set; }

	/// \brief Whether there's an extra sequence playing
  public static bool ExtraSequencePlaying { get; set; }
  public static bool SpecialSelectionMode { get; set; }

  /// \brief Whether saving (including Auto-save) is disabled in this scene. An example is the Night Club fight -- don't allow Auto-save at that time.
  public static bool IsSavingDisabled { get; set; }

  /// \brief A multiplier to change the background music volume at any given time
  public static float MusicMultiplier { get; set; }
	/// MUSIC MULTIPLIER 2 IS ONLY USED BY INDIVIDUAL PUZZLES. It gets multiplied by the noir static multiplier.
  public static float MusicMultiplier2 { get; set; }

  /// \brief A multiplier to change the SFX volume at any given time
  public static float SFXMultiplier { get; set; }
	/// SFX MULTIPLIER 2 IS ONLY USED BY INDIVIDUAL PUZZLES. It gets multiplied by the noir static multiplier.
  public static float SFXMultiplier2 { get; set; }

  /// \brief Whether we're in the middle of recording a script (for uberFontEditor)
	public static bool RecordingMocap { get; set; }

  /// \brief Keep track of our current sequences running
  public static int CurrentBusySequences { get; protected set; }

  /// \brief Keep track of our current sequences running
  public static int CurrentGUIOffSequences { get; protected set; }

  static bool isSkippingGameEvent = false;
  public static bool SkippingGameEvent {
    get { return isSkippingGameEvent; }
    set 
    { 
      isSkippingGameEvent = value;
      // Turning skipping on or off changes the speed of the screen wipe when one is in use, and
      // the global time scale otherwise.
      if (isSkippingGameEvent)
      {
        if (ScreenWipe.InUse == false)
        {
          LogicManager.InterfaceManager.SetFastTimeScale();
        }
        else
        {
          ScreenWipe.use.FastForward();
        }
      }
      else
      {
        if (ScreenWipe.InUse == false)
        {
          LogicManager.InterfaceManager.SetNormalTimeScale();
        }
        else
        {
          ScreenWipe.use.PlayNormal();
        }
      }
    }
  }

	/// \brief tells us whether we are on a mobile platform
	static bool isMobile = false;

  public static int ClickCount {get; set;}

	static int cameraHideCount = 0;

	/// \brief A struct to store a reference to a camera and its original culling mask.
	private struct DisabledCamera
	{
		public Camera camera;
		public int originalMask;
	}

	/// \brief A store of disabled cameras and their original culling masks (for DisableCameras())
	static IList<DisabledCamera> disabledCameras = null;

  static bool isSwipeScrolling = false;
  /// \brief Distance a scrolling swipe with the mouse button down has travelled this gesture
  static float swipeDistance = 0;
  static float swipeLastY = 0;
	
	// PAUSE FUNCTIONS
	
  static List<string> PauseTimers = new List<string>();

  public static Vector3 clickedPos = Vector3.zero;

  /// Reset the hover hit test caching per frame, triggering ClickUpdate
  static int ignoreRaycastLayer;
  static float lastHitTestTime = 0;
  static GUIElement lastFoundElement = null;
  static Transform lastFoundTransform = null;
  static Plane viewportPlane;
  static Camera lastViewportCamera = null;
  static float lastFOV = -1;

  public static GameObject lastClickedObject;


  static PosGuiLayers()
  {
    // The volume multipliers start at 1 so that unchanged volumes pass through as is.
    MusicMultiplier = 1f;
    MusicMultiplier2 = 1f;
    SFXMultiplier = 1f;
    SFXMultiplier2 = 1f;

    // Build flags come from optional text assets in Resources. The presence of the asset is what
    // matters; only Version's text is read.
    TextAsset versionFile = Resources.Load<TextAsset>("Version");
    if(versionFile != null)
      GameVersion = versionFile.text;
    
	  TextAsset steamFile = Resources.Load<TextAsset>("Steam");
	  IsSteamVersion = (steamFile != null);

    TextAsset mp4File = Resources.Load<TextAsset>("MP4");
    MP4Ready = (mp4File != null);
		
    isMobile = true;

    // The layer index is cached once and used to mask out Ignore Raycast in every hit test.
    ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
  }

  // ResetPauseTimers is the only safe way to pause ALL pauses in the game. To prevent "6 pauses, 5 unpauses" from screwing stuff up which happens from time to time otherwise.
  public static void ResetPauseTimers()
  {
    PauseTimers.Clear();
  }

	/// \brief Allows us to determine whether the game is currently paused, and if so, by what.
  public static bool IsNotPaused()
  {
			// Any remaining tag keeps the game paused. ResetPauseTimers clears all of them at
			// once.
			return PauseTimers.Count == 0;
  }
	
	/// \brief Pauses the game with a tag to determine whether pauses should be carried out and what sort of pauses they are 
  public static void IncrementPauseTimers(string pauseSource)
  {
    // Only add a new value to the pause timers if it doesn't already exist in the list
    if (PauseTimers.Contains(pauseSource) == false)
    {
      PauseTimers.Add(pauseSource);
    }
  }
	
	/// \brief Ends the pause initiated by the given timer source
  public static void DecrementPauseTimers(string pauseSource)
  {
    if (PauseTimers.Contains(pauseSource) == true)
    {
      PauseTimers.Remove(pauseSource);
    }
  }
	
	public static void IncrementBusySequenceCounter()
	{
		PosGuiLayers.CurrentBusySequences++;
    // Setting IsBusy directly bypasses the counter. Reset or the last decrement clears it again.
    IsBusy = true;
	}

	public static void DecrementBusySequenceCounter()
	{
		PosGuiLayers.CurrentBusySequences--;
    // The counter never goes below zero, so an extra decrement cannot leave the next increment
    // unbalanced.
    if (PosGuiLayers.CurrentBusySequences < 0)
    {
      PosGuiLayers.CurrentBusySequences = 0;
    }
    
    // Busy clears only when every sequence that set it has ended.
    if (PosGuiLayers.CurrentBusySequences == 0)
    {
      PosGuiLayers.IsBusy = false;
    }
	}

  public static void ResetBusySequenceCounter()
  {
    PosGuiLayers.CurrentBusySequences = 0;
    PosGuiLayers.IsBusy = false;
  }

  public static void IncrementGUIOffCounter()
  {
    PosGuiLayers.CurrentGUIOffSequences++;
    PosGuiLayers.IsGUIOff = true;
  }

  public static void DecrementGUIOffCounter()
  {
    // This works the same way as the busy counter: it never drops below zero, and the GUI turns
    // back on only at zero.
    PosGuiLayers.CurrentGUIOffSequences--;
    if (PosGuiLayers.CurrentGUIOffSequences < 0)
    {
      PosGuiLayers.CurrentGUIOffSequences = 0;
    }

    if (PosGuiLayers.CurrentGUIOffSequences == 0)
    {
      PosGuiLayers.IsGUIOff = false;
    }
  }

  public static void ResetGUIOffCounter()
  {
    PosGuiLayers.CurrentGUIOffSequences = 0;
    PosGuiLayers.IsGUIOff = false;
  }

	/// \brief Create a game GUI object with a special parent to keep track of it
  public static T CreateGUILayer<T>(string name) where T : Component
  {
    return CreateGUILayer<T>(name, true);
  }
	
  public static T CreateGUILayer<T>(string name, bool isPermanent) where T : Component
  {
    // All permanent layers share one persistent "Gameplay" parent, created on first use.
    GameObject gamePlayParent = GameObject.Find("Gameplay");
    if (gamePlayParent == null)
    {
      gamePlayParent = new GameObject("Gameplay");

      // make it persistent over the game
      GameObject.DontDestroyOnLoad(gamePlayParent);
    }

    GameObject gameObject = new GameObject(name);
    if (isPermanent)
    {
      // Non-permanent layers are neither parented nor kept across scene loads, so they vanish with
      // the scene.
      GameObject.DontDestroyOnLoad(gameObject);
      gameObject.transform.parent = gamePlayParent.transform;
    }

    return gameObject.AddComponent<T>();
  }

	/// \brief Tells us whether a given point in screen coordinates intersects a GUI element
	/// \note The GUI requires that mousePos be Default, Mobile, or GUI based, whereas GUIElement requires FarPlane based
	static bool ContainsMousePos(GUIElement guiElement, Vector3 mousePos)
	{
		Rect guiRect = guiElement.GetScreenRect();
		
    // Scale the GUI rect to the main camera's viewport.
		float scaleRectX = guiRect.x * Camera.main.rect.width + Camera.main.rect.x * Screen.width;
		float scaleRectY = guiRect.y * Camera.main.rect.height + Camera.main.rect.y * Screen.height;
		float scaleRectWidth = guiRect.width * Camera.main.rect.width;
		float scaleRectHeight = guiRect.height * Camera.main.rect.height;
		Rect scaledGUIRect = new Rect(scaleRectX, scaleRectY, scaleRectWidth, scaleRectHeight);
		
    return scaledGUIRect.Contains(mousePos);
	}

	/// \brief Tells us what GUI element intersects a given point in screen coordinates, if any.
	/// \note The GUI requires that mousePos be Default, Mobile, or GUI based, whereas GUIElement requires FarPlane based
	static GUIElement HitTest(Vector3 mousePos)
	{
	  // Starting at float.MinValue lets any element qualify. Among overlapping hits, the one with
	  // the greatest local z wins.
	  float closestDepth = float.MinValue;
	  GUIElement foundElement = null;
	  
	  // Go through all GUIElements and find potential hits
	  var found = GameObject.FindObjectsOfType(typeof(GUIElement));
	  foreach (var f in found)
	  {
	    GUIElement e = (GUIElement)f;
	    if (e.enabled && IsOnViewableLayer(e.gameObject))
      {
	      if (e.transform.localPosition.z > closestDepth && ContainsMousePos(e, mousePos))
	      {
	        foundElement = e;
	        closestDepth = e.transform.localPosition.z;
	      }
	    }
	  }
	  return foundElement;
	}

  /// <summary>
  /// Updates the mouse hover on the next frame only, if something already called this Update and we're still checking inputs. This also caches idenitfied hover elements and object layers.
  /// </summary>
  /// <param name="forceRefresh">Force an Update even if we've refreshed within the last .017 seconds</param>
  static void UpdateMouseHover(bool forceRefresh)
  {
    // Hover hit tests run at most about once per 17 ms, roughly once a frame at 60 fps. A forced
    // refresh always runs.
    if (forceRefresh || Time.realtimeSinceStartup - lastHitTestTime > 0.017f)
    {
      lastHitTestTime = Time.realtimeSinceStartup;
      lastFoundElement = null;
      lastFoundTransform = null;
      Vector3 inputPos = Input.mousePosition;
      if (forceRefresh)
      {
        // Forced refreshes come from ClickUpdate and test the stored click position rather than
        // the live mouse position.
        inputPos = clickedPos;
      }
      GUIElement foundElement = HitTest(inputPos);
      // Also check if we're over a 3D object clickable area
      if (foundElement != null)
      {
        if (IsLeftMouseDown(false))
        {
          Debug.Log("Clicked on: " + foundElement.name);      
        }
        lastFoundElement = foundElement;
      }
      else
      {
        // The 3D raycast runs only when no GUI element was hit. At most one of the two cached
        // results is set at a time.
        Ray ray = Camera.main.ScreenPointToRay(inputPos);
        RaycastHit hit;
        // Layers the main camera does not render and the Ignore Raycast layer are excluded. This
        // keeps 3D hits consistent with IsOnViewableLayer.
        Physics.Raycast(ray, out hit, Camera.main.farClipPlane, Camera.main.cullingMask & ~(1 << ignoreRaycastLayer));
        // When the raycast misses, hit.transform is null, which clears the cached transform.
        lastFoundTransform = hit.transform;
        if (lastFoundTransform != null && IsLeftMouseDown(false))
        {
          Debug.Log("Clicked on: " + lastFoundTransform.name);
        }

      }
    }
  }

  /// <summary>
  /// Called once per frame to determine if a clickable object was clicked on, and if so update it. This is for User Click Input (real clicks) only, since Mouse Hover can be done whenever. Hover may be higher frequency, in fact.
  /// </summary>
	public static void ClickUpdate()
  {
    // Forced so that the click is resolved against this frame's click position rather than a
    // cached hover result.
    UpdateMouseHover(true);

    PosClickableObject[] posClickableObjects = null;
    if (lastFoundElement != null)
      posClickableObjects = lastFoundElement.gameObject.GetComponents<PosClickableObject>();
    if (lastFoundTransform != null)
      posClickableObjects = lastFoundTransform.gameObject.GetComponents<PosClickableObject>();

    if (posClickableObjects != null)
    {
      foreach (var posClickableObject in posClickableObjects)
      {
        Debug.Log("Activated: " + posClickableObject.gameObject.name + " of type " + posClickableObject.GetType().Name);
        lastClickedObject = posClickableObject.gameObject;
        // Every PosClickableObject on the hit object gets its Update called, in component order.
        posClickableObject.Update();
      }

    }

  }

	/// \brief Tests if a point in screenspace has intersected the given GameObject
	/// \param gameObject The GameObject to test for intersection
	/// \return True if there is intersection, false if not
	/// \note Only works with GUIs and 3DGUIElements currently. Handles layer prioritization.
	/// \note Parent/Child relationships are *not* supported; an empty MVC will intersect everything its first child potentially could
	/// intersect.
	public static bool IsMouseHover(GameObject gameObject)
  {
    // Not forced, so repeated hover checks within one frame share a single hit test.
    UpdateMouseHover(false);

	  if (lastFoundElement != null)
    {
      // Compares against the object's own GUIElement only. Child objects are not searched.
      return (lastFoundElement == gameObject.GetComponent<GUIElement>());
    }
    
	  if (lastFoundTransform != null)
    {
      return (lastFoundTransform == gameObject.transform);
	  }
	  return false;
  }

	/// \brief Tests if the left mouse button has been unclicked
	/// \brief This implementation prioritizes current GUI changes instead of actual input.
	public static bool IsLeftMouseUp(bool onGUICall)
	{
		if (onGUICall)
		{
			// Valid only during OnGUI, while Event.current describes the event being processed.
			return Event.current != null && Event.current.isMouse && Event.current.button == 0 && Event.current.type == EventType.MouseUp;
		}
		else
		{
			return Input.GetMouseButtonUp(0);
		}
	}

	/// \brief Tests if the right mouse button has been unclicked
	/// \brief This implementation prioritizes current GUI changes instead of actual input.
	public static bool IsRightMouseUp(bool onGUICall)
  {
    if (onGUICall)
    {
      return Event.current != null && Event.current.isMouse && Event.current.button == 1 && Event.current.type == EventType.MouseUp;
    }
    else
    {
			return Input.GetMouseButtonUp(1);
    }
	}

	/// \brief Tests if the left mouse button has been clicked
	/// \brief This implementation prioritizes current GUI changes instead of actual input.
	public static bool IsLeftMouseDown(bool onGUICall)
	{
		if (onGUICall)
		{
			return Event.current != null && Event.current.isMouse
			&& Event.current.button == 0 && Event.current.type == EventType.MouseDown;
		}
		else
		{
			return Input.GetMouseButtonDown(0);
		}
	}

	/// \brief Tests if the left mouse button is held down
	/// \brief This implementation prioritizes current GUI changes instead of actual input.
	public static bool IsLeftMouseHeldDown(bool onGUICall)
  {
    if (onGUICall)
    {
      // Inside OnGUI, an event already consumed by another control counts as not held. Otherwise
      // the raw button state is used.
      if (Event.current == null || Event.current.type == EventType.Used)
      {
        return false;
      }
    }

    return Input.GetMouseButton(0);
  }


	/// \brief Tests to see if some input that would trigger a hotspot (hold the button) is present
	public static bool CheckHotspotTrigger()
	{
    if (IsBusy || HideOverlayGUI)
    {
      return false;
    }

    return Input.GetKey(KeyCode.Space);
	}

	/// \brief Tests to see if some input that would trigger the main menu (press escape) is present
	public static bool CheckMainMenuTriggerOnUpdate(bool calledFromSplashScene = false)
  {
    // Intro Video calls this too early and needs it to work everywhere, so it uses the calledFromSplashScene optional variable
    if (IsBusy || (!calledFromSplashScene && HideOverlayGUI))
    {
      return false;
    }

  	// Reacts on key release rather than press, so one Escape tap fires once.
  	return Input.GetKeyUp(KeyCode.Escape);
	}
	
	/// \brief Tests to see if some input that would trigger the main menu (press escape) is present
	public static bool CheckMainMenuTrigger(bool calledFromSplashScene = false)
  {
    // Intro Video calls this too early and needs it to work everywhere, so it uses the calledFromSplashScene optional variable
    if (IsBusy || (!calledFromSplashScene && HideOverlayGUI))
    {
      return false;
    }

		Event current = Event.current;

		// Event.current is only set during OnGUI, so this method, the save trigger and the load
		// trigger must be called from there.
		return (current.isKey && current.type == EventType.KeyUp && current.keyCode == KeyCode.Escape);
	}

  /// \brief Tests to see if some input that would trigger the save key (press F5) is present
  public static bool CheckSaveTrigger()
  {
    if (IsBusy || HideOverlayGUI || IsSavingDisabled)
    {
      return false;
    }
  
    Event current = Event.current;

    return (current.isKey && current.type == EventType.KeyUp && current.keyCode == KeyCode.F5);
  }

  /// \brief Tests to see if some input that would trigger the load key (press F7) is present
  public static bool CheckLoadTrigger()
  {
    if (IsBusy || HideOverlayGUI)
    {
      return false;
    }

    Event current = Event.current;

    return (current.isKey && current.type == EventType.KeyUp && current.keyCode == KeyCode.F7);
  }

	/// \brief Returns the current click count
	public static int GetClickCount()
  {
      return ClickCount;
	}

  /// \brief Tests to see if two rectangles intersect
  public static bool RectsIntersect(Rect rect1, Rect rect2)
  {
      float rect1xMax = rect1.xMax;
      // Rects that touch exactly on an edge count as intersecting, because only strict separation
      // returns false.
      if (rect1.xMin > rect2.xMax || rect1xMax < rect2.xMin)// Check for x-axis separation
		  {
        return false;
      }
      
		  float rect1yMax = rect1.yMax;
		  if (rect1.yMin > rect2.yMax || rect1yMax < rect2.yMin)// Check for y-axis separation
		  {
		    return false;
      }
		
	  return true;
  }
	
  /// \brief Tests to see if two time spans intersect
	public static bool TimeSpansIntersect(System.TimeSpan start1, System.TimeSpan duration1,
	                                      System.TimeSpan start2, System.TimeSpan duration2)
	{
		// Check for x-axis separation
	  if (start1 > start2 + duration2 || start1 + duration1 < start2)
	  {
	    // Spans that only touch at their end points count as intersecting.
	    return false;
	  }
	  
	  return true;

	}
	
	/// \brief Tests to see if the gameobject is on a layer that the main camera sees.
  public static bool IsOnViewableLayer(GameObject gameObject)
  {
      // An object on the Ignore Raycast layer is never viewable, even when the camera renders that
      // layer.
      return  ((Camera.main.cullingMask & ~(1 << ignoreRaycastLayer)) & (1 << gameObject.layer)) != 0;
  }

	/// \brief Gets a plane representing the front viewport of the main camera
	public static Plane GetViewportPlane()
	{
		// The plane is rebuilt only when the main camera or its field of view changes. Moving the
		// camera without changing its FOV keeps the old plane.
		if (Camera.main != lastViewportCamera || lastViewportCamera.fieldOfView != lastFOV)
		{
			// The three points lie on the near clip plane at viewport corners (0,1), (0,0) and
			// (1,0). Their order sets which way the plane's normal faces.
			viewportPlane = new Plane(GetCamPoint(0, 1), GetCamPoint(0, 0), GetCamPoint(1, 0));
			lastViewportCamera = Camera.main;
			lastFOV = lastViewportCamera.fieldOfView;
		}
		return viewportPlane;
	}
	
	/// \brief Get a point of the camera given a 2-D coordinates
	static Vector3 GetCamPoint(float x, float y)
	{
		return Camera.main.ViewportToWorldPoint(new Vector3(x, y, Camera.main.nearClipPlane));
	}

  /// \brief removes silly characters from the filename...
  public static string RemoveInvalidFilenameCharacters(string filename)
  {
    // Null or empty names are returned unchanged.
    if (!String.IsNullOrEmpty(filename))
    {
      List<char> invalidFilenameCharacters = new List<char>();

      char[] charsToAdd;

      charsToAdd = @"""#%&*/:<>?\{|}~".ToCharArray();
      invalidFilenameCharacters.AddRange(charsToAdd);

      charsToAdd = "\r\n".ToCharArray();
      invalidFilenameCharacters.AddRange(charsToAdd);

      charsToAdd = System.IO.Path.GetInvalidPathChars();
      invalidFilenameCharacters.AddRange(charsToAdd);

      charsToAdd = System.IO.Path.GetInvalidFileNameChars();
      invalidFilenameCharacters.AddRange(charsToAdd);

      // Path separators are stripped too, so the result cannot point into another directory.
      charsToAdd = new char[] { System.IO.Path.PathSeparator, System.IO.Path.AltDirectorySeparatorChar };
      invalidFilenameCharacters.AddRange(charsToAdd);

      // Substitute the bad chars with an empty char
      for (int i = 0; i < invalidFilenameCharacters.Count; i++)
      {
        // Each listed character is removed rather than replaced. For example, a:b/c becomes abc.
        filename = filename.Replace(invalidFilenameCharacters[i].ToString(), string.Empty);
      }
    }
    
    return filename;
  }

  /// \brief Takes a screenshot of the current game.
  /// \param[in] size Specifies the scale for the screenshot (must be a fraction). Use 1 to keep the current size.
  /// \return A Texture2D of the screenshot
  /// \note Objects created with this function must be destroyed via UnityEngine.Object.Destroy()
  public static Texture2D TakeThumbnailedScreenshot(float size)
  {
    Texture2D screenshot = new Texture2D(Screen.width, Screen.height);

    // Read in the screenshot image from the screen
    screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    screenshot.Apply();

    // Downscale the image if the requested size is not 1 (i.e. the same as the game screen)
    if (size != 1)
    {
      Texture2D fullSize = screenshot;
      screenshot = ScaleTexture(fullSize, (int)(Screen.width * size), (int)(Screen.height * size));
      GameObject.Destroy(fullSize);
    }
    return screenshot;
  }

  /// \brief Takes a screenshot of the current game scaled to the given size and saves it to the passed in path.
  /// \param[in] size Specifies the scale for the screenshot (must be a fraction).
  /// \param[in] path The path to which the file should be written.
  /// \note Suggested extension for path is .png -- PNG encoding requires RGB24 or ARGB32. PNG is ideal for save thumbnails, and ideally has been scaled down to 64X64 or smaller. The default screenshot size would be 800x600 x2 bytes (RGB565) or 4 bytes (ARGB32)
  public static void TakeThumbnailedScreenshot(string screenshotPath, float size)
  {
    using (FileStream screenshot = new FileStream(screenshotPath, FileMode.Create))
    {
      TakeThumbnailedScreenshot(screenshot, size);
    }
  }

  /// \brief Takes a screenshot of the current game scaled to the given size and saves it to the passed in stream.
  /// \param[in] size Specifies the scale for the screenshot (must be a fraction).
  /// \param[in] path The path to which the file should be written.
  /// \note Suggested extension for path is .png -- PNG encoding requires RGB24 or ARGB32. PNG is ideal for save thumbnails, and ideally has been scaled down to 64X64 or smaller. The default screenshot size would be 800x600 x2 bytes (RGB565) or 4 bytes (ARGB32)
  public static void TakeThumbnailedScreenshot(Stream screenshot, float size)
  {
    Texture2D screenshotTex = new Texture2D(Screen.width, Screen.height);
    Texture2D thumbnail = null;

    try
    {
      // Read in the screenshot image from the screen
      screenshotTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
      screenshotTex.Apply();

      // Scale the image to the requested size
      thumbnail = ScaleTexture(screenshotTex, (int)(Screen.width * size), (int)(Screen.height * size));
    }
    finally
    {
      GameObject.Destroy(screenshotTex);
      screenshotTex = null;
    }

    try
    {      
      // Encode the final thumbnail into the desired format
      byte[] thumbBytes = thumbnail.EncodeToPNG();

      // Write it as a byte array
      screenshot.Write(thumbBytes, 0, thumbBytes.Length);
    }
    finally
    {
      // The thumbnail is destroyed after writing, so the caller gets bytes in the stream and no
      // texture to free.
      GameObject.Destroy(thumbnail);
      thumbnail = null;
    }
  }
  
  /// Saves a thumbnail as PNG to the given stream
  /// \param[out] screenshot The destination for the write operation
  /// \param[in] texture The pixel data to be saved
  public static void SaveThumbnail(Stream screenshot, Texture2D texture)
  {      
    try
    {
      // Encode the final thumbnail into the desired format
      byte[] thumbBytes = texture.EncodeToPNG();

      // Write it as a byte array
      screenshot.Write(thumbBytes, 0, thumbBytes.Length);
    }
    finally
    {

    }
  }

  /// \brief Takes a screenshot of the current game scaled to the given size and returns the bytes of the screenshot.
  /// \param[in] size Specifies the scale for the screenshot (must be a fraction).
  /// \return A byte[] containing the final screenshot.
  /// \note Suggested extension for path is .png -- PNG encoding requires RGB24 or ARGB32. PNG is ideal for save thumbnails, and ideally has been scaled down to 64X64 or smaller. The default screenshot size would be 800x600 x2 bytes (RGB565) or 4 bytes (ARGB32)
  public static byte[] TakeThumbnailedScreenshotBytes(float size)
  {
    Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
    Texture2D thumbnail = null;

    try
    {
      // Read in the screenshot image from the screen
      screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
      screenshot.Apply();

      // Scale the image to the requested size
      thumbnail = ScaleTexture(screenshot, (int)(Screen.width * size), (int)(Screen.height * size));
    }
    finally
    {
      Texture2D.Destroy(screenshot);
      screenshot = null;
    }

    try
    {
      // Encode the final thumbnail into the desired format
      byte[] thumbBytes = thumbnail.EncodeToPNG();

      return thumbBytes;
    }
    finally
    {
      // finally runs after the return value is computed, so the bytes are returned and the texture
      // is still released.
      Texture2D.Destroy(thumbnail);
      thumbnail = null;
    }
  }

  /// \brief Takes a texture and returns it as a PNG byte array
  /// \param[in] texture The pixel data to be encoded
  /// \return A byte[] containing the final pixel data as a PNG
  public static byte[] SaveThumbnailBytes(Texture2D texture)
  {
    try
    {
      // Encode the final thumbnail into the desired format
      byte[] thumbBytes = texture.EncodeToPNG();

      // Write it as a byte array
      return thumbBytes;
    }
    finally
    {

    }
  }

  /// \brief Returns a scaled copy of the given texture
  /// \param[in] source Texture2D to get scaled down
  /// \param[in] targetWidth Target width in pixels
  /// \param[in] targetHeight Target height in pixels
  /// \return Texture2D greater than zero size in both dimensions
  static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
  {
    // The target format matches the source so SetPixels can write the sampled colours directly.
    // Both target sizes must be above zero, or the Texture2D constructor fails.
    Texture2D tmpTexture = new Texture2D(targetWidth, targetHeight, source.format, true);

    Color[] pixels = tmpTexture.GetPixels(0);
    float xfactor = 1.0f / (float)source.width * ((float)source.width / (float)targetWidth);
    float yfactor = 1.0f / (float)source.height * ((float)source.height / (float)targetHeight);
    for (int i = 0; i < pixels.Length; i++)
    {
      // xfactor reduces to 1/targetWidth, and yfactor to 1/targetHeight, so each destination pixel
      // samples normalised UVs in [0,1). For example, with a 200-wide target, i = 450 maps to
      // column 50 (u = 0.25) and row 2 (v = 2/targetHeight). The pixel array is row-major, so i %
      // width gives the column and i / width gives the row.
      pixels[i] = source.GetPixelBilinear(xfactor * ((float)i % targetWidth), yfactor * Mathf.Floor(i / targetWidth));
    }

    tmpTexture.SetPixels(pixels, 0);
    tmpTexture.Apply();

    return tmpTexture;
  }

  /// \brief Loads a screenshot from a file path so that it is ready to be displayed in the UI Texture class
  /// \return A Texture2D instance 1x1 in size if invalid, else the actual scaled screenshot data
  public static Texture2D LoadThumbnailedScreenshot(string screenshotPath)
  {
    // The 4x4 size is a placeholder, because LoadImage resizes the texture to the decoded image.
    // If decoding fails, the texture does not hold the image.
    Texture2D thumbnail = new Texture2D(4, 4);

    // Clamp so the edges don't wrap around
    thumbnail.wrapMode = TextureWrapMode.Clamp;

    // ReadAllBytes throws when the file is missing. No empty texture is returned in that case.
    byte[] fileData = File.ReadAllBytes(screenshotPath);
    thumbnail.LoadImage(fileData);

    return thumbnail;
  }

  /// \brief Loads a screenshot from a file stream so that it is ready to be displayed in the UI Texture class
  /// \return A Texture2D instance 1x1 in size if invalid, else the actual scaled screenshot data
  public static Texture2D LoadThumbnailedScreenshot(Stream stream)
  {
    int offset = 0;
    // Only up to stream.Length bytes are read, which means the stream must support Length. A short
    // read stops early and leaves the rest of the buffer zero.
    int remaining = (int)stream.Length;
    byte[] buffer = new byte[stream.Length];
    while (remaining > 0)
    {
      int read = stream.Read(buffer, offset, remaining);
      if (read <= 0)
        break;
      offset += read;
      remaining -= read;
    }

    Texture2D thumbnail = new Texture2D(4, 4);

    // Clamp so the edges don't wrap around
    thumbnail.wrapMode = TextureWrapMode.Clamp;

    thumbnail.LoadImage(buffer);

    return thumbnail;
  }

  /// \brief Loads a screenshot from a byte array so that it is ready to be displayed in the UI Texture class
  /// \return A Texture2D instance 1x1 in size if invalid, else the actual scaled screenshot data
  public static Texture2D LoadThumbnailedScreenshot(byte[] imgBytes)
  {
    Texture2D thumbnail = new Texture2D(4, 4);

    // Clamp so the edges don't wrap around
    thumbnail.wrapMode = TextureWrapMode.Clamp;

    thumbnail.LoadImage(imgBytes);

    return thumbnail;
  }

	public static void InitBorders(Color borderColor, int borderWidth, Texture2D nEdge, Texture2D sEdge, Texture2D 
	                                     wEdge, Texture2D eEdge, Texture2D nwCorner, Texture2D neCorner, 
	                                     Texture2D swCorner, Texture2D seCorner, int innerRadius, Color innerColor)
	{
		// cornerRadius is the highest pixel index inside a corner. For example, borderWidth 2 and
		// innerRadius 3 give 4, so pixels 0..4 are written. The corner textures must be at least
		// (innerRadius + borderWidth) square. The edge textures must be 2 pixels in their thin
		// direction.
		int cornerRadius = borderWidth + innerRadius - 1;
		for (int i = 0; i < (innerRadius + borderWidth); i++)
		{
			Color currentColor;
			if (i < innerRadius)
			{
				currentColor = innerColor;
			}
			else
			{
				currentColor = borderColor;
			}

			// Make the edges constant color
			nEdge.SetPixel(0, i, currentColor);
			nEdge.SetPixel(1, i, currentColor);

			// The south and west edges are written mirrored (cornerRadius - i), so the fill side
			// of every edge faces the centre.
			sEdge.SetPixel(0, cornerRadius - i, currentColor);
			sEdge.SetPixel(1, cornerRadius - i, currentColor);

			wEdge.SetPixel(cornerRadius - i, 0, currentColor);
			wEdge.SetPixel(cornerRadius - i, 1, currentColor);

			eEdge.SetPixel(i, 0, currentColor);
			eEdge.SetPixel(i, 1, currentColor);

			for (int j = 0; j < (innerRadius + borderWidth); j++)
			{
				// c is the distance from the corner's pivot pixel. Within innerRadius - 1 the
				// pixel is fill colour. From innerRadius up to innerRadius + borderWidth - 1 it is
				// solid border colour. At innerRadius + borderWidth and beyond it is fully
				// transparent. The one-pixel bands between those ranges are anti-aliased.
				float c = Mathf.Sqrt(Mathf.Pow(i, 2) + Mathf.Pow(j, 2));
				if (c <= innerRadius - 1)
				{
					currentColor = innerColor;
				}
				else if (c >= (innerRadius + borderWidth))
				{
					currentColor = new Color(0, 0, 0, 0);
				}
				else if (c >= innerRadius && c <= (innerRadius + borderWidth - 1))
				{
					currentColor = borderColor;
				}
				else if (c > (innerRadius + borderWidth - 1))
				{
					// This is the outer anti-aliased band. Alpha falls linearly from 1 to 0 over
					// the last pixel. For example, with innerRadius 3 and borderWidth 2, c = 4.5
					// gives alpha 0.5.
					currentColor = new Color(borderColor.r, borderColor.g, borderColor.b, 
					                         1 - (c - (innerRadius + borderWidth - 1)));
				}
				else
				{
					// This is the inner band, where c lies between innerRadius - 1 and
					// innerRadius. The border is blended over the fill by how far c has crossed
					// into the border. For example, with c = 2.25 and innerRadius 3, edgeAlpha is
					// 0.25, so the result is 25% border and 75% fill.
					Color edgeColor = new Color(borderColor.r, borderColor.g, borderColor.b, 1 - (innerRadius - c));
					float edgeAlpha = edgeColor.a;
					float remainingAlpha = 1 - edgeAlpha;
          currentColor = new Color((edgeColor.r * edgeAlpha) + (innerColor.r * remainingAlpha),
                                   (edgeColor.g * edgeAlpha) + (innerColor.g * remainingAlpha),
                                   (edgeColor.b * edgeAlpha) + (innerColor.b * remainingAlpha),
                                   1 - (((1 - edgeColor.a) * (1 - innerColor.a))));
				}
				// One quarter-disc is computed and mirrored into all four corners. The pivot (i =
				// 0, j = 0) lands on the inner corner of each texture.
				nwCorner.SetPixel(cornerRadius - i, j, currentColor);
				neCorner.SetPixel(i, j, currentColor);
				swCorner.SetPixel(cornerRadius - i, cornerRadius - j, currentColor);
				seCorner.SetPixel(i, cornerRadius - j, currentColor);
			}
		}
		// SetPixel only changes the CPU copy. Nothing shows on screen until Apply uploads it.
		nEdge.Apply();
		sEdge.Apply();
		wEdge.Apply();
		eEdge.Apply();
		nwCorner.Apply();
		neCorner.Apply();
		swCorner.Apply();
		seCorner.Apply();
	}
	
	public static void DrawBorder(Texture2D nEdge, Texture2D sEdge, Texture2D wEdge, Texture2D eEdge, Rect centerRect, 
	                              float borderWidth, bool hasRoundedCorners, Texture2D nwCorner, Texture2D neCorner,
	                              Texture2D swCorner, Texture2D seCorner)
	{
		if (hasRoundedCorners)
		{
			// With rounded corners, the edge strips span only the centre width, leaving the corner
			// squares to the corner textures.
			Rect northBorder = new Rect(centerRect.x,
			                            centerRect.y - borderWidth,
			                            centerRect.width,
			                            borderWidth); 
			Rect southBorder = new Rect(centerRect.x,
			                            centerRect.y + centerRect.height,
			                            centerRect.width,
			                            borderWidth);
			Rect westBorder = new Rect(centerRect.x - borderWidth, 
			                           centerRect.y,
			                           borderWidth,
			                           centerRect.height);
			Rect eastBorder = new Rect(centerRect.x + centerRect.width,
			                           centerRect.y,
			                           borderWidth,
			                           centerRect.height);
	    GUI.DrawTexture(northBorder, nEdge);
		  GUI.DrawTexture(southBorder, sEdge);
		  GUI.DrawTexture(westBorder, wEdge);   
		  GUI.DrawTexture(eastBorder, eEdge);  
		
			Rect northWestCorner = new Rect(centerRect.x - borderWidth, 
			                                centerRect.y - borderWidth,
			                                borderWidth,
			                                borderWidth);
			Rect northEastCorner = new Rect(centerRect.x + centerRect.width, 
			                                centerRect.y - borderWidth,
			                                borderWidth,
			                                borderWidth);
			Rect southWestCorner = new Rect(centerRect.x - borderWidth, 
			                                centerRect.y + centerRect.height,
			                                borderWidth,
			                                borderWidth);
			Rect southEastCorner = new Rect(centerRect.x + centerRect.width, 
			                                centerRect.y + centerRect.height,
			                                borderWidth,
			                                borderWidth);
		  GUI.DrawTexture(northWestCorner, nwCorner);
		  GUI.DrawTexture(northEastCorner, neCorner);	
	    GUI.DrawTexture(southWestCorner, swCorner);
	    GUI.DrawTexture(southEastCorner, seCorner);			                              
		}
		else
		{
			// Without rounded corners, the north and south strips are widened by borderWidth on
			// each side so they cover the corners themselves.
			Rect northBorder = new Rect(centerRect.x - borderWidth,
			                            centerRect.y - borderWidth,
			                            centerRect.width + borderWidth*2,
			                            borderWidth);
			Rect southBorder = new Rect(northBorder.x,
			                            centerRect.y + centerRect.height,
			                            northBorder.width,
			                            borderWidth);
			Rect westBorder = new Rect(northBorder.x, 
			                           centerRect.y,
			                           borderWidth,
			                           centerRect.height);
			Rect eastBorder = new Rect(centerRect.x + centerRect.width,
			                           centerRect.y,
			                           borderWidth,
			                           centerRect.height);
	    GUI.DrawTexture(northBorder, nEdge);
		  GUI.DrawTexture(southBorder, sEdge);
		  GUI.DrawTexture(westBorder, wEdge);   
		  GUI.DrawTexture(eastBorder, eEdge); 
		}
	}

  /// <summary>
  /// Allows a scroll window view to be scrolled with typical input - mouse wheel, drag etc.
  /// Intended to be used within OnGUI since it updates GUI.changed, press events, etc.
  /// </summary>
  /// <param name="scrollWindow">The scroll region in screen coordinates which is dedicated to the scrolling pane.</param>
  /// <param name="scrollPos">The scroll position to use.</param>
  /// <param name="fullHeight">The height of the scroll canvas.</param>
  /// <returns>The new scroll position.</returns>
  public static Vector2 ScrollFromInput(Rect scrollWindow, Vector2 scrollPos, float fullHeight, bool allowMouseDrag = true)
  {
    Event current = Event.current;
    Vector2 mousePos = current.mousePosition;

    // Left mouse button is down
    if (IsLeftMouseHeldDown(true) && allowMouseDrag)
    {
      if (scrollWindow.Contains(mousePos))
      {
        // The first frame of a drag only records the start Y. Scrolling starts from the next
        // frame, so the pointer's jump into the pane is not applied.
        if (isSwipeScrolling == false)
        {
          isSwipeScrolling = true;
          // We need to reset so we don't count the drag and flick again
          swipeDistance = 0;
        }
        else
        {
          float deltaY = mousePos.y - swipeLastY;
          // Dragging down moves the content down. The position is kept between 0 and fullHeight
          // minus the pane height.
          scrollPos.y = Mathf.Clamp(scrollPos.y - deltaY, 0, fullHeight - scrollWindow.height);
          swipeDistance += Mathf.Abs(deltaY);
        }
        swipeLastY = mousePos.y;
      }
    }
    // Mouse scrolling
    else if (scrollWindow.Contains(mousePos))
    {
      float mouseScroll = Input.GetAxis("Mouse ScrollWheel");
      if (mouseScroll != 0)
      {
        // One wheel step is scaled by 200 pixels. For example, an axis value of 0.1 scrolls 20
        // pixels, and a positive value scrolls up.
        scrollPos.y = Mathf.Clamp(scrollPos.y - mouseScroll * 200, 0, fullHeight - scrollWindow.height);
      }
    }

    // Released
    if (isSwipeScrolling && IsLeftMouseUp(true))
    {
      isSwipeScrolling = false;
    }

    return scrollPos;
  }

  /// <summary>
  /// Clamps our local rotation to the specified range: this uses localRotation.eulerAngles and each is assumed to be [0..360)
  /// </summary>
  /// <param name="transform">The Transform to modify</param>
  /// <param name="minRotation">The Vector3 minimum rotation</param>
  /// <param name="maxRotation">The Vector3 maximum rotation</param>
  public static void ClampLocalRotation(Transform transform, Vector3 minRotation, Vector3 maxRotation)
  {
    // eulerAngles always comes back in [0,360), which is the range ClampAngle expects.
    Vector3 localEuler = transform.localRotation.eulerAngles;

    // Manually going through each axis is less wasteful than using an algorithm to do it all at once.
    localEuler.x = ClampAngle(localEuler.x, minRotation.x, maxRotation.x);
    localEuler.y = ClampAngle(localEuler.y, minRotation.y, maxRotation.y);
    localEuler.z = ClampAngle(localEuler.z, minRotation.z, maxRotation.z);
    // All three axes are written back together. Euler angles can be re-expressed after the round
    // trip, so one axis can change even when it was in range.
    transform.localRotation = Quaternion.Euler(localEuler);
  }

	/// <summary>
	/// My clamp function - will work with numbers above 360 or below 0 to avoid wraparound bugs. You can use it for clamping a rotation
	/// if you want to allow it to hit 360.
	/// </summary>
	/// <param name="val">The value you want to clamp.</param>
	/// <param name="min">The minimum the value can be after clamping - this is the lower bound.</param>
	/// <param name="max">The maximum the value can be after clamping - this is the upper bound.</param>
	/// <returns>The clamped angle.</returns>
	static float ClampAngle(float val, float min, float max)
	{
		// Normalize the values to small numbers
		val = NormalizeAngle(val);
		min = NormalizeAngle(min);
		max = NormalizeAngle(max);

		// Get the range between the values on relative (mod) terms
		float maxMinRange = max;
		// Below, grow the max to make the range graphable
		if (max < min)
		{
			// Angles are compared on a circle. When the allowed range crosses 0, max is shifted up
			// by 360. For example, min 350 and max 10 become the range 350..370.
			maxMinRange += 360;
		}

		float valMinRange = val;
		// Below, grow the val to make the range graphable
		if (val < min)
		{
			// val is shifted the same way when it is below min. With the range 350..370, val 5
			// becomes 365 and falls inside, so 5 is returned unchanged.
			valMinRange += 360;
		}
		// If the range fits normally now, everything is ok, so return the val.
		if (min <= valMinRange && valMinRange <= maxMinRange)
		{
			return val;
		}

		// Otherwise, check for the closer of min or max, round the circle
		float distToMin = Mathf.Abs(Mathf.DeltaAngle(val, min));
		float distToMax = Mathf.Abs(Mathf.DeltaAngle(val, max));
		if (distToMin < distToMax)
		{
			return NormalizeAngle(min);
		}

		// Implicit fallback case
		return NormalizeAngle(max);
	}

	/// <summary>
	/// Normalizes the angle as used in ClampAngle: needs a value between [0..360)
	/// </summary>
	/// <returns>The normalized angle.</returns>
	/// <param name="val">The value we're normalizing.</param>
	static float NormalizeAngle(float val)
	{
	  // Loops rather than using modulo, so any finite value lands in [0,360). Very large
	  // magnitudes take many iterations.
	  while (val < 0)
	  {
	    val += 360;
	  }
	  
	  while (val >= 360)
	  {
	    val -= 360;
	  }
	  
	  return val;
	}

  /// <summary>
  /// Finds the player game object, which has the tag 'Player'.
  /// </summary>
  /// <returns>The player.</returns>
  public static GameObject FindPlayer()
  {
    // Child objects are tagged the same as parent objects in this game, so we need to find the first parent
    GameObject player = GameObject.FindGameObjectWithTag("Player");
    if (player == null)
    {
      return (null);
    }

    // Child objects carry the same tag as their parent, so FindGameObjectWithTag may return any of
    // them. Climbing while the parent's tag still matches stops at the top-most tagged ancestor.
    // An untagged parent above it ends the climb.
    while (player.transform.parent != null && player.tag == player.transform.parent.tag)
    {
      player = player.transform.parent.gameObject;
    }

    return (player);
  }

	/// <summary>
	/// Disables all cameras temporarily (mostly used for mobile). Use always in cooperation with EnableCameras().
	/// </summary>
	public static void DisableCameras()
	{
		if (isMobile)
		{
			// The count rises on every call, even if cameras are already hidden. Each
			// DisableCameras needs a matching EnableCameras.
			++cameraHideCount;

			// Only the first call stores the original masks. Nested calls must not overwrite them
			// with the zero masks set here.
			if (disabledCameras != null) return;

			disabledCameras = new List<DisabledCamera>();
			GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("MainCamera");

			foreach (GameObject go in gameObjects)
			{
        Camera camera = go.GetComponent<Camera>();
				// Cameras whose mask is already 0 are skipped, so restoring never resets a mask
				// that something else zeroed.
				if (camera != null && camera.cullingMask != 0)
				{
					DisabledCamera disabled;
					disabled = new DisabledCamera();
					disabled.camera = camera;
					disabled.originalMask = camera.cullingMask;
					camera.cullingMask = 0;
					disabledCameras.Add(disabled);
				}
			}
		}
	}

	/// <summary>
	/// Re-enables all cameras temporarily (mostly used for mobile). Use always in cooperation with DisableCameras().
	/// </summary>
	public static void EnableCameras()
	{
		if (isMobile)
		{
			--cameraHideCount;

			// Cameras are restored only when the last nested disable has been matched.
			if (cameraHideCount > 0) return;

			if (disabledCameras != null)
			{
				foreach (DisabledCamera disabled in disabledCameras)
				{
					// The masks saved by the first DisableCameras are written back. The list is
					// then dropped so that a later disable captures fresh masks.
					disabled.camera.cullingMask = disabled.originalMask;
				}
				disabledCameras.Clear();
				disabledCameras = null;
			}
		}
	}
	
	/// \brief Splits a comma-separated-value lines into a list of its elements, escaping quotes nicely.
  public static List<string> CSVSplit(string csvLine)
  {
    List<string> parsedCSV = new List<string>();

    bool inQuotes = false;
    string curVal = string.Empty;

    for (int i = 0; i < csvLine.Length; i++)
    {
      char cur = csvLine[i];

      if (inQuotes)
      {
        if (cur == '"')
        {
          // Inside quotes, a doubled quote is a literal quote character, and both characters are
          // consumed. For example, "a""b" gives a"b.
          if (i + 1 < csvLine.Length && csvLine[i + 1] == '"')
          {
            curVal += '"';
            ++i;
          }
          else
          {
            inQuotes = false;
          }
        }
        else
        {
          curVal += cur;
        }
      }
      else
      {
        if (cur == '"')
        {
          // Quote characters toggle quoting and are never added to the value. A comma inside
          // quotes stays part of the field.
          inQuotes = true;
        }
        else if (cur == ',')
        {
          parsedCSV.Add(curVal);
          curVal = string.Empty;
        }
        else
        {
          curVal += cur;
        }
      }
    }

    // A trailing empty field is dropped. "a,b," gives [a, b], and "a,," gives [a, ""]. An empty
    // line gives an empty list.
    if (curVal != string.Empty)
      parsedCSV.Add(curVal);

    return parsedCSV;
  }

	/// \brief Hijacks the old trigger system defined in -> http://unifycommunity.com/wiki/index.php?title=Triggers (rather than the Unity concept of triggers) to deal with situations where we need to simulate a trigger from a non-trigger source
	public static void SendTrigger(string trigger)
	{
      GameObject waitThreads = GameObject.Find("Wait Threads");
	    if (waitThreads != null)
	    {
        // Only active WaitAction components under "Wait Threads" get the trigger. If that object
        // is missing, the trigger is dropped.
        WaitAction[] waitActions = waitThreads.GetComponentsInChildren<WaitAction>();
        foreach (WaitAction waitAction in waitActions)
        {
          waitAction.CheckTrigger(trigger);
        }
      }
  }
}
