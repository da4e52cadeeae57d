using System.IO;
using System.Collections.Generic;
using System.Xml;
using Melnoro.LogicManager;
using Melnoro.Gameplay;
using Melnoro.Ui;
using Melnoro.Utilities;
using UnityEngine;

public class PosUiTopicWindow : MonoBehaviour, ITopicWindow
{

	///////////////
	// VARIABLES //
	///////////////

	#region variables

	static PosUiTopicWindow posUiTopicWindow;
	
	protected bool dismissed = false;
	
	/* styles */
	protected bool styleInitialized = false;
	protected GUIStyle textStyle;
	
	/* texture stores */
	protected Texture2D borderTexture;
	protected Texture2D backgroundTexture;
	protected Texture2D selectedTexture;
	protected Rect backgroundRect;
	
	/* positioning */
	protected bool useMousePos = false;
	protected Vector2 topLeftPoint;

	/* style variables */
	public struct TopicStyle
	{
		// fontSize will mean different things on different platforms
		public UniversalFont font;
		public float fontSize;
		
		public Color borderColor;
		public Color backgroundColor;
		public Color fontColor;
		public Color selectedBackgroundColor;
		public Color selectedFontColor;
		
		public float borderWidth;
		public float edgePadding;
		public float internalPadding;
		public float internalHorizontalPadding;
		
		public bool hasRoundedCorners;
		public float innerRadius;
		
		public Texture2D bgImage;
		public Texture2D bgImageTop;
		public Texture2D bgImageMiddle;
		public Texture2D bgImageBottom;
		public Vector2 bgImageOffset;
	}
	protected List<TopicStyle> topicStyles;
	protected int topicStyleIndex = 0;

	// for detecting user resolution changes
	protected Vector2 lastScreenDimensions;
	// the position of the mouse when it was first clicked
	protected Vector2 normalizedMousePos;
	
	/* topic state */
	protected bool canDismiss;
	
	/* optimization needed by the rounded corners style
	 * basically, we make textures out of every individual corner/border piece and stitch
	 * them together -- instead of making 9 textures and stitching them together,
	 * we exploit the symmetry of the 4 edge pieces and slash texture memory cost. */
	protected Texture2D nEdge;
	protected Texture2D sEdge;
	protected Texture2D wEdge;
	protected Texture2D eEdge;
	protected Texture2D nwCorner;
	protected Texture2D neCorner;
	protected Texture2D swCorner;
	protected Texture2D seCorner;

	/* topic lists -- these all have to have the same size! */
	//! actions of all the topics we're currently allowing
	protected List<IAction> topicActions = new List<IAction>();
	//! whether a topic stays visible
	protected List<bool> topicPersists = new List<bool>();
	//! displayed content of each topic
	protected List<GUIContent> topicContents = new List<GUIContent>();
	//! list of rects per topic, to make for easy hover detection
	protected List<Rect> topicRects = new List<Rect>();
	//! list which determines which topics should be displayed last
	protected List<bool> topicIsGoodbyes = new List<bool>();

	#endregion

	///////////////////////////
	// INITIALIZATION METHODS /
	///////////////////////////

	#region initialization methods

	public static PosUiTopicWindow Create()
	{
		if (posUiTopicWindow == null)
		{
			// Only one topic window is ever created; later calls return the same instance.
			posUiTopicWindow = PosGuiLayers.CreateGUILayer<PosUiTopicWindow>("Contoso Studios Topic Window");
		}
		return posUiTopicWindow;
	}

