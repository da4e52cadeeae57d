/*
 * Shows subtitles in two segment renderers, one placed from the top margins and one from the
 * bottom, over an optional background, with the whole window faded through a Fader. LoadInterface
 * reads the SubtitleWindow XML resource for font, colours, margins, background kind and renderer
 * type, rebuilds both renderers and creates a screen fader layer once. Each Update recolours
 * background and renderer styles from Hint.current.color and the fader alpha and advances the
 * renderers while any has active segments; OnGUI draws the background and then both renderers.
 * Update and OnGUI read both renderers, so LoadInterface must have built them first, as Refresh
 * does.
 */
using System.IO;
using System.Xml;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Utilities;
using UnityEngine;

using Event = Melnoro.Gameplay.Event;

public class PosUiSubtitleWindow : MonoBehaviour, ISubtitleWindow
{
    /// <summary>
    /// Made once through PosGuiLayers and cached; later calls return the same instance.
    /// </summary>
    public static PosUiSubtitleWindow Create()
    {
        if (subtitleWindow == null)
        {
            subtitleWindow = PosGuiLayers.CreateGUILayer<PosUiSubtitleWindow>("Melnoro Studios Subtitle Window");
        }
        return subtitleWindow;
    }
    
    public void LoadInterface()
    {
        // The language is used only for the font in the renderers' first style profile.
        var internalLanguage = PosPrefsManager.GetLanguage();

        var interfaceFile = Resources.Load("Interfaces/SubtitleWindow", typeof (TextAsset)) as TextAsset;
        var xmlInterfaceFile = new XmlDocument();
        xmlInterfaceFile.Load(new MemoryStream(interfaceFile.bytes));

        var paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "font");
        var fontName = PosXml.ReadParameter(paramElement, "name");
        font = new UniversalFont(fontName);
        // defaultFontSize is what Update puts into the renderers' styles every frame.
        defaultFontSize = PosXml.ReadInt(paramElement, "size", 20);

        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "text");
        textStyle = new GUIStyle {normal = {textColor = PosXml.ReadColor(paramElement, "color", Color.white)}};
        glowColor = PosXml.ReadColor(paramElement, "glowColor", Color.black);
        clipToScreen = PosXml.ReadBool(paramElement, "clipToScreen");
        xCentered = PosXml.ReadBool(paramElement, "xCentered");
        textGUIOffset = PosXml.ReadPosition(paramElement, "offset", Vector3.zero);

        // Margins are 10 on each side when the element is missing; inside it, margin is the
        // fallback for each side.
        var topMargins = new RectOffset(0, 0, 0, 0);
        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "topMargins");
        if (paramElement == null)
        {
            topMargins = new RectOffset(10, 10, 10, 10);
        }
        else
        {
            var margin = PosXml.ReadInt(paramElement, "margin", 10);
            var leftMargin = PosXml.ReadInt(paramElement, "leftMargin", margin);
            var rightMargin = PosXml.ReadInt(paramElement, "rightMargin", margin);
            var topMargin = PosXml.ReadInt(paramElement, "topMargin", margin);
            var bottomMargin = PosXml.ReadInt(paramElement, "bottomMargin", margin);
            topMargins = new RectOffset(leftMargin, rightMargin, topMargin, bottomMargin);
        }

        var bottomMargins = new RectOffset(0, 0, 0, 0);
        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "bottomMargins");
        if (paramElement == null)
        {
            bottomMargins = new RectOffset(10, 10, 10, 10);
        }
        else
        {
            var margin = PosXml.ReadInt(paramElement, "margin", 10);
            var leftMargin = PosXml.ReadInt(paramElement, "leftMargin", margin);
            var rightMargin = PosXml.ReadInt(paramElement, "rightMargin", margin);
            var topMargin = PosXml.ReadInt(paramElement, "topMargin", margin);
            var bottomMargin = PosXml.ReadInt(paramElement, "bottomMargin", margin);
            bottomMargins = new RectOffset(leftMargin, rightMargin, topMargin, bottomMargin);
        }

        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "background");
        if (paramElement != null)
        {
            // Style 0 is a PiecewiseColoredTexture, 1 a left/right styled pair, optionally with a
            // quad; any other value logs a warning and leaves background as it was.
            backgroundDisplayStyle = PosXml.ReadInt(paramElement, "style");
            if (backgroundDisplayStyle == 0)
            {
                background = new PiecewiseColoredTexture(paramElement);
            }
            else if (backgroundDisplayStyle == 1)
            {                
                var leftStyle = PosXml.ReadStyle(paramElement, "leftStyle", "custom", new GUIStyle(GUI.skin.window));
                var rightStyle = PosXml.ReadStyle(paramElement, "rightStyle", "custom", new GUIStyle(GUI.skin.window));
                
                // Scale is the preferred GUI screen height over 600, and each style's margin
                // height is its top border plus half its bottom border (integer division), scaled
                // and rounded up: 900/600 = 1.5, top 20, bottom 11 give (20 + 5) * 1.5 = 37.5, so
                // 38.
                var scale = (float)PosPrefsManager.GetGuiScreenHeight() / 600;
                var scaledLeftMarginHeight = Mathf.CeilToInt((leftStyle.border.top + (leftStyle.border.bottom / 2)) * scale);
                var scaledRightMarginHeight = Mathf.CeilToInt((rightStyle.border.top + (rightStyle.border.bottom / 2)) * scale);
                var leftMarginHeightOffset = 0;
                var rightMarginHeightOffset = 0;

                // The top margin drops to the smaller scaled border height when that is below it:
                // top 10 with heights 6 and 8 gives offsets 4 and 2, so the new top is 10 - 4 = 6.
                if(scaledLeftMarginHeight < topMargins.top)
                {
                    leftMarginHeightOffset = topMargins.top - scaledLeftMarginHeight;
                }
                if(scaledRightMarginHeight < topMargins.top)
                {
                    rightMarginHeightOffset = topMargins.top - scaledRightMarginHeight;
                }
                
                topMargins = new RectOffset(topMargins.left, topMargins.right, 
                    topMargins.top - (leftMarginHeightOffset > rightMarginHeightOffset ? leftMarginHeightOffset:rightMarginHeightOffset), topMargins.bottom);

                // A quad child under background selects the centered-margin background, whose quad
                // style is read from the document's quad element.
                if(paramElement["quad"] == null)
                {
                    background = new LeftRightTextureBackground(leftStyle, rightStyle);
                }
                else
                {
                    quadStyle = PosXml.ReadStyle(PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "quad"),
                        "style", "custom", new GUIStyle(GUI.skin.window));
                    background =
                        new AutoCenteredMarginBackground(leftStyle, rightStyle,
                            quadStyle);
                }

            }
            else
            {
                Debug.LogWarning(string.Format("Unexpected background type: {0}", backgroundDisplayStyle));
            }
        }

        // Saved after the background adjustment, so the top renderer uses the trimmed top margin.
        topMarginsNoLetterBox = topMargins;

        // Pass 0 builds the top renderer from the top margins, pass 1 the bottom renderer from the
        // bottom margins; both read the same renderer element.
        for (var i = 0; i < 2; i++)
        {
            ISegmentRenderer renderer = null;
            int? offset = null;
            var margins = topMarginsNoLetterBox;
            var isTopWindow = true;
            int width = 0;
            int height = 0;
            int rendererOffset = 0;

            if (i > 0)
            {
                margins = bottomMargins;
                isTopWindow = false;
            }

            // Top margins are halved and bottom ones cut to three quarters, rounded down: 10 gives
            // 5 and 7.
            margins = new RectOffset(margins.left, margins.right, Mathf.FloorToInt(margins.top * 0.5f), Mathf.FloorToInt(margins.bottom * 0.75f));

            paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "renderer");
            // Height is the full screen, or with the letterbox the 16:9 height for the screen
            // width: 1280 wide with margins 5 and 7 gives 720 - 12 = 708.
            if (PosXml.ReadBool(paramElement, "ignoreLetterBox"))
            {
                height = Screen.height - margins.top - margins.bottom;
            }
            else
            {
                height = (Screen.width * 9) / 16 - margins.top - margins.bottom;
            }
            width = Screen.width - margins.left - margins.right;
            // The top renderer starts at the top margin; the bottom one ends margins.bottom above
            // the screen bottom: on an 800-high screen, 800 - 708 - 7 = 85.
            if (isTopWindow)
            {
                rendererOffset = margins.top;
            }
            else
            {
                rendererOffset = Screen.height - height - margins.bottom;
            }

            var rendererStr = PosXml.ReadParameter(paramElement, "type");
            // Only "paginated" picks the paginated renderer; any other or missing type gives a
            // scrollable one.
            if (rendererStr == "paginated")
            {
                renderer = new PaginatedSegmentRenderer(margins.left, rendererOffset, width, height);
            }
            else
            {
                renderer = new ScrollableSegmentRenderer(margins.left, rendererOffset, width, height);
            }

            if (i == 0)
            {
                topRenderer = renderer;
            }
            else
            {
                bottomRenderer = renderer;
            }
            // This first profile carries the language-specific font and font.Size; Update replaces
            // Styles every frame with a profile built from defaultFontSize.
            renderer.SetStyleProfile(new SegmentStyleProfile(
                new UniversalFont(fontName, internalLanguage),
                font.Size, textStyle, glowColor, textGUIOffset));
        }

        // The fader layer is made on the first load and kept across reloads.
        if (screenFader == null)
        {
            screenFader = PosGuiLayers.CreateGUILayer<PosUiScreenFader>("Screen Fader");
        }
    }
    
    public void Update()
    {
        // A resize reloads everything, since renderer sizes and offsets come from the Screen size
        // at load time.
        if (ScreenResized)
        {
            LoadInterface();
        }

        // The background takes Hint.current.color at the fader's alpha; the text is 0.2 more
        // transparent than the background.
        var bgColor = new Color(Hint.current.color.r, Hint.current.color.g, Hint.current.color.b, fader.Alpha);
        var textDisplayColor = new Color(textStyle.normal.textColor.r, textStyle.normal.textColor.g, textStyle.normal.textColor.b, fader.Alpha - 0.2f);

        if (background != null)
        {
            // Any background other than PiecewiseColoredTexture is cast to
            // LeftRightTextureBackground here and gets the colour on both sides.
            if (background is PiecewiseColoredTexture)
            {
                ((PiecewiseColoredTexture) background).Color = bgColor;
            }
            else
            {
                var leftRightBg = (LeftRightTextureBackground) background;
                leftRightBg.LeftColor = bgColor;
                leftRightBg.RightColor = bgColor;
            }
        }
        
        topRenderer.BackdropColor = bgColor;
        bottomRenderer.BackdropColor = bgColor;
        
        topRenderer.Styles = new SegmentStyleProfile(null, defaultFontSize, 
                                                new GUIStyle {normal = {textColor = textDisplayColor }}, 
                                                glowColor,
                                                textGUIOffset);
        bottomRenderer.Styles = new SegmentStyleProfile(null, defaultFontSize, 
                                                    new GUIStyle {normal = {textColor = textDisplayColor }},
                                                    glowColor,
                                                    textGUIOffset);

        // The renderers advance only while one of them has active segments.
        if (ShowingSubtitle)
        {
            topRenderer.Update();
            bottomRenderer.Update();
        }
    }

    public void OnGUI()
    {
        GUI.depth = -2;
        // While no subtitle shows and background is null, as after a load with no usable
        // background element, each OnGUI reloads the file.
        if ((!ShowingSubtitle) && (background == null))
        {
            LoadInterface();
        }

        // A non-zero fader depth replaces the default -2.
        if (fader.Depth != 0)
        {
            GUI.depth = fader.Depth;
        }
        
        if (fader.SetupAlpha())
        {                       
            if (background != null)
            {
                if (background is LeftRightTextureBackground)
                {
                    // The left/right background's draw value comes from the letterbox band:
                    // 1280x800 gives (800 - 720)/2 = 40 and (800 - 40)/2 = 380.
                    var startYOffset = ((Screen.height - (Screen.width * 9) / 16) / 2);
                    ((LeftRightTextureBackground)background).Draw((int)(Screen.height - startYOffset) / 2);
                }
                else
                {
                    background.Draw(0, 0, Screen.width, Screen.height);
                }
            }
            
            topRenderer.Draw();
            bottomRenderer.Draw();

            fader.ResetAlpha();
        }
    }

    public void Dispose()
    {
        topRenderer = null;
        bottomRenderer = null;
        background = null;
    }
    
    /// <summary>
    /// Returns the Event of the first active segment in whichever renderer's first segment was
    /// created later; on a tie the bottom one wins, and with no active segments the result is null.
    /// </summary>
    public Event GetPreviousEvent()
    {
        Event activeEvent = null;
        
        if (topRenderer.HasActiveSegments && bottomRenderer.HasActiveSegments)
        {
            if (topRenderer.ActiveSegments[0].CreatedAtElapsedTime > bottomRenderer.ActiveSegments[0].CreatedAtElapsedTime)
            {
                activeEvent = topRenderer.ActiveSegments[0].Event;
            }
            else
            {
                activeEvent = bottomRenderer.ActiveSegments[0].Event;
            }
        }
        else if (topRenderer.HasActiveSegments)
        {
            activeEvent = topRenderer.ActiveSegments[0].Event;
        }
        else if (bottomRenderer.HasActiveSegments)
        {
            activeEvent = bottomRenderer.ActiveSegments[0].Event;
        }
        
        return activeEvent;
    }

    /// <summary>
    /// Reloads the layout, rebuilding both renderers, and fades the window in.
    /// </summary>
    public void Refresh()
    {
        LoadInterface();
        fader.Show();
    }

    /// <summary>
    /// Clears both renderers and fades out, but only once a background has been loaded.
    /// </summary>
    public void SlowDismiss()
    {
        if (background != null)
        {
            topRenderer.Clear();
            bottomRenderer.Clear();
            fader.Hide();
        }
    }

    /// <summary>
    /// Clears both renderers at once without touching the fader.
    /// </summary>
    public void Dismiss()
    {
        topRenderer.Clear();
        bottomRenderer.Clear();
    }

    protected UniversalFont font;
    protected int defaultFontSize;
    protected float verticalScale;
    protected GUIStyle textStyle, quadStyle;
    protected Color glowColor;
    protected bool clipToScreen, xCentered;
    protected Vector3 textGUIOffset;
    protected ISegmentRenderer topRenderer, bottomRenderer;
    protected IBackground background;
    protected int backgroundDisplayStyle;
    protected Fader fader = new Fader(0.5f);
    protected PosUiScreenFader screenFader;
    protected RectOffset topMarginsNoLetterBox;
    
    /// <summary>
    /// True while either renderer holds segments; it gates renderer updates and the reload in
    /// OnGUI.
    /// </summary>
    private bool ShowingSubtitle
    {
        get { return ((topRenderer.HasActiveSegments) || (bottomRenderer.HasActiveSegments)); }
    }
    private static PosUiSubtitleWindow subtitleWindow;
}
