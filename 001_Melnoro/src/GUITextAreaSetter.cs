/*
 * Draws a translated text block with the immediate-mode GUI as a scrollable, word-wrapped area
 * over the screen rectangle of the attached GUITexture. It can optionally reveal the text's
 * characters over animateTextSeconds. Each OnGUI pass swaps custom scrollbar textures into the
 * shared GUI skin, measures the content, routes mouse input through PosGuiLayers, opens the scroll
 * view and restores the previous skin styles. Update advances the reveal fraction that OnGUI uses
 * to cut the string.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class GUITextAreaSetter : MonoBehaviour
{
    public string TranslationPrefix;
    private string key;
    
    public Font font;
    
    public Texture2D VerticalScrollbar;
    public Texture2D VerticalScrollbarThumb;
    
    private Vector2 scrollbarPosition;
    
    private GUIStyle oldVerticalScrollbarStyle;
    private GUIStyle oldVerticalScrollbarThumbStyle;
    
    public Color color = Color.white;
    public float fontSize = 16;
    private float yScaleFactor;

    public bool animateText;
    public float animateTextSeconds;
    private bool animationStarted;
    private float animationTimeStep;
    
    // Use this for initialization
    public void Start()
    {
        // The translation key is the prefix followed by this GameObject's name.
        key = TranslationPrefix + name;
        scrollbarPosition = new Vector2(0, 0);
    }

    private void SetScrollbarStyle()
    {
        // Copies of the current styles are kept so UnsetScrollbarStyle can put them back once the
        // scroll view has begun.
        oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
        oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
        
        if (VerticalScrollbar != null && VerticalScrollbarThumb != null)
        {
            GUI.skin.verticalScrollbar.normal.background = VerticalScrollbar;
            // The width scales with yScaleFactor, which OnGUI sets before calling this method.
            GUI.skin.verticalScrollbar.fixedWidth = VerticalScrollbar.width * yScaleFactor;

            GUI.skin.verticalScrollbarThumb.normal.background = VerticalScrollbarThumb;
            GUI.skin.verticalScrollbarThumb.fixedWidth = VerticalScrollbarThumb.width * yScaleFactor;
        }
    }
    
    private void UnsetScrollbarStyle()
    {
        GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
        GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
    }

    public void OnGUI()
    {
        // A higher GUI depth is drawn behind GUI elements with lower depth.
        GUI.depth = 200;
        if (! GetComponent<GUITexture>().enabled)
        {
            // A disabled texture resets the reveal, so the text animates again from empty when it
            // is re-enabled.
            animationTimeStep = 0;
            animationStarted = false;
            return;
        }
        
        if (animateText && ! animationStarted)
        {
            animationTimeStep = 0;
            animationStarted = true;
        }
        
        string translatedText = PosTranslator.GetValue(key, key);
        
        if (animateText && animationStarted)
        {
            // Reveal fraction times length, clamped to the full length: 40 characters at 0.25 show
            // the first 10.
            int characters = (int)Mathf.Clamp(translatedText.Length * animationTimeStep, 0, translatedText.Length * 1);

            translatedText = translatedText.Substring(0, characters);
        }
        
        GUIContent labelText = new GUIContent(translatedText);
        yScaleFactor = PosUiFitter.GetYScaleFactor();
        
        Rect r = GetComponent<GUITexture>().GetScreenRect();
        // The GUITexture screen rect is mapped through the main camera's normalized viewport rect
        // into pixels.
        float onScreenX = r.x * Camera.main.rect.width + (Camera.main.rect.x * Screen.width);
        float onScreenY = r.y * Camera.main.rect.height + (Camera.main.rect.y * Screen.height);
        float onScreenW = r.width * Camera.main.rect.width;
        float onScreenH = r.height * Camera.main.rect.height;
        // GUI coordinates run top-down, so y is flipped from the bottom-up screen rect.
        Rect textAreaRect = new Rect(onScreenX, Screen.height - onScreenY - onScreenH, onScreenW, onScreenH);        
        GUIStyle textAreaStyle = new GUIStyle();
        textAreaStyle.font = font;
        textAreaStyle.normal.textColor = color;
        textAreaStyle.fontSize = Mathf.CeilToInt(fontSize * yScaleFactor);
        textAreaStyle.wordWrap = true;
        
        // The custom thumb width is set before the inner width is measured from it.
        SetScrollbarStyle();
        //need to pad the scrollbar/thumb from the edge of the screen
        float innerWidth = textAreaRect.width - (GUI.skin.verticalScrollbarThumb.fixedWidth + 15 * yScaleFactor);
        float oneLineHeight = textAreaStyle.CalcHeight(new GUIContent("O"), innerWidth);
        // The content is at least one line high, so an empty string still gets a one-line scroll
        // area.
        float innerHeight = Mathf.Max(oneLineHeight, textAreaStyle.CalcHeight(labelText, innerWidth));
        Rect innerRect = new Rect(0, 0, innerWidth, innerHeight);

        bool leftMouseDown = PosGuiLayers.IsLeftMouseDown(true);
        bool leftMouseUp = PosGuiLayers.IsLeftMouseUp(true);
        bool leftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
        
        //check if the click is in the scrolling area and use it up if so
        scrollbarPosition = PosGuiLayers.ScrollFromInput(textAreaRect, scrollbarPosition, innerRect.height, true);
        
        // When ScrollFromInput has consumed the event, the release no longer counts for the scroll
        // view below.
        if (leftMouseUp && Event.current.type == EventType.Used)
        {
            leftMouseUp = false;
        }

        Vector2 scrollResult = GUI.BeginScrollView(textAreaRect, scrollbarPosition, innerRect);
        // The skin is restored right after BeginScrollView, which reads the scrollbar styles from
        // it.
        UnsetScrollbarStyle();

        // The scroll view's own result is accepted only while the left mouse is pressed, held or
        // released; presses and releases are then consumed.
        if (! scrollbarPosition.Equals(scrollResult))
        {
            if (leftMouseUp || leftMouseDown || leftMouseHeldDown)
            {
                scrollbarPosition = scrollResult;
                
                if (leftMouseDown || leftMouseUp)
                {
                    Event.current.Use();
                }
            }
        }
        
        GUI.Label(innerRect, labelText, textAreaStyle);

        GUI.EndScrollView();
    }
    
    public void Update()
    {
        if (animateText && animationTimeStep < 1)
        {
            // The fraction rises by 1 per animateTextSeconds: with 2 s, each second adds 0.5 until
            // it is clamped at 1.
            animationTimeStep = Mathf.Clamp01(animationTimeStep + (Time.deltaTime * (1 / animateTextSeconds)));
        }
    }
    

}
