using UnityEngine;

public class PosConversationTool : MonoBehaviour
{
    private bool isInitialized;

    private Texture2D backgroundTexture;
    private Font interfaceFont;
    private GUIStyle actualTextStyle;
    private GUIStyle normalTextStyle;

    private string notesContent;
    private Vector2 notesScrollbarPosition;
    private Vector2 notesLastCaretPosition;

    private Color originalCaretColor;
    private GUIStyle verticalScrollbar;

    /// <summary>
    /// Builds the shared GUI resources once; OnGUI calls it lazily because GUI styles can only be
    /// built during a GUI pass.
    /// </summary>
    private void SetTextures()
    {
        // A 1x1 white texture stretched over the whole screen serves as the plain notes
        // background.
        this.backgroundTexture = new Texture2D(1, 1);
        this.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
        this.backgroundTexture.SetPixel(0, 0, Color.white);
        this.backgroundTexture.Apply();

        this.interfaceFont = Resources.Load("Fonts/Nunito-Regular", typeof(Font)) as Font;

        this.actualTextStyle = new GUIStyle();
        this.actualTextStyle.font = this.interfaceFont;
        this.actualTextStyle.normal.textColor = Color.white;
        this.actualTextStyle.fontSize = 18;
        this.actualTextStyle.wordWrap = true;

        // Same font and size as the input style, so the black overlay text lines up glyph for
        // glyph with the white input text.
        this.normalTextStyle = new GUIStyle(this.actualTextStyle);
        this.normalTextStyle.normal.textColor = Color.black;

        this.notesContent = string.Empty;
    }

    public void OnGUI()
    {
        if (!this.isInitialized)
        {
            this.SetTextures();
            this.isInitialized = true;
        }

        // The notes cover the full screen, and this rect is shared by the background, both text
        // layers and the click test.
        var notesBackgroundRect = new Rect(0, 0, Screen.width, Screen.height);

        // draw notes background
        GUI.DrawTexture(notesBackgroundRect, this.backgroundTexture);

        // draw "active" notes screen (user-modifiable)
        this.DrawNotesScreen(notesBackgroundRect);

        // draw "mask" notes screen (intended to overlay previous layer, but non-interactable)
        this.ColorNotesScreen(notesBackgroundRect);

        // clicks to empty areas are registered by the background area
        if (PosGuiLayers.IsLeftMouseUp(true) && notesBackgroundRect.Contains(Event.current.mousePosition))
        {
            // Matches the control name set on the input TextArea, so clicking anywhere gives
            // keyboard focus back to the notes.
            GUI.FocusControl("NotesBackgroundArea");
        }
    }

