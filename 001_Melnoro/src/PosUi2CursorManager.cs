using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Melnoro.Utilities;
using Melnoro.Ui;
using Melnoro.LogicManager;

/// Summary: Manager for cursors and handling the drawing of cursors.
/// There is 4 types of cursors.

public class PosUi2CursorManager : MonoBehaviour, ICursorManager
{
    /// <summary>
    /// Single shared instance handed out by Create; later calls return it instead of adding another
    /// GUI layer.
    /// </summary>
    private static PosUi2CursorManager cursorManager = null;

    public event CursorChanged OnCursorChanged;

    // Cursors
    protected IDictionary<string, ICursor> cursors = new Dictionary<string, ICursor>();
    protected ICursor initialCursor = null;
    protected ICursor cursor = null;
    protected ICursor hoverCursor = null;
    protected ICursor waitCursor = null;
    protected ICursor guiCursor = null;
    protected float waitCursorDelay = 0.0f;         // Seconds before showing wait cursor
    private ICursor cursorToDraw = null;

    // Hover, defaults
    protected GameObject hoverGUIObject = null;     // OnGUI object currently is hovering over.
    private bool hoverGUIObjectFlag = false;        // hover flag enabled("dd" hovering over a "pin" or something).
    private int hoverGUIObjectLayer = Int32.MaxValue;// Used to keep the front most GUI object hovering state.

    private GameObject hoverSceneObject = null;      // Sceneobject object currently is hovering over.
    private Type hoverSceneObjectType = null;
    private GameObject hoverObject = null;

    // Hover flags, text
    private string hoverText = null;                // hover text for the hoverObject
    private string hoverGUIText = null;             // GUI's hover text

    // Other
    private Dictionary<string, string> actionTypeMap = new Dictionary<string, string>();

    // Press duration detection
    private float pressedTime = 0.0f;

    private bool isMobile = false;

    private bool isMenuBar = false;

    // Sequence information
    protected Vector2 seqInfoTopLeft = new Vector2(0.0f, 0.0f);
    protected float seqInfoSize = 18.0f;
    protected GUIStyle seqInfoStyle;

    private bool hasWaitCursor;
    private float currentWaitCursorTime;

    private List<Melnoro.Ui.Cursor> spriteCursors = new List<Melnoro.Ui.Cursor>();

    /// <summary>
    /// A "Null" cursor with no textures is always registered, so FindCursor("Null") succeeds even
    /// before the XML list is loaded.
    /// </summary>
    public PosUi2CursorManager()
    {
        Melnoro.Ui.Cursor nullCursor = new Melnoro.Ui.Cursor
                ("Null", "Null", null, null, null, new Vector2(0.0f, 0.0f));
        cursors["Null"] = nullCursor;
    }

    // Accessors
    public virtual ICursor Cursor
    {
        get {
            return cursor;
        }

        set {
            // Assigning the current cursor again is a no-op and raises no OnCursorChanged event.
            if (cursor == value) {
                return;
            }

            ICursor oldCursor = cursor;

            cursor = value;

            if (OnCursorChanged != null)
            {
                // Handlers receive the previous cursor first and the new one second; either may be
                // null.
                OnCursorChanged(oldCursor, value);
            }
        }
    }

    public static PosUi2CursorManager Create()
    {
        if (cursorManager == null) {
            cursorManager = PosGuiLayers.CreateGUILayer<PosUi2CursorManager>("Cursor Manager");
        }
        return cursorManager;
    }

    // Calls initialize functions
    public virtual void Start()
    {
        Initialize();
        MemoryManager.OnMemoryLow += OnMemoryLow;
    }

    public virtual void OnDestroy()
    {
        MemoryManager.OnMemoryLow -= OnMemoryLow;
    }

    public virtual void OnMemoryLow()
    {
        // Unload all cursors but the one being drawn
        foreach (var cursor in cursors)
        {
            // The cursor chosen by the last OnGUI pass is kept so drawing can go on; every other
            // cursor is disposed and must be able to reload itself when next drawn.
            if(cursor.Value != cursorToDraw)
                cursor.Value.Dispose();
        }
    }