	//! Initializes the GUI Manager
	public void Start()
	{
		// set ourselves to dismissed until we get a topic.
		dismissed = topicActions.Count == 0;
		
		styleInitialized = false;
		
		// load the TopicStyles XML file
		topicStyles = new List<TopicStyle>();
		// When the style file is absent, a single built-in style is used instead; style index 0
		// must always exist.
		TextAsset tsText = Resources.Load("Interfaces/TopicWindow/TopicStyles",typeof(TextAsset)) as TextAsset;
		if (tsText != null)
		{
			MemoryStream tsTextStream = new MemoryStream(tsText.bytes);
			XmlDocument tsTextDoc = new XmlDocument();
			tsTextDoc.Load(tsTextStream);
			tsTextStream.Close();
			
			// Each element child of the root becomes one style, in file order; its position is the
			// index passed to ClearTopics.
			foreach (XmlNode childNode in tsTextDoc.DocumentElement.ChildNodes) 
			{
				if (childNode.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				XmlElement childElement = childNode as XmlElement;
				TopicStyle newStyle = new TopicStyle();
				newStyle.font = new UniversalFont(childElement.ReadParameter("Font"));
				newStyle.fontSize = childElement.ReadInt("FontSize");
				newStyle.borderColor = childElement.ReadColor("BorderColor", Color.black);
				newStyle.backgroundColor = childElement.ReadColor("BackgroundColor", Color.white);
				newStyle.fontColor = childElement.ReadColor("FontColor", Color.black);
				newStyle.selectedBackgroundColor = childElement.ReadColor("SelectedBackgroundColor", Color.black);
				newStyle.selectedFontColor = childElement.ReadColor("SelectedFontColor", Color.white);
				newStyle.borderWidth = childElement.ReadInt("BorderWidth");
				newStyle.edgePadding = childElement.ReadInt("EdgePadding");
				newStyle.internalPadding = childElement.ReadInt("InternalPadding");
				newStyle.internalHorizontalPadding = childElement.ReadInt("InternalHorizontalPadding");
				newStyle.hasRoundedCorners = childElement.ReadBool("HasRoundedCorners", false);
				newStyle.innerRadius = childElement.ReadInt("InnerRadius", 0);
				
				// Handle bgImages:
				newStyle.bgImageOffset = childElement.ReadPoint("BGImageOffset", new Vector2(0,0));
				
				// Image entries are optional; an empty name leaves that texture null, which
				// switches off the matching drawing in OnGUI.
				string imgName = childElement.ReadParameter("BGImage", string.Empty);
				if (imgName != string.Empty)
				{
					newStyle.bgImage = Resources.Load( imgName, typeof( Texture2D ) ) as Texture2D;
				}
				imgName = childElement.ReadParameter("BGImageTop", string.Empty);
				if (imgName != string.Empty)
				{
					newStyle.bgImageTop = Resources.Load( imgName, typeof( Texture2D ) ) as Texture2D;
				}
				imgName = childElement.ReadParameter("BGImageMiddle", string.Empty);
				if (imgName != string.Empty)
				{
					newStyle.bgImageMiddle = Resources.Load( imgName, typeof( Texture2D ) ) as Texture2D;
				}
				imgName = childElement.ReadParameter("BGImageBottom", string.Empty);
				if (imgName != string.Empty)
				{
					newStyle.bgImageBottom = Resources.Load( imgName, typeof( Texture2D ) ) as Texture2D;
				}
				
				topicStyles.Add(newStyle);
			}
		}
		else
		{
			// first, add a cookie cutter choice style
			TopicStyle topicStyle1 = new TopicStyle();
			topicStyle1.font = new UniversalFont("Fonts/SubtitleFont");
			topicStyle1.fontSize = 18f;
			topicStyle1.borderColor = Color.black;
			topicStyle1.backgroundColor = Color.white;
			topicStyle1.fontColor = Color.black;
			topicStyle1.selectedBackgroundColor = Color.black;
			topicStyle1.selectedFontColor = Color.white;
			topicStyle1.borderWidth = 5;
			topicStyle1.edgePadding = 10;
			topicStyle1.internalPadding = 10;
			topicStyle1.internalHorizontalPadding = 0;
			topicStyles.Add(topicStyle1);
		}
		
		// default topic style index
		topicStyleIndex = 0;
	}

	#endregion
	
	protected void CalcLayout()
	{		
		// With no topics there is nothing to measure; the layout stays uninitialized, so OnGUI
		// keeps retrying until topics arrive.
		if (topicActions.Count == 0)
		{
			return;
		}
		
		/* set up background colors */
		// border
		borderTexture = new Texture2D(1,1); // super lightweight
		borderTexture.wrapMode = TextureWrapMode.Repeat;
		borderTexture.SetPixel(0,0,(topicStyles[topicStyleIndex].borderColor));
		borderTexture.Apply();
		
		// border edges and corners concern themselves with square or rounded topics
		
		if (topicStyles[topicStyleIndex].hasRoundedCorners)
		{
			// Radius and border width are truncated to whole pixels here, before any screen
			// scaling is applied.
			int innerRadius = (int)topicStyles[topicStyleIndex].innerRadius;
			int borderWidth = (int)topicStyles[topicStyleIndex].borderWidth;
			int outerRadius = innerRadius + borderWidth;
			
			Color interiorColor = topicStyles[topicStyleIndex].backgroundColor;
			
			// Edge textures are 2 pixels along the border and outerRadius deep; the repeat wrap
			// mode tiles them along the box side. Example: innerRadius 6 and borderWidth 5 give
			// 2x11 edges and 11x11 corners.
			nEdge = new Texture2D(2,outerRadius);
			nEdge.wrapMode = TextureWrapMode.Repeat;
			
			sEdge = new Texture2D(2,outerRadius);
			sEdge.wrapMode = TextureWrapMode.Repeat;
			
			wEdge = new Texture2D(outerRadius,2);
			wEdge.wrapMode = TextureWrapMode.Repeat;
			
			eEdge = new Texture2D(outerRadius,2);
			eEdge.wrapMode = TextureWrapMode.Repeat;
			
			nwCorner = new Texture2D(outerRadius,outerRadius);
			nwCorner.wrapMode = TextureWrapMode.Repeat;
			
			neCorner = new Texture2D(outerRadius,outerRadius);
			neCorner.wrapMode = TextureWrapMode.Repeat;
			
			swCorner = new Texture2D(outerRadius,outerRadius);
			swCorner.wrapMode = TextureWrapMode.Repeat;
			
			seCorner = new Texture2D(outerRadius,outerRadius);
			seCorner.wrapMode = TextureWrapMode.Repeat;
			
			PosGuiLayers.InitBorders(borderColor:				topicStyles[topicStyleIndex].borderColor, 
									 borderWidth:				borderWidth, 
									 nEdge:						nEdge, 
									 sEdge:						sEdge, 
									 wEdge:						wEdge, 
									 eEdge:						eEdge, 
									 nwCorner:					nwCorner, 
									 neCorner:					neCorner, 
									 swCorner:					swCorner, 
									 seCorner:					seCorner, 
									 innerRadius:				innerRadius,
			                         innerColor:				interiorColor);
		}
		else
		{
			// square border style is simpler; no calculation required
			nEdge = borderTexture;
			sEdge = borderTexture;
			wEdge = borderTexture;
			eEdge = borderTexture;
		}
		
		
		// background	
		backgroundTexture = new Texture2D(1,1);
		backgroundTexture.wrapMode = TextureWrapMode.Repeat;
		backgroundTexture.SetPixel(0,0,(topicStyles[topicStyleIndex].backgroundColor));
		backgroundTexture.Apply();
		
		// selected background
		selectedTexture = new Texture2D(1,1);
		selectedTexture.wrapMode = TextureWrapMode.Repeat;
		selectedTexture.SetPixel(0,0,(topicStyles[topicStyleIndex].selectedBackgroundColor));
		selectedTexture.Apply();
		
		/* mathematical layout calculation */
		float scaleFactor = PosUiFitter.GetScaleFactor();
		
		// initialize our text rendering style
		textStyle = new GUIStyle();
		
		// set font
		topicStyles[topicStyleIndex].font.ForSize(
			textStyle, 
			Mathf.CeilToInt(topicStyles[topicStyleIndex].fontSize * scaleFactor * PosPrefsManager.GetFontSize()));
		
		// add internal padding between label and box
		int horzPad = Mathf.CeilToInt(topicStyles[topicStyleIndex].internalHorizontalPadding * scaleFactor);
		// Vertical padding here only affects measurement; OnGUI resets padding to zero vertically
		// before drawing, so each row is 20 scaled pixels taller than its text.
		int vPad = 0;
		// extra vertical padding to keep text from being clipped
		vPad = Mathf.CeilToInt(10f * scaleFactor);
		textStyle.alignment = TextAnchor.MiddleLeft;
		textStyle.padding = new RectOffset(
			horzPad,
			horzPad,
			vPad,
			vPad);
		
		topicRects.Clear();
		
		// these parameters should be calculated in a style-specific manner
		float edgePadding = topicStyles[topicStyleIndex].edgePadding * scaleFactor; // padding from edge of screen to text
		float internalPad = topicStyles[topicStyleIndex].internalPadding * scaleFactor; // padding between topics
		float maxWidth = 0f;
		float heightOffset = edgePadding;
		
		// pre-calculate rects of each displayed item
		foreach (GUIContent content in topicContents)
		{
			float minContentWidth = 0;
			float contentWidth = 0;
			
			// CalcMinMaxWidth performs the task of figuring out how much extra padding 
			// we need to add, above and beyond that for one-line topics
			textStyle.CalcMinMaxWidth(content, out minContentWidth, out contentWidth);
			
			// Height is measured at the widest single-line width, so a row wraps only if text has
			// forced line breaks.
			float contentHeight = textStyle.CalcHeight(content, contentWidth);
			topicRects.Add(new Rect(edgePadding, heightOffset, contentWidth, contentHeight));
			
			if (contentWidth > maxWidth)
			{
				maxWidth = contentWidth;
			}
			
			// heightOffset needs to be recalculated due to var word wrap
			heightOffset += contentHeight + internalPad;
		}
		
		// need to remove the ending internal pad
		heightOffset = heightOffset - internalPad + edgePadding;
		
		// now we need to set the width through all rects so that border & text aligns
		for (int i = 0; i < topicRects.Count; i++)
		{
			Rect currentRect = topicRects[i];
			currentRect.width = maxWidth;
			topicRects[i] = currentRect;
		}

		maxWidth += 2*edgePadding;
		
		backgroundRect = new Rect(0f, 0f, maxWidth, heightOffset);
		
		/* determine position of topics. */
		if (useMousePos)
		{
			// first, make it big
			Vector2 mousePos = new Vector2(normalizedMousePos.x, normalizedMousePos.y);
			mousePos.x *= PosUiFitter.GetXScaleFactor();
			mousePos.y *= PosUiFitter.GetYScaleFactor();
			
			// center menu around position
			float topLeftX = mousePos.x - (maxWidth/2);
			float topLeftY = mousePos.y;
			
			float borderPadding = Mathf.Max(topicStyles[topicStyleIndex].borderWidth * scaleFactor, 1);
			// The border width (at least 1 pixel) is kept inside the screen below the box.
			if (topLeftY + heightOffset + borderPadding > Screen.height)
			{
				topLeftY = Screen.height - heightOffset - borderPadding;
			}
			
			topLeftPoint = new Vector2(topLeftX, topLeftY);
		}
		else
		{
			// put the box dead center of the screen
			topLeftPoint = new Vector2( (Screen.width-backgroundRect.width) / 2, (Screen.height-backgroundRect.height) / 2);
		}
		
		// If the new style has a BGImage in it, then adjust stuff's origin
		// by the offset of the BGImage (so the original top)
		if (null != topicStyles[topicStyleIndex].bgImage || null != topicStyles[topicStyleIndex].bgImageTop)
		{
			Vector2 physicalOffset = topicStyles[topicStyleIndex].bgImageOffset * scaleFactor;
			topLeftPoint += physicalOffset;
		}
		
		styleInitialized = true;
		// Recorded so OnGUI can rebuild the layout when the resolution changes.
		lastScreenDimensions = new Vector2(Screen.width, Screen.height);
	}
	
	public void OnGUI()
	{
		GUI.depth = -1;
		
		ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;

		if (dismissed)
		{
			// Released every frame while hidden so the cursor manager no longer treats the pointer
			// as over this window.
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		cursorManager.NotifyHoverGUIEntered(gameObject);
		if (topicActions.Count == 0)
		{
			// getting to this point indicates a weird race condition. Just skip this frame.
			Dismiss(-1);
			return;
		}
		
            // if the layout is stale, calcLayout()
            if (!styleInitialized ||
		        (lastScreenDimensions.x != Screen.width ||
		        lastScreenDimensions.y != Screen.height))
		{
                    CalcLayout();
		}

		Event e = Event.current; //we need the event to test if there has been a click!
		Vector2 pt = e.mousePosition;
		// Draw image at start of topicbox:
		Texture2D bgImage = topicStyles[topicStyleIndex].bgImage;
		if (bgImage != null)
		{
			//	NOTE: assumes a screen-centered bgImage
			Rect screenRect = PosUiFitter.GetGUIRect();
			float sWidth = bgImage.width * PosUiFitter.GetScaleFactor();
			float sHeight = bgImage.height * PosUiFitter.GetScaleFactor();
			Rect imageRect = new Rect(
				screenRect.center.x - (sWidth/2),
				screenRect.center.y - (sHeight/2),
				sWidth,
				sHeight
			);

			GUI.DrawTexture(imageRect, bgImage );
		}
		
		float scaleFactor = PosUiFitter.GetScaleFactor();
		
		// NOTE: assumes untiled bgImage topBorder and bottomBorder and middle can stretch
		// This is nice because we can (eventually) easily generate balloons from words alone, using a rect-triplet
		// Draw a triplet (top, middle, bottom), cropping/stretching the middle as needed to make the balloon fit the words
		Texture2D bgImageTop = topicStyles[topicStyleIndex].bgImageTop;
		if (bgImageTop != null)
		{
			Texture2D bgImageMiddle = topicStyles[topicStyleIndex].bgImageMiddle;
			Texture2D bgImageBottom = topicStyles[topicStyleIndex].bgImageBottom;
			float sWidth = bgImageTop.width * scaleFactor;
			float sHeight = bgImageTop.height * scaleFactor;
			// bottom image height shouldn't change:
			float bHeight = (bgImageBottom != null) ? bgImageBottom.height * scaleFactor : 0f;

			float bodyHeight = (backgroundRect.height - sHeight - bHeight);

			// Handle the Top Rect here:
			Rect screenRect = PosUiFitter.GetGUIRect();
			float atX = screenRect.center.x - (sWidth/2.0f);
			float atY = topLeftPoint.y;
			Rect imageRectTop = new Rect(
				atX,
				atY,
				sWidth,
				sHeight
			);
			atY = imageRectTop.y+imageRectTop.height;
			
			// Draw Top Rect:
			GUI.DrawTexture(imageRectTop, bgImageTop );

			// Boxes shorter than top plus bottom skip the middle; the bottom then starts right
			// under the top.
			if (bodyHeight > 0)
			{
				// Handle the Middle Rect here:
				Rect imageRectM = new Rect(
					atX,
					atY,
					sWidth,
					bodyHeight
				);
				atY = imageRectM.y+imageRectM.height;

				// Draw Middle Rect:
				GUI.DrawTexture(imageRectM, bgImageMiddle );
			}
			
			// Handle the Bottom Rect here:
			Rect imageRectB = new Rect(
				atX,
				atY,
				sWidth,
				bHeight
			);
						
			// Draw Bottom Rect:
			GUI.DrawTexture(imageRectB, bgImageBottom );
		}
		
		// figure out where everything will falls within the box
		Rect boxRect = new Rect(topLeftPoint.x, topLeftPoint.y, backgroundRect.width, backgroundRect.height);
		// Clicks within 5 scaled pixels of the box still count as inside, so a slightly missed
		// click does not dismiss the menu.
		Rect hoverRect = new Rect(topLeftPoint.x - (5 * scaleFactor), topLeftPoint.y - (5 * scaleFactor),
		                          backgroundRect.width + (10 * scaleFactor), backgroundRect.height + (10 * scaleFactor));
		
		/* draw the background border */
		// draw the background box
		// draw border around background
		float borderWidth = Mathf.Max((topicStyles[topicStyleIndex].borderWidth + topicStyles[topicStyleIndex].innerRadius) * PosUiFitter.GetScaleFactor(), 1);
		
		// draw rounded corner box
		PosGuiLayers.DrawBorder(nEdge, sEdge, wEdge, eEdge, boxRect, borderWidth,
		                        topicStyles[topicStyleIndex].hasRoundedCorners, 
		                        nwCorner, neCorner, swCorner, seCorner);
		
		GUI.DrawTexture(boxRect, backgroundTexture);
		
		/* draw each individual topic */
		// in case none are hoverable, set selected to a random number which no index can have
		// actually, we need it anyway to send the right message to the game
		int selected = -1;
		
		for (int i = 0; i < topicActions.Count; i++)
		{
			// add in our upper left offset to each item to make it relative to the bounding rect
			Rect individualTopicRect = new Rect(boxRect.x + topicRects[i].x, boxRect.y + topicRects[i].y,
			                                    topicRects[i].width, topicRects[i].height);
			int horzPad = Mathf.CeilToInt(topicStyles[topicStyleIndex].internalHorizontalPadding * 
			                              PosUiFitter.GetScaleFactor());
			// Vertical padding is zero while drawing, so the label centres inside the taller row
			// measured with padding.
			textStyle.padding = new RectOffset(horzPad,horzPad,0,0);
			
			if (individualTopicRect.Contains(pt))
			{
				cursorManager.EnableHoverGUIFlag(gameObject);
				GUI.DrawTexture(new Rect((individualTopicRect.x - 2),
				                         (individualTopicRect.y - 2),
				                         (individualTopicRect.width + 4),
				                         (individualTopicRect.height + 4)),
				                selectedTexture);
				textStyle.normal.textColor = topicStyles[topicStyleIndex].selectedFontColor;
			}
			else
			{
				textStyle.normal.textColor = topicStyles[topicStyleIndex].fontColor;
			}
			GUI.Label(individualTopicRect, topicContents[i], textStyle);
			
			// hover state is overridden if it becomes specifically clicked
			if (selected == -1 && PosGuiLayers.IsLeftMouseUp(true) && individualTopicRect.Contains(pt))
			{
				selected = i;
			}
		}
		
		/* user actions below */
		if (selected != -1)
		{
			Dismiss(selected);
			// Consumed so the click that picks a topic does not also reach the game.
			e.Use();
		}
		else if (PosGuiLayers.IsLeftMouseUp(true))
		{
			// handle dismissing the menu on a click outside it
			if (canDismiss && !hoverRect.Contains(pt))
			{
				Dismiss(-1);
			}
			e.Use();
		}
		else if (PosGuiLayers.IsLeftMouseDown(true))
		{
			e.Use(); // keep mouse down events from piping through to the game
		}	
	}

	public void Show()
	{
		dismissed = false;
	}
	public void Dismiss()
	{
		Dismiss(-1);
	}
	private void Dismiss(int index)
	{
		dismissed = true;
		if (index == -1)
		{
			return;
		}
		// Taken before removal because the index becomes invalid once the lists shrink.
		IAction action = topicActions[index];
		
		// Non-persistent topics are removed from all five parallel lists together before the
		// action runs, so an action that adds topics sees consistent lists.
		if (!topicPersists[index])
		{
			topicActions.RemoveAt(index);
			topicPersists.RemoveAt(index);
			topicContents.RemoveAt(index);
			topicRects.RemoveAt(index);
			topicIsGoodbyes.RemoveAt(index);
			ClearLayout();
		}		
		action.Trigger();
	}
	public void OnDestroy()
	{
		ClearTopics(false, 0, false);
	}
	
	public void ClearLayout()
	{
		styleInitialized = false;
	}
	public void ClearTopics(bool useMousePos, int topicStyleIndex, bool canDismiss)
	{
		this.useMousePos = useMousePos;
		this.canDismiss = canDismiss;
		
		topicActions.Clear();
		topicPersists.Clear();
		topicContents.Clear();
		topicRects.Clear();
		topicIsGoodbyes.Clear();
		
		this.topicStyleIndex = topicStyleIndex;
		ClearLayout();
		// The click is stored resolution-independent, with y flipped from bottom-up screen space
		// to the top-down GUI space, so CalcLayout can rescale it after a resolution change.
		normalizedMousePos = (Vector2)PosGuiLayers.clickedPos;
		// y is opposite
		normalizedMousePos.y = Screen.height - normalizedMousePos.y;
		normalizedMousePos.x *= 1/PosUiFitter.GetXScaleFactor();
		normalizedMousePos.y *= 1/PosUiFitter.GetYScaleFactor();
	}
	protected int TotalGoodbyes()
	{
		int val = 0;
		foreach (bool isGoodbye in topicIsGoodbyes)
		{
			if (isGoodbye)
			{
				val++;
			}
		}
		return val;
	}
	public void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom, int style)
	{
		int idx;
		if (addToBottom)
		{
			idx = topicActions.Count;
		}
		else
		{
			// Ordinary topics go just above the goodbye block, so goodbyes stay last. Example:
			// five topics with two goodbyes insert at index 3.
			idx = topicActions.Count - TotalGoodbyes();
		}
		topicActions.Insert(idx, action);
		topicPersists.Insert(idx, keepVisible);
		topicContents.Insert(idx, new GUIContent(action.Name));
		// Only topics added to the bottom are counted as goodbyes.
		topicIsGoodbyes.Insert (idx, addToBottom);
		ClearLayout();
		
		Show();
	}
	public void RemoveTopic(string topicName)
	{
		for (int i = 0, iMax = topicContents.Count; i < iMax; i++)
		{
			// Only the first topic with this exact name is removed.
			if (topicContents[i].text.Equals(topicName))
			{
				topicActions.RemoveAt(i);
				topicPersists.RemoveAt(i);
				topicContents.RemoveAt(i);
				// rects are rebuilt on the next layout and may not cover newly added topics yet
				if (i < topicRects.Count)
				{
					topicRects.RemoveAt(i);
				}
				topicIsGoodbyes.RemoveAt(i);
				ClearLayout();
				break;
			}
		}
	}
}