    private void DrawNotesScreen(Rect notesBackgroundRect)
    {
        // calcHeight is not reliable. this workaround ensures that the scroll view might be longer than it actually is
        //      (considering heights of wordwrapped lines, pixelwidth of letters, spaces, etc.) but never shorter...
        float notesContentWidth = notesBackgroundRect.width - (GUI.skin.verticalScrollbarThumb.fixedWidth + 5);
        // Height of a single line; it is used as the minimum content height and as the margin when
        // the caret nears the bottom.
        float notesLineHeight = this.actualTextStyle.CalcHeight(new GUIContent("O"), notesContentWidth);
        // Never shorter than one line, so an empty note still gets a usable scroll area.
        float notesContentHeight = Mathf.Max(notesLineHeight, this.actualTextStyle.CalcHeight(new GUIContent(this.notesContent), notesContentWidth));

        var innerNotesRect = new Rect(0, 0, notesContentWidth, notesContentHeight);

        // get rid of label skin and make the empty "mock" text editor invisible (not the widget actually used for user input)
        this.SetHiddenTextAreaSkin();

        // scroll the notes screen as the scrollpos variable (possibly modified by whatever happened before this component's update)
        this.notesScrollbarPosition = PosGuiLayers.ScrollFromInput(notesBackgroundRect, this.notesScrollbarPosition, notesContentHeight, true);
        // BeginScrollView returns the position after this frame's scrollbar and wheel input.
        var scrollPosition = GUI.BeginScrollView(notesBackgroundRect, this.notesScrollbarPosition, innerNotesRect);

        // if the scroll (after input) is different from what any other part of the code has set as scrollpos:
        // user input being processed (mousewheel, clicking scrollbar, etc.)
        if (!this.notesScrollbarPosition.Equals(scrollPosition))
        {
            // Input changed the scroll, so it wins and caret tracking is skipped for this frame.
            this.notesScrollbarPosition = scrollPosition;
        }
        else
        {
            // track the position of the cursor
            var editor = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
            if (editor != null)
            {
                Vector2 newCaretPosition = editor.graphicalCursorPos;

                // user moving the caret with arrow keys and/or holding shift with keyboard and/or mouse - caret position changed:
                if (!this.notesLastCaretPosition.Equals(newCaretPosition) && Event.current.isKey)
                {
                    // the caret is actually above the visible area of the scroll view (going out of the top):
                    if (newCaretPosition.y - this.notesScrollbarPosition.y < 0)
                    {
                        this.notesScrollbarPosition = new Vector2(0, newCaretPosition.y);
                    }
                    // the caret is below the visible area (going out of bottom):  
                    else if (newCaretPosition.y - this.notesScrollbarPosition.y + notesLineHeight > notesBackgroundRect.height)
                    {
                        // Scrolls just far enough that the caret line touches the bottom edge;
                        // e.g. caret y 900, view 600, line 24 gives a scroll of 324.
                        this.notesScrollbarPosition = new Vector2(0, newCaretPosition.y - notesBackgroundRect.height + notesLineHeight);
                    }

                    // Updated only when a key event moved the caret, so the next comparison is
                    // against the last tracked position.
                    this.notesLastCaretPosition = newCaretPosition;
                }
            }
        }

        GUI.SetNextControlName("NotesBackgroundArea");
        // Named control so GUI.FocusControl can target it; it is drawn in white on white, and the
        // visible text comes from the overlay.
        var editedNotes = GUI.TextArea(innerNotesRect, this.notesContent, this.actualTextStyle);
        if (!editedNotes.Equals(this.notesContent))
        {
            this.notesContent = editedNotes;
        }

        GUI.EndScrollView();

        // make things visible again
        this.UnsetHiddenTextAreaSkin();
    }

    private void FormatNotes(string newNotesContent)
    {
        this.notesContent = newNotesContent;
    }

    /// <summary>
    /// Draws a second, non-interactive copy of the text in black over the input layer, using the
    /// same geometry and the same scroll position so both stay aligned.
    /// </summary>
    private void ColorNotesScreen(Rect notesBackgroundRect)
    {
        // same as above but this is the transparent mock widget
        float notesContentWidth = notesBackgroundRect.width - (GUI.skin.verticalScrollbarThumb.fixedWidth + 5);
        float notesLineHeight = this.actualTextStyle.CalcHeight(new GUIContent("O"), notesContentWidth);
        float notesContentHeight = Mathf.Max(notesLineHeight, this.actualTextStyle.CalcHeight(new GUIContent(this.notesContent), notesContentWidth));
        var innerNotesRect = new Rect(0, 0, notesContentWidth, notesContentHeight);

        // Swaps the caret color and hides the scrollbar for this pass only; the Unset call
        // afterwards must run so other GUI keeps the skin.
        this.SetTextAreaSkin();
        GUI.BeginScrollView(notesBackgroundRect, this.notesScrollbarPosition, innerNotesRect);
        GUI.TextField(innerNotesRect, this.notesContent, this.normalTextStyle);
        GUI.EndScrollView();
        this.UnsetTextAreaSkin();
    }

    // had to do all this to prevent the mock caret from appearing
    private void SetHiddenTextAreaSkin()
    {
        // GUI.skin is global, so the original value is saved and must be restored after the pass.
        this.originalCaretColor = GUI.skin.settings.cursorColor;
        GUI.skin.settings.cursorColor = Color.black;
    }
    private void UnsetHiddenTextAreaSkin()
    {
        GUI.skin.settings.cursorColor = this.originalCaretColor;
    }

    // had to do all this to prevent the mock scrollbar from appearing
    private void SetTextAreaSkin()
    {
        this.originalCaretColor = GUI.skin.settings.cursorColor;
        GUI.skin.settings.cursorColor = Color.white;

        // Hiding the second scrollbar leaves only the one from the input layer visible.
        this.verticalScrollbar = GUI.skin.verticalScrollbar;
        GUI.skin.verticalScrollbar = GUIStyle.none;
    }
    private void UnsetTextAreaSkin()
    {
        GUI.skin.settings.cursorColor = this.originalCaretColor;
        GUI.skin.verticalScrollbar = this.verticalScrollbar;
    }

}