    // Loading the cursors from the xml file
    // To create an cursor, add a new node in the cursors.xml file.
    protected virtual void Initialize()
    {
        Debug.Log("Initializing cursors...");

        // Set unconditionally, so the long-press hotspot and initial-cursor hiding rules in OnGUI
        // always apply.
        isMobile = true;

        TextAsset xmlFile;

         xmlFile = (TextAsset)Resources.Load("Cursors/Cursors", typeof(TextAsset));

        if (xmlFile == null) {
            Debug.LogError("Couldn't load Cursors xml asset");
            return;
        }

        XmlDocument xmlDoc = new XmlDocument();
        // No resolver, so the bundled list cannot pull in external entities or DTDs.
        xmlDoc.XmlResolver = null;

        try {
            xmlDoc.Load(new MemoryStream(xmlFile.bytes));
        } catch (Exception ex) {
            Debug.LogError("Couldn't parse xml file from asset file");
            Debug.LogError(ex);
            return;
        }

        int num_cursors = 0;

        foreach (XmlNode childNode in xmlDoc.DocumentElement.ChildNodes) {
            // Comments and whitespace between cursor nodes are skipped; only elements become
            // cursors.
            if (childNode.NodeType != XmlNodeType.Element) {
                continue;
            }
            XmlElement child = (XmlElement) childNode;

            Melnoro.Ui.Cursor cursor = new Melnoro.Ui.Cursor
                (PosXml.ReadParameter(child, "name"),
                 PosXml.ReadParameter(child, "type"),
                 GetTextureName(child, "normal"),
                 PosXml.ReadFloat(child, "normalFirstFrame", 1.0f),
                 PosXml.ReadFloat(child, "normalOtherFrame", 0.5f),
                 GetTextureName(child, "hover"),
                 PosXml.ReadFloat(child, "hoverFirstFrame", 1.0f),
                 PosXml.ReadFloat(child, "hoverOtherFrame", 0.5f),
                 GetTextureName(child, "active"),
                 PosXml.ReadFloat(child, "activeFirstFrame", 1.0f),
                 PosXml.ReadFloat(child, "activeOtherFrame", 0.5f),
                 PosXml.ReadPoint(child, "hotspot", new Vector2(Single.MinValue, Single.MinValue)));

                 // The first cursor with a given name fixes its action type; later duplicates do
                 // not overwrite it, although AddCursor below still replaces the cursor itself.
                 if (cursor.Type != null && cursor.Type != string.Empty &&
                     !actionTypeMap.ContainsKey(cursor.Name)) {
                     actionTypeMap.Add(cursor.Name, cursor.Type);
                 }

                 cursor.rows = PosXml.ReadInt(child, "rows", 1);
                 cursor.columns = PosXml.ReadInt(child, "columns", 1);
                 cursor.fps = PosXml.ReadInt(child, "fps", 0);

                 // The overlay center, radius and speed are read only when an overlay texture is
                 // named.
                 string overlayName = GetTextureName(child, "RotatingOverlay");
                 if(overlayName != null)
                 {
                     cursor.RotatingOverlayName = overlayName;
                     Vector2 overlayCenter = PosXml.ReadPoint(child, "RotatingOverlayCenter");
                     float overlayRadius = PosXml.ReadFloat(child, "RotatingOverlayRadius", 0);
                     cursor.RotatingOverlayCoords = new Vector3(overlayCenter.x, overlayCenter.y, overlayRadius);
                     cursor.RotatingOverlaySpeed = PosXml.ReadFloat(child, "RotatingOverlaySpeed", 0);
                 }
                 // Only cursors with a positive fps are animated in Update; fps defaults to 0,
                 // which keeps a cursor static.
                 if(cursor.fps > 0) {
                    spriteCursors.Add(cursor);
                 }
                 AddCursor(cursor);

            num_cursors++;
        }

        Debug.Log("Initialized " + num_cursors + " cursors.");
        // The system pointer is hidden because this manager draws the cursor itself.
        PosUnityHelper.ShowCursor(false);
    }

    // Responsible for setup sequence information GUI style
    // Derived classes can implement their own styles
    public virtual void SetSeqInfoStyle()
    {
        seqInfoStyle = new GUIStyle(GUI.skin.label);
    }

    public virtual bool NeverShowCursorOnMobile()
    {
        return false;
    }

