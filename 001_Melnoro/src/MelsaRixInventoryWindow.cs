/*
 * Draws a sliding inventory pane at the right edge of the screen with Unity's immediate-mode GUI,
 * and routes clicks on owned items to registered actions. Start loads the frame and border
 * textures. Each OnGUI then lays out the border pieces, draws the current item in the frame and
 * handles the tab, the look, hand and combine buttons and the item grid. Update moves
 * visiblePaneWidth toward maxPaneWidth or zero, but maxPaneWidth is only written by OnGUI, so
 * nothing slides before the first OnGUI. Other code registers per-item and per-pair actions, opens
 * and dismisses the pane, and requests an item-list rebuild through a flag that the next OnGUI
 * consumes. While the cognition bar is in a mode other than None, item clicks build a synergy
 * selection whose image is cached until the selection changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using Melnoro.UserPreferences;


public class MelsaRixInventoryWindow : MonoBehaviour, IInventoryWindow
{
	/// <summary>
	/// Single instance returned by Create. Unity's overloaded null check also treats a destroyed
	/// object as null, so in that case Create builds a new layer.
	/// </summary>
	static MelsaRixInventoryWindow melsaRixInventoryWindow;

	/// <summary>
	/// Empty slot for the current item; its size, scaled by the Y factor, sets paneRect and so
	/// anchors every other border piece.
	/// </summary>
	private Texture2D frame;

	/// <summary>
	/// Border pieces of the pane. OnGUI places each one relative to the one drawn before it, so
	/// changing one size shifts all later pieces.
	/// </summary>
	private Texture2D pane_bottomEdge;
	private Texture2D pane_bottomLeftCorner;
	private Texture2D pane_bottomLeftTabCorner;
	private Texture2D pane_bottomRightCorner;
	private Texture2D pane_bottomRightTabCorner;
	private Texture2D pane_bottomTabEdge;
	private Texture2D pane_fill;
	private Texture2D pane_leftEdge;
	private Texture2D pane_leftTabEdge;
	private Texture2D pane_rightEdge;
	private Texture2D pane_upperEdge;
	private Texture2D pane_upperLeftCorner;
	private Texture2D pane_upperRightCorner;

	/// <summary>
	/// Seconds for a full slide. Update moves maxPaneWidth * deltaTime / slideTime per frame, so
	/// opening from zero takes about 0.4 s however wide the pane is.
	/// </summary>
	private float slideTime = 0.4f;

	/// <summary>
	/// How far the pane has slid out, kept between 0 and maxPaneWidth by Update. isExpanded only
	/// sets the direction of travel, and maxPaneWidth is recomputed by every OnGUI.
	/// </summary>
	private float visiblePaneWidth;
	private bool isExpanded;
	private float maxPaneWidth;

	/// <summary>
	/// Items per column. For example 15 items give (15 - 1) / 7 + 1 = 3 columns, and OnGUI starts a
	/// new column after every 7th item.
	/// </summary>
	private int maxItems = 7;

	/// <summary>
	/// Button cursors for the three modes; RecreateStyle looks them up, and OnGUI draws their
	/// Normal texture, or Hover when their mode is active.
	/// </summary>
	private ICursor lookCursor;
	private ICursor handCursor;
	private ICursor combineCursor;

	/// <summary>
	/// Parallel lists: objectStyles[i] holds the icon textures for objects[i]. Both stay null until
	/// RecreateStyle first runs and hold only owned items that have an icon cursor.
	/// </summary>
	private IList<string> objects;
	private IList<GUIStyle> objectStyles;

	/// <summary>
	/// Cache for the current-item texture; it is looked up again only when PosScript.CurrentItem
	/// changes name or the texture is null.
	/// </summary>
	private string lastScriptCurrentItem;
	private Texture2D currentItemTexture;

	/// <summary>
	/// Set by Refresh and after a successful combine; the next OnGUI rebuilds the item lists and
	/// clears it.
	/// </summary>
	private bool refresh;

	/// <summary>
	/// lastSelectedItem is the first item clicked in Combine mode; currentTutorialLineID is the
	/// caption on screen, or null when none is shown.
	/// </summary>
	private InventoryMode currentMode;
	private string lastSelectedItem;
	private string currentTutorialLineID;

	/// <summary>
	/// Action maps keyed by item name. combineActionMap is keyed by CombineDuo instances, which use
	/// reference equality, so pairs are found by scanning the keys with Contains rather than by
	/// lookup.
	/// </summary>
	private Dictionary<string, IAction> lookActionMap = new Dictionary<string, IAction>();
	private Dictionary<string, IAction> handActionMap = new Dictionary<string, IAction>();
	private Dictionary<CombineDuo, IAction> combineActionMap = new Dictionary<CombineDuo, IAction>();
	/// <summary>
	/// Names of every item in a registered combine pair; in Combine mode only these items are
	/// clickable. SetCombineAction fills it and Clear empties it.
	/// </summary>
	private List<string> currentlyCombinableItems = new List<string>();

	/// <summary>
	/// Translator keys for the tutorial captions. Each caption is shown at most once, guarded by a
	/// flag in the save elements.
	/// </summary>
	private string mainTutorialLineID = "GUI_Inventory_Tutorial_Main";
	private string lookTutorialLineID = "GUI_Inventory_Tutorial_Look";
	private string handTutorialLineID = "GUI_Inventory_Tutorial_Hand";
	private string combineTutorialLineID = "GUI_Inventory_Tutorial_Combine";

	/// <summary>
	/// Synergy state: starterSynergyItems is seeded by Open(InventoryItem) and moved into
	/// currentSynergyItems when synergy mode begins. synergyImage and noiseImages are fetched from
	/// the cognition bar once per selection, and the noise frames are cycled by index and
	/// timestamp.
	/// </summary>
	private Texture2D synergyImage;
	private List<string> currentSynergyItems = new List<string>();
	private List<string> starterSynergyItems = new List<string>();
	private List<Texture2D> noiseImages = new List<Texture2D>();
	private int noiseImageIndex;
	private float lastNoiseImageFrame;

	/// <summary>
	/// Rebuilt on every OnGUI while the pane is open. Unclickable items are drawn before the inner
	/// fill and clickable ones after it, so the fill sits between the two layers.
	/// </summary>
	private List<Rect> clickableRects = new List<Rect>();
	private List<Texture2D> clickableTextures = new List<Texture2D>();
	private List<Rect> unclickableRects = new List<Rect>();
	private List<Texture2D> unclickableTextures = new List<Texture2D>();

	/// <summary>
	/// Returns the shared instance, creating the GUI layer on the first call.
	/// </summary>
	public static MelsaRixInventoryWindow Create()
	{
		if (melsaRixInventoryWindow == null)
			melsaRixInventoryWindow = PosGuiLayers.CreateGUILayer<MelsaRixInventoryWindow>("Rue Inventory Window");

		return melsaRixInventoryWindow;
	}

	/// <summary>
	/// Loads every pane texture from Resources and starts the pane closed. OnGUI reads these
	/// textures' sizes without null checks, so all of them must exist.
	/// </summary>
	private void Start()
	{
		frame = Resources.Load("Interfaces/InventoryWindow/inv_frame", typeof(Texture2D)) as Texture2D;

		pane_bottomEdge = Resources.Load("Interfaces/InventoryWindow/inv_pane_bottomEdge", typeof(Texture2D)) as Texture2D;
		pane_bottomLeftCorner = Resources.Load("Interfaces/InventoryWindow/inv_pane_bottomLeftCorner", typeof(Texture2D)) as Texture2D;
		pane_bottomLeftTabCorner = Resources.Load("Interfaces/InventoryWindow/inv_pane_bottomLeftTabCorner", typeof(Texture2D)) as Texture2D;
		pane_bottomRightCorner = Resources.Load("Interfaces/InventoryWindow/inv_pane_bottomRightCorner", typeof(Texture2D)) as Texture2D;
		pane_bottomRightTabCorner = Resources.Load("Interfaces/InventoryWindow/inv_pane_bottomRightTabCorner", typeof(Texture2D)) as Texture2D;
		pane_bottomTabEdge = Resources.Load("Interfaces/InventoryWindow/inv_pane_bottomTabEdge", typeof(Texture2D)) as Texture2D;
		pane_fill = Resources.Load("Interfaces/InventoryWindow/inv_pane_fill", typeof(Texture2D)) as Texture2D;
		pane_leftEdge = Resources.Load("Interfaces/InventoryWindow/inv_pane_leftEdge", typeof(Texture2D)) as Texture2D;
		pane_leftTabEdge = Resources.Load("Interfaces/InventoryWindow/inv_pane_leftTabEdge", typeof(Texture2D)) as Texture2D;
		pane_rightEdge = Resources.Load("Interfaces/InventoryWindow/inv_pane_rightEdge", typeof(Texture2D)) as Texture2D;
		pane_upperEdge = Resources.Load("Interfaces/InventoryWindow/inv_pane_upperEdge", typeof(Texture2D)) as Texture2D;
		pane_upperLeftCorner = Resources.Load("Interfaces/InventoryWindow/inv_pane_upperLeftCorner", typeof(Texture2D)) as Texture2D;
		pane_upperRightCorner = Resources.Load("Interfaces/InventoryWindow/inv_pane_upperRightCorner", typeof(Texture2D)) as Texture2D;

		visiblePaneWidth = 0f;
		isExpanded = false;
	}

	/// <summary>
	/// Runs for each GUI event. It draws the pane, updates cursor hover state and handles clicks,
	/// and it consumes handled mouse events so they do not pass through to layers below.
	/// </summary>
	public virtual void OnGUI()
	{
		GUI.depth = 2;

		// Assumes the interface manager implements IRueInterfaceManager; everything below goes
		// through this cast.
		var rueInterfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;

		var isMouseOverCognitionBar = rueInterfaceManager.CognitionBar.IsMouseOver();

		// Slightly kill hover behavior from collision triggers to avoid weird behavior when
		// mouse over both the inventory pane and the cognition bar. This check is performed
		// in the OnGUI method to give the other features chance to put their flag on first -the
		// collisions perform their listeners in Update.
		if (isExpanded && !isMouseOverCognitionBar) 
		{
			rueInterfaceManager.CursorManager.NotifyHoverGUIEntered (this.gameObject);
		}

		else 
		{
			rueInterfaceManager.CursorManager.NotifyHoverGUIExited(this.gameObject);
		}

		// With the GUI hidden, the pane closes at once rather than sliding, and nothing is drawn.
		if (PosGuiLayers.IsGUIOff || PosGuiLayers.HideOverlayGUI)
		{
			Dismiss();
			return;
		}

		// The X factor only sizes the synergy noise frames; all pane layout below uses the Y
		// factor.
		float xFactor = PosUiFitter.GetXScaleFactor();

		// Any cognition mode other than None turns the open pane into a synergy picker, as long as
		// the bar reports a synergy action.
		if (rueInterfaceManager.CognitionBar.CurrentCognitionMode != CognitionMode.None)
		{
			var innerRueInterfaceManager = rueInterfaceManager.CognitionBar as MelsaRixCognitionBar;

			if (innerRueInterfaceManager.isStageTwoRegression)
			{
			}
			else
			{
				// With no synergy action available the pane snaps shut, which also resets the mode
				// and selection.
				if (!rueInterfaceManager.CognitionBar.HasSynergyAction())
				{
					Dismiss();
					return;
				}

				// Synergy mode starts only once the pane is at least partly visible and holds
				// items. On entry, the items passed to Open(InventoryItem) become the starting
				// selection.
				if (visiblePaneWidth > 0 && objects != null && objects.Count > 0)
				{
					rueInterfaceManager.CognitionBar.CurrentCognitionMode = CognitionMode.Synergy;

					if (currentMode != InventoryMode.Synergy)
					{
						currentMode = InventoryMode.Synergy;

						currentSynergyItems.Clear();
						currentSynergyItems.AddRange(starterSynergyItems);
						starterSynergyItems.Clear();
					}

					// GetSynergyImage also fills the noiseImages list passed to it. The result is
					// cached until ClearSynergyImages nulls it, which happens whenever the
					// selection changes.
					if (synergyImage == null)
					{
						noiseImages.Clear();
						noiseImageIndex = 0;
						lastNoiseImageFrame = Time.realtimeSinceStartup;

						synergyImage = rueInterfaceManager.CognitionBar.GetSynergyImage(currentSynergyItems, noiseImages);
					}

					Rect synergyImageRect = rueInterfaceManager.CognitionBar.DrawSynergyImage(synergyImage);

					if (noiseImages.Count > 0)
					{
                        float time = Time.realtimeSinceStartup;

                        // Advances one noise frame every 0.1 s of real time, so time scaling has
                        // no effect. The pre-increment wraps the index: with 3 frames it runs 0,
                        // 1, 2, 0.
                        if(time - lastNoiseImageFrame > 0.1f)
                        {
                            lastNoiseImageFrame = time;
                            noiseImageIndex = ++noiseImageIndex % noiseImages.Count;
                        }

						Texture2D noiseTexture = noiseImages[noiseImageIndex];

						float noiseWidth = noiseTexture.width * xFactor;
						float noiseHeight = noiseTexture.height * xFactor;

						// Centres the noise frame horizontally on the synergy image and vertically
						// on the screen.
						Rect noiseRect = new Rect(
							synergyImageRect.x + ((synergyImageRect.width - noiseWidth) / 2f),
							(Screen.height - noiseHeight) / 2f,
							noiseWidth,
							noiseHeight);

						GUI.DrawTexture(noiseRect, noiseTexture);
					}
				}
				else if (rueInterfaceManager.CognitionBar.CurrentCognitionMode == CognitionMode.Synergy)
				{
					rueInterfaceManager.CognitionBar.CurrentCognitionMode = CognitionMode.NoPowerSelected;

					ClearSynergyImages();
				}
			}
		}
		else
		{
			// Leaving cognition resets the window to Normal and refills the selection from any
			// pending starter items before releasing the images.
			if (currentMode == InventoryMode.Synergy)
			{
				currentMode = InventoryMode.Normal;
				HideCurrentTutorial();

				currentSynergyItems.Clear();
				currentSynergyItems.AddRange(starterSynergyItems);
				starterSynergyItems.Clear();

				ClearSynergyImages();
			}
		}

		// The rebuild is deferred to this point so that lists are never replaced during the item
		// loop further down.
		if (refresh)
		{
			RecreateStyle();
			refresh = false;
		}

		float yFactor = PosUiFitter.GetYScaleFactor();

		// Frame slot, shifted left by visiblePaneWidth. Because of the tab-edge term, the item
		// area's left border, rightPaneEdgeRect.x, works out to exactly Screen.width -
		// visiblePaneWidth.
		var paneRect = new Rect(
			Screen.width - visiblePaneWidth - frame.width * yFactor - pane_leftTabEdge.width,
			pane_upperEdge.height,
			frame.width * yFactor,
			frame.height * yFactor
		);

		// C# integer division truncates toward zero. So 0 items give (0 - 1) / 7 = 0, 7 items give
		// 0, and 8 items give 1; after the +1 and Max, that is 1, 1 and 2 columns.
		int numColumns = 0;

		if (objects != null)
		{
			numColumns = (objects.Count - 1) / maxItems;
		}

		numColumns = Math.Max(1, numColumns + 1);

		float styleSpacing = 10f * yFactor;
		// Width the item columns need, added to the upper edge. With yFactor 1, a frame 100 wide
		// and 1 column, it is (100 + 10) * 1 + 10 = 120.
		float styleOffset = (paneRect.width + styleSpacing) * numColumns + styleSpacing;

		// Draw pane main fill
		var paneFillRect = new Rect(paneRect.x, paneRect.y, paneRect.width + pane_leftTabEdge.width + pane_leftEdge.width, paneRect.height);
		GUI.DrawTexture(paneFillRect, pane_fill);

		// Draw upper-left corner
		var upperLeftCornerRect = new Rect(paneRect.x - pane_leftTabEdge.width, 0, pane_upperLeftCorner.width, pane_upperLeftCorner.height);
		GUI.DrawTexture(upperLeftCornerRect, pane_upperLeftCorner);

		// Draw upper edge
		var upperEdgeRect = new Rect(upperLeftCornerRect.x + upperLeftCornerRect.width, 0, paneFillRect.width + styleOffset, pane_upperEdge.height);
		GUI.DrawTexture(upperEdgeRect, pane_upperEdge);

		// Draw upper-right corner
		var upperRightCornerRect = new Rect(upperEdgeRect.x + upperEdgeRect.width, 0, pane_upperRightCorner.width, pane_upperRightCorner.height);
		GUI.DrawTexture(upperRightCornerRect, pane_upperRightCorner);

		// Draw right edge
		var rightEdgeRect = new Rect(
			upperRightCornerRect.x + upperRightCornerRect.width - pane_rightEdge.width,
			pane_upperRightCorner.height,
			pane_rightEdge.width,
			Screen.height - upperRightCornerRect.height - pane_bottomRightTabCorner.height
		);

		GUI.DrawTexture(rightEdgeRect, pane_rightEdge);

		// Draw bottom-right corner
		var bottomRightCornerRect = new Rect(rightEdgeRect.x + rightEdgeRect.width - pane_bottomRightCorner.width,
			rightEdgeRect.y + rightEdgeRect.height, pane_bottomRightCorner.width, pane_bottomRightCorner.height);

		GUI.DrawTexture(bottomRightCornerRect, pane_bottomRightCorner);

		// Draw left-tab spanning edge
		var leftTabEdgeRect = new Rect(upperLeftCornerRect.x, upperLeftCornerRect.y + upperLeftCornerRect.height, pane_leftTabEdge.width,
			paneFillRect.height - pane_upperLeftCorner.height - pane_bottomLeftTabCorner.height + pane_upperEdge.height + pane_bottomTabEdge.height);

		GUI.DrawTexture(leftTabEdgeRect, pane_leftTabEdge);

		// Draw bottom-left tab corner
		var bottomLeftCornerRect = new Rect(leftTabEdgeRect.x, leftTabEdgeRect.y + leftTabEdgeRect.height, pane_bottomLeftTabCorner.width,
			pane_bottomLeftTabCorner.height);

		GUI.DrawTexture(bottomLeftCornerRect, pane_bottomLeftTabCorner);

		// Draw bottom-tab edge
		var bottomTabEdgeRect = new Rect(bottomLeftCornerRect.x + bottomLeftCornerRect.width, bottomLeftCornerRect.y + bottomLeftCornerRect.height - pane_bottomTabEdge.height,
			paneRect.width + pane_leftEdge.width + pane_leftTabEdge.width + pane_leftTabEdge.width - pane_bottomLeftTabCorner.width - pane_bottomRightTabCorner.width, pane_bottomTabEdge.height);

		GUI.DrawTexture(bottomTabEdgeRect, pane_bottomTabEdge);

		// Draw bottom-right-tab corner
		var bottomRightTabCornerRect = new Rect(bottomTabEdgeRect.x + bottomTabEdgeRect.width, bottomTabEdgeRect.y, pane_bottomRightTabCorner.width,
			pane_bottomRightTabCorner.height);

		GUI.DrawTexture(bottomRightTabCornerRect, pane_bottomRightTabCorner);

		// Draw right edge
		var rightPaneEdgeRect = new Rect(bottomRightTabCornerRect.x + bottomRightTabCornerRect.width - pane_leftEdge.width, bottomRightTabCornerRect.y + bottomRightTabCornerRect.height, pane_leftEdge.width,
			Screen.height - bottomRightTabCornerRect.y -bottomRightTabCornerRect.height - bottomRightTabCornerRect.height + pane_bottomEdge.height - pane_bottomLeftCorner.height);

		GUI.DrawTexture(rightPaneEdgeRect, pane_leftEdge);

		// Draw bottom-left corner
		var bottomLeftPaneCornerRect = new Rect(rightPaneEdgeRect.x, rightPaneEdgeRect.y + rightPaneEdgeRect.height, pane_bottomLeftCorner.width,
			pane_bottomLeftCorner.height);

		GUI.DrawTexture(bottomLeftPaneCornerRect, pane_bottomLeftCorner);

		// Draw bottom edge
		var bottomEdgeRect = new Rect(bottomLeftPaneCornerRect.x + bottomLeftPaneCornerRect.width, bottomRightCornerRect.y,
			bottomRightCornerRect.x - bottomLeftPaneCornerRect.x - bottomLeftPaneCornerRect.width, pane_bottomEdge.height);

		GUI.DrawTexture(bottomEdgeRect, pane_bottomEdge);

		// Inner pane area holding the items
		var leftPaneEdgeRect = new Rect(
			rightPaneEdgeRect.x + rightPaneEdgeRect.width, 
			upperEdgeRect.y + upperEdgeRect.height, 
			rightEdgeRect.x - rightPaneEdgeRect.x - rightPaneEdgeRect.width, 
			bottomEdgeRect.y - upperEdgeRect.y - upperEdgeRect.height
		);

		// Draw frame
		GUI.DrawTexture(paneRect, frame);

		// Both ends of this span move with paneRect.x, so it does not depend on visiblePaneWidth.
		// When Update brings visiblePaneWidth up to it, the outer right edge lands exactly on the
		// screen's right edge.
		maxPaneWidth = rightEdgeRect.x + rightEdgeRect.width - rightPaneEdgeRect.x;

		// The tab: from the left tab edge to the item area's left border, and from the top of the
		// screen to the bottom of the tab. A mouse-up here toggles the pane.
		var itemHotspotRect = new Rect(upperLeftCornerRect.x, 0, rightPaneEdgeRect.x - upperLeftCornerRect.x, bottomTabEdgeRect.y + bottomTabEdgeRect.height);

		string currentItemName = PosScript.CurrentItem;

		if (currentItemName != null)
		{
			// Only re-calculate current item when something changed
			if (currentItemTexture == null || lastScriptCurrentItem == null || !currentItemName.Equals(lastScriptCurrentItem))
			{
				RecreateStyle();

				for (int i = 0; i < objects.Count; ++i)
				{
					string name = objects[i];
					GUIStyle style = objectStyles[i];

					if (currentItemName.Equals(name))
					{
						currentItemTexture = style.hover.background;
						break;
					}
				}
			}

			if (currentItemTexture == null)
			{
				Debug.LogError("Missing inventory texture for " + currentItemName);
			}
			else
			{
				float itemWidth = currentItemTexture.width * yFactor;
				float itemHeight = currentItemTexture.height * yFactor;
				var itemRect = new Rect(paneRect.x + ((paneRect.width - itemWidth) / 2), paneRect.y + ((paneRect.height - itemHeight) / 2), itemWidth, itemHeight);

				GUI.DrawTexture(itemRect, currentItemTexture);
			}
		}

		lastScriptCurrentItem = currentItemName;

		Event currentEvent = Event.current;
		Vector2 mousePosition = currentEvent.mousePosition;

		// Read once per OnGUI so every check below sees the same button state.
		bool mouseUp = PosGuiLayers.IsLeftMouseUp(true);
		bool mouseDown = PosGuiLayers.IsLeftMouseDown(true);
		bool mouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);

		// Treat normally
		if (mouseUp && itemHotspotRect.Contains(mousePosition))
		{
			currentEvent.Use();

			if (!isExpanded)
			{
				Open();
				RecreateStyle();
			}
			else 
			{
				SlowDismiss();
			}
		}

		// The look, hand and combine buttons exist only outside cognition. In synergy mode the
		// items themselves are toggled instead.
		if (visiblePaneWidth > 0 && objects != null && objects.Count > 0 && rueInterfaceManager.CognitionBar.CurrentCognitionMode == CognitionMode.None)
		{
			var gameSaveElementWrapper = LogicManager.InterfaceManager.CustomSaveElements as MelsaRixSaveElements;
			var gameSaveElements = gameSaveElementWrapper.SaveElements;

			// Look cursor
			float lookCursorWidth = lookCursor.Normal.width * yFactor;
			float lookCursorHeight = lookCursor.Normal.height * yFactor;
			var lookCursorRect = new Rect(itemHotspotRect.x + itemHotspotRect.width - lookCursorWidth, itemHotspotRect.y + itemHotspotRect.height + (10f * yFactor), lookCursorWidth, lookCursorHeight);

			if (currentMode == InventoryMode.Look) GUI.DrawTexture(lookCursorRect, lookCursor.Hover);
			else GUI.DrawTexture(lookCursorRect, lookCursor.Normal);

			if (lookCursorRect.Contains(mousePosition))
			{
				rueInterfaceManager.CursorManager.EnableHoverGUIFlag(base.gameObject);

				// Clicking the active mode's button returns to Normal and hides its caption.
				// Clicking another button replaces the mode, and its tutorial is shown the first
				// time when gameplay tutorials are on.
				if (mouseUp)
				{
					if (currentMode == InventoryMode.Look)
					{
						currentMode = InventoryMode.Normal;
						HideCurrentTutorial();
					}
					else
					{
						currentMode = InventoryMode.Look;

						if (PosPrefsManager.GetGameplayTutorials() && !gameSaveElements.lookInventoryTutorialShown)
						{
							gameSaveElements.lookInventoryTutorialShown = true;
							currentTutorialLineID = lookTutorialLineID;
							ShowCurrentTutorial();
						}
					}

					currentEvent.Use();
				}
			}

			// Hand cursor
			float handCursorWidth = handCursor.Normal.width * yFactor;
			float handCursorHeight = handCursor.Normal.height * yFactor;
			var handCursorRect = new Rect(lookCursorRect.x, lookCursorRect.y + lookCursorRect.height + (10f * yFactor), handCursorWidth, handCursorHeight);

			if (currentMode == InventoryMode.Hand) GUI.DrawTexture(handCursorRect, handCursor.Hover);
			else GUI.DrawTexture(handCursorRect, handCursor.Normal);

			if (handCursorRect.Contains(mousePosition))
			{
				rueInterfaceManager.CursorManager.EnableHoverGUIFlag(base.gameObject);

				if (mouseUp)
				{
					if (currentMode == InventoryMode.Hand)
					{
						currentMode = InventoryMode.Normal;
						HideCurrentTutorial();
					}
					else
					{
						currentMode = InventoryMode.Hand;

						if (PosPrefsManager.GetGameplayTutorials() && !gameSaveElements.handInventoryTutorialShown)
						{
							gameSaveElements.handInventoryTutorialShown = true;
							currentTutorialLineID = handTutorialLineID;
							ShowCurrentTutorial();
						}
					}

					currentEvent.Use();
				}
			}

			// Combine cursor
			float combineCursorWidth = combineCursor.Normal.width * yFactor;
			float combineCursorHeight = combineCursor.Normal.height * yFactor;
			var combineCursorRect = new Rect(handCursorRect.x, handCursorRect.y + handCursorRect.height + (10f * yFactor), combineCursorWidth, combineCursorHeight);

			if (currentMode == InventoryMode.Combine) GUI.DrawTexture(combineCursorRect, combineCursor.Hover);
			else GUI.DrawTexture(combineCursorRect, combineCursor.Normal);

			if (combineCursorRect.Contains(mousePosition))
			{
				rueInterfaceManager.CursorManager.EnableHoverGUIFlag(base.gameObject);

				if (mouseUp)
				{
					if (currentMode == InventoryMode.Combine)
					{
						currentMode = InventoryMode.Normal;
						HideCurrentTutorial();

						// Both leaving and entering Combine forget any half-made pair, so a new
						// combine always starts with a fresh first pick.
						lastSelectedItem = null;
					}
					else 
					{
						lastSelectedItem = null;
						currentMode = InventoryMode.Combine;

						if (PosPrefsManager.GetGameplayTutorials() && !gameSaveElements.combineInventoryTutorialShown)
						{
							gameSaveElements.combineInventoryTutorialShown = true;
							currentTutorialLineID = combineTutorialLineID;
							ShowCurrentTutorial();
						}
					}

					currentEvent.Use();
				}
			}
		}

		// Only clicks not already handled by the tab or buttons get here. Presses and releases
		// inside the item area are swallowed. A release elsewhere closes the open pane, unless it
		// is over the cognition bar, which may be using it.
		if (currentEvent.type != EventType.Used)
		{
			if (mouseDown || mouseUp)
			{
				if (leftPaneEdgeRect.Contains(mousePosition))
				{
					// Consume the event
					currentEvent.Use();
				}
				else if (!itemHotspotRect.Contains(mousePosition))
				{
					if (isExpanded && mouseUp && !isMouseOverCognitionBar)
					{
						SlowDismiss();

						// Consume the event
						currentEvent.Use();
					}
				}
			}
		}

		if (itemHotspotRect.Contains(mousePosition))
		{
			rueInterfaceManager.CursorManager.NotifyHoverGUIEntered(base.gameObject);
			rueInterfaceManager.CursorManager.EnableHoverGUIFlag(base.gameObject);
		}

		// Don't draw items until the pane is open a little
		if (visiblePaneWidth > 0)
		{
			clickableRects.Clear();

			if (objects != null && objects.Count > 0)
			{
				// Every slot takes the size of the first item's icon. yOffset spreads the spare
				// height: inner height 800, item height 80 and 7 items give (800 - 560) / 15 = 16,
				// so the first item sits 16 below the top and items are 32 apart.
				float itemWidth = objectStyles[0].normal.background.width * yFactor;
				float itemHeight = objectStyles[0].normal.background.height * yFactor;
				float x = leftPaneEdgeRect.x;
				float yOffset = (leftPaneEdgeRect.height - (maxItems * itemHeight))/(2 * maxItems + 1);
				float y = leftPaneEdgeRect.y + yOffset;

				clickableTextures.Clear();
				unclickableRects.Clear();
				unclickableTextures.Clear();

				for (int i = 0; i < objects.Count; ++i)
				{
					string name = objects[i];
					GUIStyle style = objectStyles[i];
					var itemRect = new Rect(x, y, itemWidth, itemHeight);

					bool useItem = false;

					// Decides whether the item is clickable in the current mode; items that are
					// not clickable are drawn with their normal texture only.
					switch (currentMode)
					{
					case InventoryMode.Normal:
						useItem = true;
						break;
					case InventoryMode.Look:
						useItem = lookActionMap.ContainsKey(name);
						break;
					case InventoryMode.Hand:
						useItem = handActionMap.ContainsKey(name);
						break;
					case InventoryMode.Combine:
						useItem = currentlyCombinableItems.Contains(name);
						break;
					case InventoryMode.Synergy:
						useItem = rueInterfaceManager.CognitionBar.HasSynergyAction(name);
						break;
					}

					bool includeInClicked = false;

					if (useItem)
					{
						clickableRects.Add(itemRect);

						if (itemRect.Contains(mousePosition))
						{
							// Hover caption key: for item Key with global int
							// Hotspots_Inventory_Key_Index set to 2, the text is looked up under
							// Hotspots_Inventory_Key_2, and index 0 is used when the int is unset.
							string hotspotName = "Hotspots_Inventory_" + name;
							int cursorIndex = PosScript.GetGlobalInt(hotspotName + "_Index", 0);

							string hotspotSubtitle = PosTranslator.GetValue(hotspotName + "_" + cursorIndex);

							rueInterfaceManager.CursorManager.EnableHoverGUIFlag(base.gameObject, hotspotSubtitle);

							// The pressed look shows while the button is held, and also on the
							// first item of a pending combine pair; plain hovering shows the hover
							// texture.
							if (mouseHeldDown) clickableTextures.Add(style.active.background);
							else if (currentMode == InventoryMode.Combine && lastSelectedItem == name) clickableTextures.Add(style.active.background);
							else clickableTextures.Add(style.hover.background);

							if (mouseUp) includeInClicked = true;
						}
						else if (currentMode == InventoryMode.Normal) clickableTextures.Add(style.normal.background);
						else if (currentMode == InventoryMode.Combine && lastSelectedItem == name) clickableTextures.Add(style.active.background);
						else if (currentMode == InventoryMode.Synergy)
						{
							if (currentSynergyItems.Contains(name)) clickableTextures.Add(style.active.background);
							else clickableTextures.Add(style.hover.background);
						}
						else clickableTextures.Add(style.hover.background);
					}
					else
					{
						unclickableRects.Add(itemRect);
						unclickableTextures.Add(style.normal.background);
					}

					if (includeInClicked)
					{
						switch (currentMode)
						{
						// Picking an item makes it the script's current item and starts closing
						// the pane; the loop still finishes drawing this frame.
						case InventoryMode.Normal:
							PosScript.CurrentItem = name;
							SlowDismiss();
							break;
						case InventoryMode.Look:
							// The mode goes back to Normal before the action runs, so the action
							// starts from the default mode.
							currentMode = InventoryMode.Normal;
							HideCurrentTutorial();
							lookActionMap[name].Trigger();
							break;
						case InventoryMode.Hand:
							currentMode = InventoryMode.Normal;
							HideCurrentTutorial();
							handActionMap[name].Trigger();
							break;
						case InventoryMode.Combine:
							// The first click stores the item. The second searches the pairs in
							// either order, so clicking the same item twice matches only a pair of
							// two items with that name. After a match or a miss, the stored item
							// is cleared.
							if (lastSelectedItem == null)
							{
								lastSelectedItem = name;
							}
							else
							{
								CombineDuo combineDuo = null;

								foreach (var pair in combineActionMap.Keys)
								{
									if (pair.Contains(lastSelectedItem, name))
									{
										combineDuo = pair;
										break;
									}
								}

								if (combineDuo != null)
								{
									currentMode = InventoryMode.Normal;
									HideCurrentTutorial();
									combineDuo.CombineItems();
									// Setting the flag defers the item-list rebuild to the next
									// OnGUI, keeping objects and objectStyles unchanged for the
									// rest of this loop.
									refresh = true;
									combineActionMap[combineDuo].Trigger();
								}
								else 
								{
									// No pair matches: runs the shared subroutine with a no-op
									// return action.
									LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction());
								}

								lastSelectedItem = null;
							}
							break;

						case InventoryMode.Synergy:
							// Toggles the item in the selection and drops the cached image, so the
							// next OnGUI fetches a new one for the new selection.
							if (currentSynergyItems.Contains(name)) currentSynergyItems.Remove(name);
							else currentSynergyItems.Add(name);
							ClearSynergyImages();
							break;
						}
					}

					y += itemRect.height + yOffset * 2;

					// After every maxItems items, moves one column right and back to the top; with
					// 7 per column, items 0 to 6 fill column one and item 7 starts column two.
					if ((i + 1) % maxItems == 0)
					{
						x += itemWidth + styleSpacing;
						y = leftPaneEdgeRect.y + yOffset;
					}
				}

				// Unclickable items go underneath the inner fill drawn next, and clickable items
				// go on top of it.
				for (int i = 0; i < unclickableRects.Count; i++)
				{
					GUI.DrawTexture(unclickableRects[i], unclickableTextures[i]);
				}
			}

			GUI.DrawTexture(leftPaneEdgeRect, pane_fill);

			for (int i = 0; i < clickableRects.Count; i++)
			{
				GUI.DrawTexture(clickableRects[i], clickableTextures[i]);
			}
		}
	}

	/// <summary>
	/// Slides the pane one step per frame. The maxPaneWidth check skips frames before OnGUI has
	/// measured the pane.
	/// </summary>
	public void Update()
	{
		if (PosGuiLayers.IsGUIOff || PosGuiLayers.HideOverlayGUI || maxPaneWidth == 0) return;

		if (isExpanded)
		{
			if (visiblePaneWidth < maxPaneWidth)
			{
				// For example, maxPaneWidth 300, deltaTime 0.02 and slideTime 0.4 give 15 per
				// frame, so the pane is fully open after 20 frames, clamped at 300.
				visiblePaneWidth += maxPaneWidth * Time.deltaTime / slideTime;
				visiblePaneWidth = Mathf.Min(maxPaneWidth, visiblePaneWidth);
			}
			else if (visiblePaneWidth > maxPaneWidth)
			{
				visiblePaneWidth = Mathf.Min(maxPaneWidth, visiblePaneWidth);
			}
		}
		else
		{
			if (visiblePaneWidth > 0)
			{
				visiblePaneWidth -= maxPaneWidth * Time.deltaTime / slideTime;
				visiblePaneWidth = Mathf.Max(0, visiblePaneWidth);
			}
		}
	}

	/// <summary>
	/// Unloads the synergy image and noise frames through Resources.UnloadAsset and restarts the
	/// noise timer, so the next synergy draw fetches fresh ones.
	/// </summary>
	private void ClearSynergyImages()
	{
		if (synergyImage != null)
		{
			Resources.UnloadAsset(synergyImage);
			synergyImage = null;
		}
		foreach (Texture2D noiseImage in noiseImages)
		{
			Resources.UnloadAsset(noiseImage);
		}
		noiseImages.Clear();
		noiseImageIndex = 0;
		lastNoiseImageFrame = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Replaces both item lists with new ones built from the script's owned items. An item is
	/// listed only if a cursor named Inventory plus its name exists, so an index in objects may not
	/// match the owned list. Hover and active textures fall back to the normal texture.
	/// </summary>
	private void RecreateStyle()
	{		
		var ownedInventoryItems = PosScript.OwnedInventoryItems;
		objects = new List<string>();
		objectStyles = new List<GUIStyle>();

		foreach (string ownedInventoryItem in ownedInventoryItems)
		{
			var cursor = LogicManager.InterfaceManager.CursorManager.FindCursor("Inventory" + ownedInventoryItem);

			if (cursor == null)
			{
				Debug.LogWarning(string.Format("Was not able to locate an icon for " + ownedInventoryItem + "."));
			}
			else
			{
				objects.Add(ownedInventoryItem);

				var objectStyle = new GUIStyle(GUI.skin.label);
				objectStyle.normal.background = cursor.Normal;
				objectStyle.hover.background = cursor.Normal;
				objectStyle.active.background = cursor.Normal;

				if (cursor.Hover != null)
					objectStyle.hover.background = cursor.Hover;
				if (cursor.Active != null)
					objectStyle.active.background = cursor.Active;

				objectStyles.Add(objectStyle);
			}
		}

		// Looked up again on every rebuild; OnGUI reads these without null checks once objects
		// exists.
		lookCursor = LogicManager.InterfaceManager.CursorManager.FindCursor("InventoryCursorLook");
		handCursor = LogicManager.InterfaceManager.CursorManager.FindCursor("InventoryCursorHand");
		combineCursor = LogicManager.InterfaceManager.CursorManager.FindCursor("InventoryCursorCombine");
	}

	/// <summary>
	/// Shows the caption only if the translator has the key, and uses the line ID as the caption ID
	/// so HideCurrentTutorial can remove it.
	/// </summary>
	public void ShowCurrentTutorial()
	{
		if (PosTranslator.HasKey(currentTutorialLineID))
		{
			LogicManager.InterfaceManager.Caption.Display(currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(currentTutorialLineID), Color.yellow, false, TextAnchor.LowerCenter);
		}
	}

	/// <summary>
	/// Safe to call at any time; it does nothing when no caption is tracked.
	/// </summary>
	public void HideCurrentTutorial()
	{
		if (currentTutorialLineID != null)
		{
			LogicManager.InterfaceManager.Caption.Hide(currentTutorialLineID);
			currentTutorialLineID = null;
		}
	}

	/// <summary>
	/// Only sets the flag; the lists are rebuilt at the start of the next OnGUI.
	/// </summary>
	public void Refresh()
	{
		refresh = true;
	}

	/// <summary>
	/// Starts the slide open; it does nothing if already open. The first open shows the main
	/// tutorial once, if gameplay tutorials are on.
	/// </summary>
	public void Open()
	{
		if (!isExpanded)
		{
			isExpanded = true;

			var gameSaveElementWrapper = LogicManager.InterfaceManager.CustomSaveElements as MelsaRixSaveElements;
			var gameSaveElements = gameSaveElementWrapper.SaveElements;

			if (PosPrefsManager.GetGameplayTutorials() && !gameSaveElements.mainInventoryTutorialShown)
			{
				gameSaveElements.mainInventoryTutorialShown = true;
				currentTutorialLineID = mainTutorialLineID;
				ShowCurrentTutorial();
			}
		}
	}

	/// <summary>
	/// Seeds the synergy selection with one item. It is moved into currentSynergyItems when OnGUI
	/// next enters synergy mode.
	/// </summary>
	public void Open(InventoryItem synergyItem)
	{
		Open();

		starterSynergyItems.Clear();
		starterSynergyItems.Add(synergyItem.Name);
	}

	/// <summary>
	/// Starts the slide closed through Update and resets the mode, the pending combine item and the
	/// caption.
	/// </summary>
	public void SlowDismiss()
	{
		isExpanded = false;
		currentMode = InventoryMode.Normal;
		lastSelectedItem = null;
		HideCurrentTutorial();
	}

	/// <summary>
	/// Same reset as SlowDismiss, but hides the pane at once by zeroing its visible width.
	/// </summary>
	public void Dismiss()
	{
		SlowDismiss();
		visiblePaneWidth = 0;
	}

	/// <summary>
	/// Action that does nothing, passed where a return action is required. Name is never assigned
	/// here, so it and ScriptName stay null.
	/// </summary>
	internal class ReturnAction : IAction
	{
		public string Name { get; protected set; }
		public string ScriptName { get { return Name; } }

		public void Trigger()
		{
		}
	}

	/// <summary>
	/// One registered recipe: two input items, the item they produce, and whether the inputs are
	/// kept.
	/// </summary>
	private class CombineDuo
	{
		private InventoryItem oldItem1;
		private InventoryItem oldItem2;
		private InventoryItem newItem;
		private bool keepItems;

		public CombineDuo(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, bool keepItems)
		{
			this.oldItem1 = oldItem1;
			this.oldItem2 = oldItem2;
			this.newItem = newItem;
			this.keepItems = keepItems;
		}

		/// <summary>
		/// Order-insensitive match: the stored pair (A, B) matches both (A, B) and (B, A).
		/// </summary>
		public bool Contains(string oldItemName1, string oldItemName2)
		{
			// This will compare when oldItemName1 equals oldItem1.Name and when oldItemName2 equals oldItem1.Name, or if
			// oldItemName1 equals both names
			return (oldItem1.Name == oldItemName1 && oldItem2.Name == oldItemName2) || (oldItem2.Name == oldItemName1 && oldItem1.Name == oldItemName2);
		}

		/// <summary>
		/// True when the name is either of the two inputs.
		/// </summary>
		public bool Contains(string itemName)
		{
			return oldItem1.Name == itemName || oldItem2.Name == itemName;
		}

		/// <summary>
		/// Adds both input names, skipping any that are already in the list.
		/// </summary>
		public void PopulateCombinableItems(List<string> combinableItemNames)
		{
			if (!combinableItemNames.Contains(oldItem1.Name)) combinableItemNames.Add(oldItem1.Name);
			if (!combinableItemNames.Contains(oldItem2.Name)) combinableItemNames.Add(oldItem2.Name);
		}

		/// <summary>
		/// Unless keepItems is set, both inputs drop to EverOwned. The product becomes owned and is
		/// made the script's current item.
		/// </summary>
		public void CombineItems()
		{
			if (!keepItems)
			{
				oldItem1.SetStatus(InventoryItemStatus.EverOwned);
				oldItem2.SetStatus(InventoryItemStatus.EverOwned);
			}

			newItem.SetStatus(InventoryItemStatus.Own);

			PosScript.CurrentItem = newItem.Name;
		}
	}

	/// <summary>
	/// Normal picks the current item. Look, Hand and Combine come from the buttons, and Synergy
	/// from the cognition bar.
	/// </summary>
	enum InventoryMode
	{
		Normal,
		Look,
		Hand,
		Combine,
		Synergy
	}

	/// <summary>
	/// Registers or replaces each action by item name; a null action removes that item's entry, so
	/// the item stops being clickable in that mode.
	/// </summary>
	public void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction)
	{
		if (lookAction != null)
		{
			lookActionMap[invItem.Name] = lookAction;
		}
		else if (lookActionMap.ContainsKey(invItem.Name))
		{
			lookActionMap.Remove(invItem.Name);
		}

		if (handAction != null)
		{
			handActionMap[invItem.Name] = handAction;
		}
		else if (handActionMap.ContainsKey(invItem.Name))
		{
			handActionMap.Remove(invItem.Name);
		}
	}

	public void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction, bool keepItems)
	{
		CombineDuo combineDuo = null;

		// An existing pair, in either order, only has its action replaced, or is removed by a
		// null action; its newItem and keepItems stay as first registered. A null action for an
		// unknown pair adds nothing.
		foreach (var pair in combineActionMap.Keys)
		{
			if (pair.Contains(oldItem1.Name, oldItem2.Name))
			{
				combineDuo = pair;
				break;
			}
		}

		if (combineDuo != null)
		{
			if (combineAction != null) combineActionMap[combineDuo] = combineAction;
			else combineActionMap.Remove(combineDuo);
		}
		else if (combineAction != null)
		{
			combineDuo = new CombineDuo(oldItem1, oldItem2, newItem, keepItems);
			combineActionMap[combineDuo] = combineAction;
		}

		// Both input names become clickable in Combine mode; a pair removed just above still
		// passes through here.
		if (combineDuo != null)
			combineDuo.PopulateCombinableItems(currentlyCombinableItems);
	}

	/// <summary>
	/// Forgets all registered actions and synergy images and empties the draw lists. It does not
	/// close the pane or change the mode.
	/// </summary>
	public void Clear()
	{
		lookActionMap.Clear();
		handActionMap.Clear();
		combineActionMap.Clear();
		currentlyCombinableItems.Clear();
		ClearSynergyImages();
		clickableRects.Clear();
		clickableTextures.Clear();
		unclickableRects.Clear();
		unclickableTextures.Clear();
	}
}
