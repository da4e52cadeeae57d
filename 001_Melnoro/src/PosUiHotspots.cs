/*
 * Draws bordered, padded text boxes and bare bordered backgrounds from a table of styles that the
 * static constructor loads once. Each element of the HotspotStyles XML resource becomes a
 * HotspotStyle with 1x1 colour textures and, for rounded styles, edge and corner sprites; without
 * the resource one built-in style is added. Styles live in a list by index and, when named, in a
 * name map; the public DrawHotspot overloads resolve a style either way and pass it to the private
 * overload that measures, places, clamps and draws. Stored sizes are unscaled and multiplied by
 * PosUiFitter's scale factor at draw time.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Melnoro.Ui;
using Melnoro.Utilities;
using UnityEngine;

public class PosUiHotspots : MonoBehaviour
{
    static PosUiHotspots()
    {
        hotspotStyles = new List<HotspotStyle>();
        hotspotStyleMap = new Dictionary<string, HotspotStyle>();

        var styleFile = Resources.Load("Interfaces/Hotspots/HotspotStyles", typeof(TextAsset)) as TextAsset;
        if (styleFile != null)
        {
            // The asset bytes are parsed through a stream, which is closed once the XmlDocument
            // has loaded its nodes.
            var ms = new System.IO.MemoryStream(styleFile.bytes);
            var xmlStyleFile = new XmlDocument();
            xmlStyleFile.Load(ms);
            ms.Close();

            foreach (XmlNode n in xmlStyleFile.DocumentElement.ChildNodes)
            {
                // Comments, whitespace and other non-element nodes are skipped, so only element
                // children become styles, in document order, which fixes their indices.
                if (n.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                var nel = n as XmlElement;

                var hotspotStyle = new HotspotStyle();
                hotspotStyle.name = PosXml.ReadParameter(nel, "Name", string.Empty);
                hotspotStyle.font = new UniversalFont(PosXml.ReadParameter(nel, "Font"));
                hotspotStyle.fontSize = PosXml.ReadInt(nel, "FontSize");
                var borderColor = PosXml.ReadColor(nel, "BorderColor", Color.black);
                // The border and background colours each become a 1x1 texture with Repeat wrap, so
                // one pixel can cover any rect it is drawn into.
                hotspotStyle.borderTexture = new Texture2D(1, 1);
                hotspotStyle.borderTexture.wrapMode = TextureWrapMode.Repeat;
                hotspotStyle.borderTexture.SetPixel(0, 0, borderColor);
                hotspotStyle.borderTexture.Apply();
                var bgColor = PosXml.ReadColor(nel, "BackgroundColor", Color.white);
                hotspotStyle.backgroundTexture = new Texture2D(1, 1);
                hotspotStyle.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
                hotspotStyle.backgroundTexture.SetPixel(0, 0, bgColor);
                hotspotStyle.backgroundTexture.Apply();
                hotspotStyle.fontColor = PosXml.ReadColor(nel, "FontColor", Color.black);
                hotspotStyle.borderWidth = PosXml.ReadInt(nel, "BorderWidth");
                // Padding is the fallback for every side: Padding 6 with LeftPadding 2 gives left
                // 2 and 6 on the other three sides.
                var padding = PosXml.ReadInt(nel, "Padding", 0);
                hotspotStyle.leftPadding = PosXml.ReadInt(nel, "LeftPadding", padding);
                hotspotStyle.rightPadding = PosXml.ReadInt(nel, "RightPadding", padding);
                hotspotStyle.topPadding = PosXml.ReadInt(nel, "TopPadding", padding);
                hotspotStyle.bottomPadding = PosXml.ReadInt(nel, "BottomPadding", padding);
                hotspotStyle.hasRoundedCorners = PosXml.ReadBool(nel, "HasRoundedCorners", false);

                hotspotStyle.innerRadius = PosXml.ReadInt(nel, "InnerRadius", 0);
                // Rounded sprites are innerRadius + borderWidth pixels deep: radius 4 and border 2
                // make 2x6 north and south edges, 6x2 west and east edges and 6x6 corners, which
                // PosGuiLayers.InitBorders fills from the border colour, width, radius and
                // background colour.
                if (hotspotStyle.hasRoundedCorners)
                {
                    int ir = (int) hotspotStyle.innerRadius;
                    int bw = (int) hotspotStyle.borderWidth;
                    int spriteSize = ir + bw;
                    hotspotStyle.nEdge = new Texture2D(2, spriteSize);
                    hotspotStyle.nEdge.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.sEdge = new Texture2D(2, spriteSize);
                    hotspotStyle.sEdge.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.wEdge = new Texture2D(spriteSize, 2);
                    hotspotStyle.wEdge.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.eEdge = new Texture2D(spriteSize, 2);
                    hotspotStyle.eEdge.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.nwCorner = new Texture2D(spriteSize, spriteSize);
                    hotspotStyle.nwCorner.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.neCorner = new Texture2D(spriteSize, spriteSize);
                    hotspotStyle.neCorner.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.swCorner = new Texture2D(spriteSize, spriteSize);
                    hotspotStyle.swCorner.wrapMode = TextureWrapMode.Repeat;
                    hotspotStyle.seCorner = new Texture2D(spriteSize, spriteSize);
                    hotspotStyle.seCorner.wrapMode = TextureWrapMode.Repeat;
                    PosGuiLayers.InitBorders(borderColor, bw, hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge,
                        hotspotStyle.eEdge, hotspotStyle.nwCorner, hotspotStyle.neCorner, hotspotStyle.swCorner,
                        hotspotStyle.seCorner, ir, bgColor);
                }
                else
                {
                    // Square styles reuse the single border texture for all four edges and have
                    // null corners, passed to DrawBorder together with hasRoundedCorners false.
                    hotspotStyle.nEdge = hotspotStyle.borderTexture;
                    hotspotStyle.sEdge = hotspotStyle.borderTexture;
                    hotspotStyle.wEdge = hotspotStyle.borderTexture;
                    hotspotStyle.eEdge = hotspotStyle.borderTexture;
                    hotspotStyle.nwCorner = null;
                    hotspotStyle.neCorner = null;
                    hotspotStyle.swCorner = null;
                    hotspotStyle.seCorner = null;
                }

                // Every style goes into the list, so its place in the file is the index callers
                // pass; only non-empty names also go into the map, and Dictionary.Add throws if
                // two elements share a name.
                hotspotStyles.Add(hotspotStyle);

                if (hotspotStyle.name != string.Empty)
                {
                    hotspotStyleMap.Add(hotspotStyle.name, hotspotStyle);
                }
            }
        }
        else
        {
            // Used only when the resource is absent: one unnamed style at index 0, reachable by
            // index or as a defaultIndex, with innerRadius left at 0.
            var hotspotStyle = new HotspotStyle();
            hotspotStyle.name = string.Empty;
            hotspotStyle.font = new UniversalFont("Fonts/SubtitleFont");
            hotspotStyle.fontSize = 14;
            hotspotStyle.borderTexture = new Texture2D(1, 1);
            hotspotStyle.borderTexture.wrapMode = TextureWrapMode.Repeat;
            hotspotStyle.borderTexture.SetPixel(0, 0, Color.black);
            hotspotStyle.borderTexture.Apply();
            hotspotStyle.backgroundTexture = new Texture2D(1, 1);
            hotspotStyle.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
            hotspotStyle.backgroundTexture.SetPixel(0, 0, Color.white);
            hotspotStyle.backgroundTexture.Apply();
            hotspotStyle.fontColor = Color.black;
            hotspotStyle.borderWidth = 4f;
            hotspotStyle.leftPadding = 4f;
            hotspotStyle.rightPadding = 4f;
            hotspotStyle.topPadding = 4f;
            hotspotStyle.bottomPadding = 4f;
            hotspotStyle.hasRoundedCorners = false;
            hotspotStyle.nEdge = hotspotStyle.borderTexture;
            hotspotStyle.sEdge = hotspotStyle.borderTexture;
            hotspotStyle.wEdge = hotspotStyle.borderTexture;
            hotspotStyle.eEdge = hotspotStyle.borderTexture;
            hotspotStyle.nwCorner = null;
            hotspotStyle.neCorner = null;
            hotspotStyle.swCorner = null;
            hotspotStyle.seCorner = null;
            hotspotStyles.Add(hotspotStyle);
        }

        // Fully transparent 1x1 texture that DrawHotspotBackgroundRightTab puts in place of the
        // east edge and corners.
        blankTexture = new Texture2D(1, 1);
        blankTexture.wrapMode = TextureWrapMode.Repeat;
        blankTexture.SetPixel(0, 0, Color.clear);
        blankTexture.Apply();
    }

    public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor)
    {
        // Uses style 0 without wrapping, so the list must hold at least one style; when the
        // resource exists, its XML has to supply it.
        DrawHotspot(hotspotText, position, anchor, 0, false, 0f);
    }

    public static void DrawHotspot(string hotspotText,
        Vector3 position,
        TextAnchor anchor,
        int index,
        bool wordWrap,
        float wordWrapWidth)
    {
        // List indexing throws if index is outside the loaded styles.
        var hotspotStyle = hotspotStyles[index];

        DrawHotspot(hotspotText, position, anchor, hotspotStyle, wordWrap, wordWrapWidth);
    }

    public static void DrawHotspot(string hotspotText,
        Vector3 position,
        TextAnchor anchor,
        string name,
        int defaultIndex,
        bool wordWrap,
        float wordWrapWidth)
    {
        var hotspotStyle = GetHotspotStyle(name, defaultIndex);

        DrawHotspot(hotspotText, position, anchor, hotspotStyle, wordWrap, wordWrapWidth);
    }

    /// <summary>
    /// Measures the text with a GUIStyle built from the scaled font size and padding, places the
    /// box relative to position by anchor, pushes it back onto the screen, then draws border,
    /// background and label in that order so the text ends on top.
    /// </summary>
    private static void DrawHotspot(string hotspotText,
        Vector3 position,
        TextAnchor anchor,
        HotspotStyle hotspotStyle,
        bool wordWrap,
        float wordWrapWidth)
    {
        // Null, empty or whitespace-only text draws nothing, not even the border.
        if ((hotspotText == null) || (hotspotText.Trim().Length == 0))
        {
            return;
        }

        var scale = PosUiFitter.GetScaleFactor();

        // Paddings are scaled and rounded up to whole pixels for RectOffset: padding 4 at scale
        // 1.25 gives 5, at 1.5 gives 6.
        var left = Mathf.CeilToInt(hotspotStyle.leftPadding * scale);
        var right = Mathf.CeilToInt(hotspotStyle.rightPadding * scale);
        var top = Mathf.CeilToInt(hotspotStyle.topPadding * scale);
        var bottom = Mathf.CeilToInt(hotspotStyle.bottomPadding * scale);
        var hotspotFontStyle = new GUIStyle();
        // Font size combines the style size, the UI scale and the font-size preference, rounded
        // up: 14 at scale 1.5 with GetFontSize returning 1 gives 21.
        hotspotStyle.font.ForSize(hotspotFontStyle, Mathf.CeilToInt(hotspotStyle.fontSize * scale * PosPrefsManager.GetFontSize()));
        hotspotFontStyle.padding = new RectOffset(left, right, top, bottom);
        hotspotFontStyle.normal.textColor = hotspotStyle.fontColor;

        var textContent = new GUIContent(hotspotText);
        var minSize = 0f;
        var maxSize = 0f;
        // With wrapping the box width is fixed at wordWrapWidth and only the height grows; without
        // it the width is the text's unwrapped maximum, so a long string makes a wide box.
        if (wordWrap)
        {
            maxSize = wordWrapWidth;
            hotspotFontStyle.wordWrap = true;
        }
        else
        {
            hotspotFontStyle.CalcMinMaxWidth(textContent, out minSize, out maxSize);
        }

        var totalHeight = hotspotFontStyle.CalcHeight(textContent, maxSize);
        // Serves both as the gap from position and as the offset given to DrawBorder, never under
        // 1 px: border 4, radius 0, scale 1.5 give 6.
        var borderOffset = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scale, 1);
        var rect = new Rect(0f, 0f, maxSize, totalHeight);

        // Left and right anchors put the box beside the point with a borderOffset gap, upper and
        // lower ones below or above it, and middle or center anchors center on that axis with no
        // gap; UpperLeft at (100,50) with offset 4 gives x 104, y 54.
        switch (anchor)
        {
            case TextAnchor.UpperLeft:
                rect.x = position.x + borderOffset;
                rect.y = position.y + borderOffset;
                break;
            case TextAnchor.MiddleLeft:
                rect.x = position.x + borderOffset;
                rect.y = position.y - (totalHeight / 2);
                break;
            case TextAnchor.LowerLeft:
                rect.x = position.x + borderOffset;
                rect.y = position.y - totalHeight - borderOffset;
                break;
            case TextAnchor.UpperCenter:
                rect.x = position.x - (maxSize / 2);
                rect.y = position.y + borderOffset;
                break;
            case TextAnchor.MiddleCenter:
                rect.x = position.x - (maxSize / 2);
                rect.y = position.y - (totalHeight / 2);
                break;
            case TextAnchor.LowerCenter:
                rect.x = position.x - (maxSize / 2);
                rect.y = position.y - totalHeight - borderOffset;
                break;
            case TextAnchor.UpperRight:
                rect.x = position.x - maxSize - borderOffset;
                rect.y = position.y + borderOffset;
                break;
            case TextAnchor.MiddleRight:
                rect.x = position.x - maxSize - borderOffset;
                rect.y = position.y - (totalHeight / 2);
                break;
            case TextAnchor.LowerRight:
                rect.x = position.x - maxSize - borderOffset;
                rect.y = position.y - totalHeight - borderOffset;
                break;
        }

        // The right and bottom checks run after the left and top ones, so a box wider or taller
        // than the screen ends pinned to the right or bottom. Example: screen 800 wide, width 200,
        // offset 4, x 700 gives 904 >= 800, so x becomes 595.
        if(rect.x - borderOffset < 0)
        {
            rect.x = borderOffset;
        }
        
        if(rect.x + rect.width + borderOffset >= Screen.width)
        {
            rect.x = (Screen.width - rect.width) - borderOffset - 1;
        }
        
        if(rect.y - borderOffset < 0)
        {
            rect.y = borderOffset;
        }
       
        if(rect.y + rect.height + borderOffset >= Screen.height)
        {
            rect.y = (Screen.height - rect.height) - borderOffset - 1;
        }
        
        PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge,
            rect, borderOffset, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner,
            hotspotStyle.swCorner, hotspotStyle.seCorner);
        GUI.DrawTexture(rect, hotspotStyle.backgroundTexture);
        GUI.Label(rect, textContent, hotspotFontStyle);
    }

    /// <summary>
    /// Returns a copy of the struct, but its texture fields still point at the shared textures.
    /// </summary>
    public static HotspotStyle GetHotspotStyle(int index)
    {
        return hotspotStyles[index];
    }

    /// <summary>
    /// Name lookup first, then the list entry at defaultIndex; ContainsKey throws on a null name.
    /// </summary>
    public static HotspotStyle GetHotspotStyle(string name, int defaultIndex)
    {
        if (hotspotStyleMap.ContainsKey(name))
        {
            return hotspotStyleMap[name];
        }
        return hotspotStyles[defaultIndex];
    }

    /// <summary>
    /// Draws only border and background for the caller's rect, with no text, padding, anchoring or
    /// screen clamping; the border uses the same scaled offset as DrawHotspot.
    /// </summary>
    public static void DrawHotspotBackground(Rect hotspotRect, string name, int defaultIndex = 0)
    {
        var hotspotStyle = GetHotspotStyle(name, defaultIndex);
        var scale = PosUiFitter.GetScaleFactor();
        var borderOffset = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scale, 1);
        PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge,
            hotspotRect, borderOffset, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner,
            hotspotStyle.swCorner, hotspotStyle.seCorner);
        GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
    }

    /// <summary>
    /// Same as the named overload, but takes the style straight from the list by index.
    /// </summary>
    public static void DrawHotspotBackground(Rect hotspotRect, int index)
    {
        var hotspotStyle = hotspotStyles[index];
        var scale = PosUiFitter.GetScaleFactor();
        var borderOffset = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scale, 1);
        PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge,
            hotspotRect, borderOffset, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner,
            hotspotStyle.swCorner, hotspotStyle.seCorner);
        GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
    }

    /// <summary>
    /// Like the index overload, except the east edge and both east corners are drawn with the
    /// transparent blankTexture, so the right side shows no border.
    /// </summary>
    public static void DrawHotspotBackgroundRightTab(Rect hotspotRect, int index)
    {
        var hotspotStyle = hotspotStyles[index];
        var scale = PosUiFitter.GetScaleFactor();
        var borderOffset = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scale, 1);
        PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, blankTexture,
            hotspotRect, borderOffset, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, blankTexture,
            hotspotStyle.swCorner, blankTexture);
        GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
    }

    /// <summary>
    /// One style's unscaled settings and its prebuilt textures; the edge and corner fields hold
    /// either the rounded sprites or, for square styles, the shared border texture with null
    /// corners.
    /// </summary>
    public struct HotspotStyle
    {
        public string name;
        public UniversalFont font;
        public float fontSize;
        public Texture2D borderTexture;
        public Texture2D backgroundTexture;
        public Color fontColor;
        public float borderWidth;
        public float leftPadding;
        public float rightPadding;
        public float topPadding;
        public float bottomPadding;
        public bool hasRoundedCorners;
        public float innerRadius;
        public Texture2D nEdge;
        public Texture2D sEdge;
        public Texture2D wEdge;
        public Texture2D eEdge;
        public Texture2D nwCorner;
        public Texture2D neCorner;
        public Texture2D swCorner;
        public Texture2D seCorner;
    }

    /// <summary>
    /// Filled once by the static constructor, with list indices in file order; only rounded styles
    /// get their own edge and corner textures.
    /// </summary>
    private static List<HotspotStyle> hotspotStyles;
    private static Dictionary<string, HotspotStyle> hotspotStyleMap;
    private static Texture2D blankTexture;
}