    // Draws the cursors. OnGUI is called several times a frame. There is 2 events per frame passes.
    public virtual void OnGUI()
    {
        // Put Cursor Manager infront always.
        GUI.depth = -10;

        // Disable GUI hotspot
        PosGuiLayers.HotspotTriggerOverride2 = false;

        // Recomputed on every OnGUI pass; Update only advances the wait timer while the last pass
        // showed the wait cursor.
        hasWaitCursor = false;

        // Get the Cursor Manager state, see what cursors to display
        bool draw = false;
        string hover_text = null;

        // If no cursor is set, cursorToDraw keeps whatever the previous pass chose.
        if (cursor != null) {
            cursorToDraw = cursor;
        }

        // Priority: busy state, then GUI hover, then scene hover. While busy with no fade-out,
        // nothing is drawn.
        if (PosGuiLayers.IsBusy && !PosBugReporter.isSendingBugReport && Time.timeScale != 0.0f) {
            if (LogicManager.InterfaceManager.ScreenFader.IsFadingOut())
            {
                // Display a wait cursor while the fade is occuring
                if (waitCursor != null) {
                    cursorToDraw = waitCursor;
                    hasWaitCursor = true;
                }
            }
            else
            {
                cursorToDraw = null;
            }
        } else if (hoverGUIObject != null) {
            ICursor guiCursor = GetGUICursor();
            if (guiCursor != null) {
                cursorToDraw = guiCursor;
            }
            // For GUI objects the hover state (and its text) only shows once EnableHoverGUIFlag
            // was called during this hover.
            draw = hoverGUIObjectFlag;
            hover_text = hoverGUIText;
        } else if (hoverSceneObject != null) {
            if (hoverCursor != null) {
                cursorToDraw = hoverCursor;
            }
            draw = true;
            hover_text = hoverText;
        }

        // Hover text is cleared if the player turned it off, or if overlays are hidden without the
        // hover-text exception.
        if (!PosPrefsManager.GetDisplayHovertext() ||
            PosGuiLayers.HideOverlayGUI && !PosGuiLayers.HideOverlayGUIFlags_HoverTextOn) {
            hover_text = null;
        }

        if (cursorToDraw != null) {
            bool pressed = PosGuiLayers.IsLeftMouseHeldDown(true);
            if (isMobile && pressed) {
                // Holding the press for more than one second lets hotspots trigger, unless busy or
                // long-press is disabled.
                if(pressedTime > 1.0f && !PosGuiLayers.IsBusy && !PosGuiLayers.DisableLongPressHotspot) {
                    // Only trigger hotsppots
                    PosGuiLayers.HotspotTriggerOverride2 = true;
                }
            } else {
                // pressedTime grows every Update, so it is zeroed whenever no press is held to
                // keep the measurement per press.
                pressedTime = 0.0f; // Prevent overflow
            }

            // On mobile the first cursor ever set is treated as "no cursor" and not drawn.
            if (!isMobile || (!(NeverShowCursorOnMobile()) && cursorToDraw != initialCursor))
            {
                // A wait cursor only appears after waitCursorDelay seconds of continuous waiting;
                // with the default 0 it shows at once.
                if (!hasWaitCursor || currentWaitCursorTime >= waitCursorDelay)
                    cursorToDraw.Draw(Input.mousePosition, draw, pressed, hasWaitCursor && isMobile, hover_text);
            }
        } else {
            pressedTime = 0.0f; // Prevent overflow
        }

        if (!hasWaitCursor) currentWaitCursorTime = 0.0f;

        // F10 toggles sequence info display
        if (PosGuiLayers.IsDebug)
        {
            if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.F10) {
                // Flips the stored flag between 0 and 1, so it persists across sessions.
                PlayerPrefs.SetInt("SeqInfoDebug", 1 - PlayerPrefs.GetInt("SeqInfoDebug", 0));
            }

            if (PlayerPrefs.GetInt("SeqInfoDebug", 0) == 1) {
                if (seqInfoStyle == null) {
                    SetSeqInfoStyle();
                }
                // Despite the names, "top" is the horizontal position and "left" the vertical one;
                // each label stacks below the previous via "left".
                float top = PosUiFitter.GetGUIRect().x + seqInfoTopLeft.x *
                    PosUiFitter.GetScaleFactor();
                float left = PosUiFitter.GetGUIRect().y + seqInfoTopLeft.y *
                    PosUiFitter.GetScaleFactor();

                // Find all the sequences we're running and spit out some useful data
                UnityEngine.Object[] seqs = UnityEngine.Object.FindObjectsOfType(typeof(Sequence));
                foreach (Sequence seq in seqs) {
                    if (seq.IsPlaying) {
                        GUIContent label = new GUIContent(seq.name +
                           "\nAuthor: " + seq.author + "\nPass: " + seq.passName +
                           "\nModified: " + seq.modifiedTime);

                        seqInfoStyle.fontSize = Mathf.CeilToInt(
                                seqInfoSize * PosUiFitter.GetScaleFactor());
                        Vector2 size = seqInfoStyle.CalcSize(label);
                        GUI.Label(new Rect(top, left, size.x, size.y), label, seqInfoStyle);
                        left += size.y;
                    }
                }
            }
        }
    }

    public void Update()
    {
        // Runs once per frame, whereas OnGUI may run several times, so timing is kept here.
        if(hasWaitCursor) currentWaitCursorTime += Time.deltaTime;

        pressedTime += Time.deltaTime;

        foreach (Melnoro.Ui.Cursor cursor in spriteCursors) {
            cursor.Animate(Time.deltaTime);
        }
    }

    private string GetTextureName(XmlElement child, string cursorState)
    {
        string textName = PosXml.ReadParameter(child, cursorState);
        if (textName == null) {
            return null;
        }

        // Drops a ".png" or ".jpg" extension because Resources paths are given without one, e.g.
        // "hand.png" becomes "hand".
        if (textName.EndsWith(".png") || textName.EndsWith(".jpg")) {
            textName = textName.Substring(0, textName.Length - 4);
        }

        return textName;
    }

    // Finds an texture for an cursorState
    private Texture2D GetTexture(XmlElement child, string cursorState)
    {
        string textName = PosXml.ReadParameter(child, cursorState);
        if (textName == null) {
            return null;
        }

        if (textName.EndsWith(".png") || textName.EndsWith(".jpg")) {
            textName = textName.Substring(0, textName.Length - 4);
        }

        return (Texture2D)Resources.Load("Cursors/" + textName, typeof(Texture2D));
    }

    // Add an cursor to the cursor manager
    public void AddCursor(ICursor cursor) {
        cursors[cursor.Name] = cursor;
    }

    // Finds the cursor in the cursor manager
    public ICursor FindCursor(string cursorName)
    {
        if (cursorName == null || cursorName.Length == 0) {
            return null;
        }
        if (cursors.ContainsKey(cursorName)) {
            return cursors[cursorName];
        }
        return null;
    }

    // Public API. Sets the cursor.
    public void SetCursor(string cursorName)
    {
        // Reads the property for the null check, then the field; both refer to the same cursor.
        if (Cursor != null && cursor.Name.Equals(cursorName)) {
            return;
        }
        ICursor newCursor = null;
        if (cursorName != null) {
            newCursor = FindCursor(cursorName);
            if (newCursor == null) {
                // A name that is not registered is an error; null instead clears the cursor.
                throw new Exception(string.Format(
                        "Non-existent cursor {0}", cursorName));
            }
        }

        // The first cursor ever set (including null) becomes initialCursor and is never replaced
        // afterwards, except when the first call set null.
        if (initialCursor == null) {
            initialCursor = newCursor;
        }

        Cursor = newCursor;
    }

    // Public API. Sets the wait cursor.
    public void SetWaitCursor(string cursorName)
    {
        ICursor newCursor = null;
        if (cursorName != null) {
            newCursor = FindCursor(cursorName);
            if (newCursor == null) {
                throw new Exception(string.Format(
                        "Non-existent cursor {0}", cursorName));
            }
        }
        waitCursor = newCursor;
    }

    // Public API. Sets the GUI cursor.
    public void SetGUICursor(string cursorName)
    {
        ICursor newCursor = null;
        if (cursorName != null) {
            newCursor = FindCursor(cursorName);
            if (newCursor == null) {
                throw new Exception(string.Format(
                        "Non-existent cursor {0}", cursorName));
            }
        }
        guiCursor = newCursor;
    }

    // Derived class can do custom logic and return custom cursors.
    public virtual ICursor GetGUICursor()
    {
        return guiCursor;
    }

    // Probably called every frame by all OnGUI controls. This function updates the cursor state.
    public bool NotifyHoverGUIEntered(GameObject gameObject)
    {
        return NotifyHoverGUIEntered(gameObject, false);
    }

    public bool NotifyHoverGUIEntered(GameObject gameObject, bool isMenuBar)
    {
        // The same object reporting again only clears its flag and text, so EnableHoverGUIFlag
        // must be called again each pass to keep them.
        if (hoverGUIObject == gameObject) {
            //Reset flags first - 'soft reset'
            hoverGUIObjectFlag = false;
            hoverGUIText = null;
            this.isMenuBar = isMenuBar;
            return true;
        } else if ((hoverGUIObject == null ||
                hoverSceneObject != null ||
                GUI.depth < hoverGUIObjectLayer)) {
            // Only update, if no other GUI objects was set or GUI object in new scene
            // or front GUI object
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
        if (hoverGUIObject == gameObject) {
            hoverGUIObject = null;
            hoverGUIObjectLayer = Int32.MaxValue;
            hoverSceneObject = null;
            hoverSceneObjectType = null;
            hoverObject = null;
            hoverText = null;
            hoverGUIText = null;
            hoverGUIObjectFlag = false;
            isMenuBar = false;
        }
    }

    // When an GUI item has this flag, the cursor will become visible and do the appropriate action.
    // For example: ddpin, "put pin here" hand cursor appears on the map.
    public void EnableHoverGUIFlag(GameObject gameObject)
    {
        EnableHoverGUIFlag(gameObject, null);
    }

    public void EnableHoverGUIFlag(GameObject gameObject, string hoverText)
    {
        if (hoverObject == gameObject) {
            hoverGUIObjectFlag = true;
            hoverGUIText = hoverText;
        }
    }

    // Probably called by OnTriggerEnter, OnTriggerExit.
    public bool NotifyHoverEntered(GameObject gameObject, Type listenerType, string cursorName, string hoverText)
    {
        // A repeat notification from the same object and listener type keeps the hover; anything
        // else is refused while another object holds it.
        if (hoverObject == gameObject && hoverSceneObjectType == listenerType) {
            return true;
        } else if (hoverObject == null) {
            hoverSceneObject = gameObject;
            hoverSceneObjectType = listenerType;
            hoverObject = gameObject;
            // An unknown or empty cursorName leaves hoverCursor null, and OnGUI then keeps the
            // current cursor.
            hoverCursor = FindCursor(cursorName);
            this.hoverText = hoverText;
            return true;
        }
        return false;
    }

    public void NotifyHoverExited(GameObject gameObject, Type listenerType)
    {
        // Only the object and listener type that claimed the hover can release it.
        if (hoverObject == gameObject && hoverSceneObjectType == listenerType) {
            hoverSceneObject = null;
            hoverSceneObjectType = null;
            hoverObject = null;
            hoverCursor = null;
            hoverText = null;
        }
    }

    // This function detects if the player is hovering over an OnGUI, and if is right click is involved,
    // then it means to close the OnGUI. (POS-1164). For example ddpin.
    public bool IsGUIOpen()
    {
        return hoverGUIObject != null;
    }

    public bool IsGUIBesidesMenuBarOpen()
    {
        return hoverGUIObject != null && !isMenuBar;
    }

    public void Reset()
    {
        hoverGUIObject = null;
        hoverGUIObjectLayer = Int32.MaxValue;
        hoverSceneObject = null;
        hoverSceneObjectType = null;
        hoverObject = null;
        hoverCursor = null;
        hoverText = null;
        hoverGUIText = null;
        hoverGUIObjectFlag = false;
        isMenuBar = false;

        ResetCursors();
    }

    // Derived class can do custom logic and return custom cursors.
    public virtual void ResetCursors()
    {

    }

    // Derived class can do custom logic and return custom cursors.
    public virtual bool HasWalkCursor()
    {
        return true;
    }

    public string GetActionType( string action ) {
        // Throws KeyNotFoundException for names without a type in the cursor list.
        return actionTypeMap [ action ];
    }

}
