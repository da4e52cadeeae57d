/*
 * Loads cursor definitions from an XML resource into a table keyed by name, then on each GUI pass
 * picks one cursor from the current state and draws it at the mouse position. Hover state is
 * pushed in from outside: GUI objects call NotifyHoverGUIEntered/Exited and scene objects call
 * NotifyHoverEntered/Exited, and both kinds share hoverObject, so only one hover owner holds at a
 * time. OnGUI ranks a busy state first, then a hovered GUI object, then a hovered scene object,
 * and otherwise uses the cursor set through SetCursor. Update advances the wait-cursor timer, the
 * press timer and animated sprite cursors between GUI passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Melnoro.Ui;
using Melnoro.Utilities;
using System.Xml;

public class PosUiCursorManager : MonoBehaviour, ICursorManager
{

	// Singleton instance.
	private static PosUiCursorManager cursorManager = null;
	
	/// <summary>
	/// Keyed by cursor name; AddCursor overwrites an existing entry, so the last XML element with a
	/// given name wins.
	/// </summary>
	protected IDictionary<string, ICursor> cursors = new Dictionary<string, ICursor>();
	/// <summary>
	/// GUI.depth of the current hovered GUI object; int.MaxValue means no GUI hover, so any depth
	/// can take over.
	/// </summary>
	private int hoverGUIObjectLayer = int.MaxValue;
	/// <summary>
	/// Maps a cursor name to its XML "type"; only the first element with that name and a non-empty
	/// type is kept.
	/// </summary>
	private Dictionary<string, string> actionTypeMap = new Dictionary<string, string>();
	/// <summary>
	/// Holds only cursors with fps above zero; Update animates these each frame.
	/// </summary>
	private List<Melnoro.Ui.Cursor> spriteCursors = new List<Melnoro.Ui.Cursor>();
	/// <summary>
	/// Set by the first SetCursor call; on mobile this cursor is never drawn.
	/// </summary>
	protected ICursor initialCursor;
	protected ICursor cursor;
	protected ICursor hoverCursor;
	protected ICursor waitCursor;
	protected ICursor guiCursor;
	/// <summary>
	/// Compared with currentWaitCursorTime in OnGUI; at 0 the wait cursor is drawn at once.
	/// </summary>
	protected float waitCursorDelay;
	protected GUIStyle seqInfoStyle;
	/// <summary>
	/// Offset in unscaled GUI units; OnGUI multiplies it by the fitter scale factor.
	/// </summary>
	protected Vector2 seqInfoTopLeft = new Vector2(0f, 0f);
	protected float seqInfoSize = 18f;


	/// <summary>
	/// Cursor chosen on the last OnGUI pass; kept between passes and spared by OnMemoryLow.
	/// </summary>
	private ICursor cursorToDraw;
	protected GameObject hoverGUIObject;
	/// <summary>
	/// Set by EnableHoverGUIFlag and passed to Draw as the hot state while a GUI object is hovered.
	/// </summary>
	private bool hoverGUIObjectFlag;
	private GameObject hoverSceneObject;
	private System.Type hoverSceneObjectType;
	/// <summary>
	/// Shared by GUI and scene hover; a scene hover is accepted only while this is null.
	/// </summary>
	private GameObject hoverObject;
	private string hoverText;
	private string hoverGUIText;
	
	/// <summary>
	/// Grows by deltaTime in Update and is zeroed in OnGUI whenever the left button is not held, so
	/// it measures how long the current press has lasted.
	/// </summary>
	private float pressedTime;
	
	private bool isMobile = false;
	
	private bool isMenuBar = false; // Tells if MenuBar is the hoverGUIObject or not
	private bool hasWaitCursor = false;
	/// <summary>
	/// Grows only while the last OnGUI pass chose the wait cursor; zeroed on any pass without it.
	/// </summary>
	private float currentWaitCursorTime = 0f;
	
	public event CursorChanged OnCursorChanged;
	
	/// <summary>
	/// The setter raises OnCursorChanged with the old and new values only when the reference
	/// actually changes.
	/// </summary>
	public virtual ICursor Cursor {
		get { return cursor; }
		set
		{
			if (cursor == value)
				return;
			ICursor old = this.cursor;
			cursor = value;
			if (OnCursorChanged != null)
				OnCursorChanged(old, value);
		}
	}
	
	public PosUiCursorManager ()
	{
		// The "Null" entry has no textures, but FindCursor("Null") still returns a real cursor
		// object.
		cursors["Null"] = new Melnoro.Ui.Cursor("Null", "Null", null, null, null, new Vector2(0, 0));
	}
	
	// Returns singleton instance.
	public static PosUiCursorManager Create()
	{
		if (cursorManager == null)
		{
			// Built lazily through PosGuiLayers on first call; later calls return the same
			// instance.
			cursorManager = PosGuiLayers.CreateGUILayer<PosUiCursorManager>("Cursor Manager");
		}
		return cursorManager;
	}
	
	// Use this for initialization
	public virtual void Start () {
		Initialize();
		// OnDestroy removes this handler, so a destroyed manager is no longer called on low
		// memory.
		Melnoro.Utilities.MemoryManager.OnMemoryLow += OnMemoryLow;
	}
	
	public virtual void OnDestroy() 
	{
		Melnoro.Utilities.MemoryManager.OnMemoryLow -= OnMemoryLow;
	}
	
	public virtual void OnMemoryLow()
	{
		// Disposes every cursor except the one last drawn; the entries stay in the table.
		foreach(KeyValuePair<string, ICursor> kvp in cursors) {
			if(kvp.Value != cursorToDraw) {
				kvp.Value.Dispose();
			}
		}
	}
	
	protected virtual void Initialize ()
	{
        Debug.Log("Initializing cursors...");
		
		// Once set, the long-press and mobile drawing rules in OnGUI apply.
		isMobile = true;
		
        TextAsset textAsset = (TextAsset)Resources.Load("Cursors/Cursors", typeof(TextAsset));
        if (textAsset == null)
        {
            Debug.LogError("Couldn't load Cursors xml asset");
            return;
        }

        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external references in the XML are not fetched.
        xmlDocument.XmlResolver = null;
        try
        {
            // On a parse failure the method logs and returns, leaving only the "Null" entry.
            xmlDocument.Load(new System.IO.MemoryStream(textAsset.bytes));
        }
        catch (System.Exception e)
        {
            Debug.LogError("Couldn't parse xml file from asset file");
            Debug.LogError(e);
            return;
        }

        int numCursors = 0;
        // Only element children become cursors; text and comment nodes are skipped.
        foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element)
                continue;
            XmlElement child = (XmlElement)node;

            // Missing frame timings default to 1 second for the first frame and 0.5 for later
            // ones.
            Melnoro.Ui.Cursor cursor = new Melnoro.Ui.Cursor(
                    PosXml.ReadParameter(child, "name"),
                    PosXml.ReadParameter(child, "type"),
                    GetTextureName(child, "normal"),
                    PosXml.ReadFloat(child, "normalFirstFrame", 1f),
                    PosXml.ReadFloat(child, "normalOtherFrame", 0.5f),
                    GetTextureName(child, "hover"),
                    PosXml.ReadFloat(child, "hoverFirstFrame", 1f),
                    PosXml.ReadFloat(child, "hoverOtherFrame", 0.5f),
                    GetTextureName(child, "active"),
                    PosXml.ReadFloat(child, "activeFirstFrame", 1f),
                    PosXml.ReadFloat(child, "activeOtherFrame", 0.5f),
                    PosXml.ReadPoint(child, "hotspot", new Vector2(float.MinValue, float.MinValue)));
			if(cursor.Type != null && cursor.Type != string.Empty) {
				if(!actionTypeMap.ContainsKey(cursor.Name)) {
					actionTypeMap.Add(cursor.Name, cursor.Type);
				}
			}
			// Missing rows and columns default to 1; fps defaults to 0, which leaves the cursor
			// static.
			cursor.rows = PosXml.ReadInt(child, "rows", 1);
			cursor.columns = PosXml.ReadInt(child, "columns", 1);
			cursor.fps = PosXml.ReadInt(child, "fps", 0);
			string overlay = GetTextureName(child, "RotatingOverlay");
			// Read only when a RotatingOverlay attribute exists; centre x, centre y and radius are
			// packed into one Vector3.
			if(overlay != null) {
				cursor.RotatingOverlayName = overlay;
				Vector2 OverlayCenter = PosXml.ReadPoint(child, "RotatingOverlayCenter");
				float OverlayRadius = PosXml.ReadFloat(child, "RotatingOverlayRadius", 0f);
				cursor.RotatingOverlayCoords = new Vector3(OverlayCenter.x, OverlayCenter.y, OverlayRadius);
				cursor.RotatingOverlaySpeed = PosXml.ReadFloat(child, "RotatingOverlaySpeed", 0f);
				
			}
			if(cursor.fps > 0) {
				spriteCursors.Add(cursor);
			}
			
			// Counted even when it replaces an earlier entry with the same name.
			AddCursor(cursor);
            ++numCursors;
        }

        Debug.Log("Initialized " + numCursors + " cursors.");
    }

	public virtual void SetSeqInfoStyle() {
		seqInfoStyle = new GUIStyle(GUI.skin.label);
	}
	
    public virtual bool NeverShowCursorOnMobile()
    {
        return false;
    }

    public virtual void OnGUI()
    {
        GUI.depth = -10; // To trump dragdrop cursor
        // Hide the system mouse cursor
        PosUnityHelper.ShowCursor(false);
		
        // These flags are cleared on every pass and set again below only when their conditions
        // hold.
        PosGuiLayers.HotspotTriggerOverride2 = false;
        hasWaitCursor = false;

        bool isHot = false;
        string text = null;
        // If cursor is null, cursorToDraw keeps whatever the previous pass chose.
        if (cursor != null)
            cursorToDraw = cursor;
				
        // Busy outranks hover: during a screen fade-out the wait cursor is shown if one is set,
        // otherwise nothing is drawn.
        if (PosGuiLayers.IsBusy && !PosBugReporter.isSendingBugReport && Time.timeScale != 0f)  //Moved this to the top so it is always drawn in front of the rest
        {
            if (PosUiScreenFader.IsScreenFadingOut())
            {
                if (waitCursor != null)
                {
                    cursorToDraw = waitCursor;
                    hasWaitCursor = true;
                }
            }
            else
            {
                cursorToDraw = null;
            }
        }

        else if (hoverGUIObject != null)
        {
            // If GetGUICursor returns null, the base cursor stays in place.
            ICursor guiCursor = GetGUICursor();
            if (guiCursor != null)
                cursorToDraw = guiCursor;
            isHot = hoverGUIObjectFlag;
            text = hoverGUIText;
        }
        else if (hoverSceneObject != null)
        {
            if (hoverCursor != null)
                cursorToDraw = hoverCursor;
            isHot = true;
            text = hoverText;
        }
        // Don't send hover text at all
		if (PosPrefsManager.GetDisplayHovertext() == false || (PosGuiLayers.HideOverlayGUI && !PosGuiLayers.HideOverlayGUIFlags_HoverTextOn))
        {
            text = null;
        }
        if (cursorToDraw != null)
        {
            bool isDown = PosGuiLayers.IsLeftMouseHeldDown(true);
            if (isMobile && isDown)
            {
                // A press lasting more than 1 second, while not busy and not disabled, raises the
                // hotspot override; for example, 1.2 seconds held sets it, 0.8 does not.
                if (pressedTime > 1.0f && !PosGuiLayers.IsBusy && !PosGuiLayers.DisableLongPressHotspot){
                    PosGuiLayers.HotspotTriggerOverride2 = true;
                }
            }
            else
                pressedTime = 0; 
			//if device is mobile then draws cursor unless it has a specified property set
            if (!isMobile ||
                (!NeverShowCursorOnMobile() && cursorToDraw != initialCursor))
            {
                // The wait cursor appears only once its timer reaches the delay; for example, with
                // a delay of 0.5 and 0.3 seconds elapsed, nothing is drawn.
                if (!hasWaitCursor || currentWaitCursorTime >= waitCursorDelay)
                    cursorToDraw.Draw(Input.mousePosition, isHot, isDown, hasWaitCursor && isMobile, text);
            }
        }
		else
		{
            pressedTime = 0; 
		}
        

        if (!hasWaitCursor)
            currentWaitCursorTime = 0;

        if (PosGuiLayers.IsDebug)
        {	
		
			//f10 toggles sequence debug
            if (Event.current.type == EventType.KeyUp)
            if (Event.current.keyCode == KeyCode.F10) {
                // Flips the stored value between 0 and 1; it persists in PlayerPrefs across
                // sessions.
                PlayerPrefs.SetInt("SeqInfoDebug", 1-PlayerPrefs.GetInt("SeqInfoDebug", 0));
            }

            if (PlayerPrefs.GetInt("SeqInfoDebug", 0) == 1)
            {			
				if(seqInfoStyle == null)
					SetSeqInfoStyle();
				
                // The offset is scaled and added to the GUI rect origin, so the labels follow the
                // fitted area.
                float x = (PosUiFitter.GetGUIRect().x + seqInfoTopLeft.x * PosUiFitter.GetScaleFactor());
                float y = (PosUiFitter.GetGUIRect().y + seqInfoTopLeft.y * PosUiFitter.GetScaleFactor());

                // Each playing Sequence gets a label, and the labels are stacked downward by their
                // measured heights.
                Object[] sequences = Object.FindObjectsOfType(typeof(Sequence));
                foreach (Object obj in sequences)
                {
                    Sequence sequence = obj as Sequence;
                    if (sequence.IsPlaying)
                    {
                        GUIContent content = new GUIContent(sequence.name + "\nAuthor: " + sequence.author + "\nPass: " + sequence.passName + "\nModified: " + sequence.modifiedTime);
                        seqInfoStyle.fontSize = Mathf.CeilToInt(seqInfoSize * PosUiFitter.GetScaleFactor());
                        Vector2 tmp = seqInfoStyle.CalcSize(content);
                        GUI.Label(new Rect(x, y, tmp.x, tmp.y), content, seqInfoStyle);
                        y += tmp.y; // Move down one line.
                    }
                }
            }
        }
    }

    public void Update()
    {
        if (hasWaitCursor)
            currentWaitCursorTime += Time.deltaTime;

        // OnGUI zeroes this while the button is up, so the value only builds during a hold.
        pressedTime += Time.deltaTime;
        foreach (Melnoro.Ui.Cursor cursor in spriteCursors)
            cursor.Animate(Time.deltaTime);
    }
	
	/// <summary>
	/// Strips a lowercase .png or .jpg suffix, so "arrow.png" becomes "arrow"; a missing attribute
	/// gives null.
	/// </summary>
	private string GetTextureName(XmlElement child, string cursorState)
	{
		string textureName = PosXml.ReadParameter(child, cursorState);
		if (textureName == null)
			return null;
		
		// Remove any potential extensions.
		if (textureName.EndsWith(".png") || textureName.EndsWith(".jpg"))
	        textureName = textureName.Substring(0, textureName.Length - 4);
		return textureName;
	}
	
	private Texture2D GetTexture(XmlElement child, string cursorState)
    {
        string textureName = PosXml.ReadParameter(child, cursorState);
        if (textureName == null)
            return null;
        // Remove any potential extensions.
        if (textureName.EndsWith(".png") || textureName.EndsWith(".jpg"))
            textureName = textureName.Substring(0, textureName.Length - 4);
        // Looks the name up under the "Cursors/" resources folder after the same suffix stripping.
        return (Texture2D)Resources.Load("Cursors/" + textureName, typeof(Texture2D));
    }

    public void AddCursor(ICursor cursor)
    {
        cursors[cursor.Name] = cursor;
    }

    public ICursor FindCursor(string cursorName)
    {
        // Null or empty names give null rather than a lookup.
        if (cursorName == null || cursorName.Length == 0)
            return null;
        if (cursors.ContainsKey(cursorName))
            return cursors[cursorName];
        return null;
    }

    public void SetCursor(string cursorName)
    {
        // Asking for the current cursor's name does nothing; a null name with a cursor set goes on
        // to clear it.
        if (Cursor != null && cursor.Name.Equals(cursorName))
            return;
        ICursor newCursor = null;
        // A null name clears the cursor; an unknown name throws.
        if (cursorName != null)
        {
            newCursor = FindCursor(cursorName);
            if (newCursor == null)
                throw new System.Exception(string.Format("Non-existent cursor {0}", cursorName));
        }

        if (initialCursor == null)
            initialCursor = newCursor;
		
        Cursor = newCursor;
    }

    public void SetWaitCursor(string cursorName)
    {
        ICursor cursor = null;
        // Null clears the wait cursor; an unknown name throws.
        if (cursorName != null)
        {
            cursor = FindCursor(cursorName);
            if (cursor == null)
                throw new System.Exception(string.Format("Non-existent cursor {0}", cursorName));
        }
        waitCursor = cursor;
    }

    public void SetGUICursor(string cursorName)
    {
        ICursor cursor = null;
        // Null clears the GUI cursor; an unknown name throws.
        if (cursorName != null)
        {
            cursor = FindCursor(cursorName);
            if (cursor == null)
                throw new System.Exception(string.Format("Non-existent cursor {0}", cursorName));
        }
        guiCursor = cursor;
    }

    public virtual ICursor GetGUICursor()
    {
        return guiCursor;
    }

    public bool NotifyHoverGUIEntered(GameObject gameObject)
    {
        return NotifyHoverGUIEntered(gameObject, false);
    }

    public bool NotifyHoverGUIEntered(GameObject gameObject, bool isMenuBar)
    {
		
		// Re-entering the same object keeps ownership but clears its flag and hover text.
		if (hoverGUIObject == gameObject)
        {
			hoverGUIObjectFlag = false;
            hoverGUIText = null;
            this.isMenuBar = isMenuBar;
            return true;
        }
        else if (hoverGUIObject == null || hoverSceneObject != null || GUI.depth < hoverGUIObjectLayer)
        {
        	hoverGUIObject = gameObject;
		
            hoverGUIObjectLayer = GUI.depth;
            hoverSceneObject = null;
            hoverSceneObjectType = null;
            hoverText = null;
            hoverGUIText = null;
            hoverObject = gameObject;
            hoverGUIObjectFlag = false;
            this.isMenuBar = isMenuBar;
            return true;
        }
        return false;
    }

    public void NotifyHoverGUIExited(GameObject gameObject)
    {
        // Only the owning object can clear the hover; others are ignored.
        if (hoverGUIObject == gameObject)
        {
			
            hoverGUIObject = null;
            hoverGUIObjectLayer = int.MaxValue;
            hoverSceneObject = null;
            hoverSceneObjectType = null;
            hoverObject = null;
            hoverText = null;
            hoverGUIText = null;
            hoverGUIObjectFlag = false;
            isMenuBar = false;
        }
    }

    public void EnableHoverGUIFlag(GameObject gameObject)
    {
        EnableHoverGUIFlag(gameObject, null);
    }

    public void EnableHoverGUIFlag(GameObject gameObject, string hoverText)
    {
        // Applies only to the current hover owner, so a late call from another object has no
        // effect.
        if (hoverObject == gameObject)
        {
            hoverGUIObjectFlag = true;
            hoverGUIText = hoverText;
        }
    }

    public bool NotifyHoverEntered(GameObject gameObject, System.Type listenerType, string cursorName, string hoverText)
    {
        // The same object and listener type are accepted again; otherwise this is accepted only
        // when nothing is hovered, so a GUI hover blocks scene hovers.
        if (hoverObject == gameObject && hoverSceneObjectType == listenerType)
            return true;
        else if (hoverObject == null)
        {
            hoverSceneObject = gameObject;
            hoverSceneObjectType = listenerType;
            hoverObject = gameObject;
            // An unknown or empty name leaves hoverCursor null, and OnGUI then keeps the base
            // cursor.
            hoverCursor = FindCursor(cursorName);
            this.hoverText = hoverText;
            return true;
        }
        return false;
    }

    public void NotifyHoverExited(GameObject gameObject, System.Type listenerType)
    {
        // The listener type must match too, so another listener on the same object cannot clear
        // the hover.
        if (hoverObject == gameObject && hoverSceneObjectType == listenerType)
        {
            hoverSceneObject = null;
            hoverSceneObjectType = null;
            hoverObject = null;
            hoverCursor = null;
            hoverText = null;
        }
    }

    public bool IsGUIOpen()
    {
        return hoverGUIObject != null;
    }

    public bool IsGUIBesidesMenuBarOpen()
    {
        // True only for a GUI hover not flagged as the menu bar.
        return hoverGUIObject != null && !isMenuBar;
    }

    public void Reset()
    {
        hoverGUIObject = null;
        hoverGUIObjectLayer = int.MaxValue;
        hoverSceneObject = null;
        hoverSceneObjectType = null;
        hoverObject = null;
        hoverCursor = null;
        hoverText = null;
        hoverGUIText = null;
        hoverGUIObjectFlag = false;
        isMenuBar = false;
        // Hook for subclasses; the base version does nothing.
        ResetCursors();
    }

    public virtual void ResetCursors()
    {
    }
	
	public virtual bool HasWalkCursor()
	{
		return true;
	}
	
	public string GetActionType(string action) {
		// Null for names without a type in the XML.
		string actionType;
		// A missing name leaves actionType null; a null action throws from Dictionary.
		actionTypeMap.TryGetValue(action, out actionType);
		return actionType;
	}
	
}
