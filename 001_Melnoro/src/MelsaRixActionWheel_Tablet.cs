/*
 * Shows a touch-oriented action wheel. After a tap, a pulse icon appears at the tapped point and
 * fades out, then up to three action buttons fade in above it, and tapping one triggers its
 * action. Callers get the single instance from Create, call Display to reset it and capture the
 * tap position, then fill it with AddAction or AddUseItem. Those methods set flags that OnGUI
 * reads to rebuild the layout on its next pass. Update counts down a shared timer that OnGUI uses
 * to order the pulse fade-out before the wheel fade-in. Actions named "Use Item" are merged into
 * one nested UseItemAction, and Dismiss or a tap outside the drawn area hides the wheel.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using System.Collections.Generic;
using Melnoro.Gameplay;
using Melnoro.Ui.Rue;

public class MelsaRixActionWheel_Tablet : MonoBehaviour, IActionWheel, System.IDisposable
{
	/// <summary>
	/// Cached instance handed out by Create, so repeated calls reuse one GUI layer.
	/// </summary>
	private static MelsaRixActionWheel_Tablet actionWheel;

	/// <summary>
	/// Builds the GUI layer only on the first call, or again once the cached reference compares
	/// equal to null.
	/// </summary>
	public static MelsaRixActionWheel_Tablet Create()
	{
		if(actionWheel == null )
		{
			actionWheel = PosGuiLayers.CreateGUILayer<MelsaRixActionWheel_Tablet>("Rue Action Wheel");
		}
		
		return actionWheel;
	}

	/// <summary>
	/// Clears the previous actions before recording isPerson, so callers must call this before
	/// adding actions for a new tap.
	/// </summary>
	public  virtual void Display( bool isPerson )
	{
		Dispose();
		this.isPerson = isPerson;
		lastMousePos = PosGuiLayers.clickedPos;
		// Flips y from bottom-origin screen coordinates to the top-origin coordinates that GUI
		// rects use, e.g. a tap at y=100 on a 1080-high screen becomes 980.
		lastMousePos.y = Screen.height - lastMousePos.y;
		recentDisplayRequest = true;
	}

	/// <summary>
	/// Texture paths are built from the action's ScriptName, so a "Use Item" entry loads the
	/// texture named after "Use Item". A missing texture is logged and null is returned.
	/// </summary>
	protected Texture2D FindTextureForAction( IAction action )
	{
		Texture2D tex = (Texture2D)Resources.Load ("Interfaces/ActionWheelTablet/main_int_iPad_" + action.ScriptName, typeof (Texture2D));

		if( tex == null)
		{
			Debug.LogError(string.Format("Can't find texture {0}", action));
		}

		return tex;
	}

	// Update is called once per frame
	public void Update () {
		// Counts the pulse timer down to zero, never below it. OnGUI reads this value to choose
		// between drawing the pulse and drawing the wheel.
		if(pulseTextureTime>0f)
		{
			pulseTextureTime -= Time.deltaTime;
			if(pulseTextureTime<0f)pulseTextureTime =0f;
		}
	}

	public virtual void OnGUI()
	{
		GUI.depth = 0;
		cursorManager = Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager;
		// Layout is computed in this fixed 1920x1080 design space and mapped to the screen through
		// scalingMatrix.
		float windowWidth = 1920f;
		float windowHeight = 1080f;

		// The pulse texture doubles as the first-run flag, so the matrix and both textures are
		// loaded together once.
		if( pulseTexture.tex == null)
		{
			scalingMatrix = PosUI.CalculateScalingMatrix( windowWidth, windowHeight, ScalingDirection.Horizontal);
			pulseTexture.tex = (Texture2D)Resources.Load ("Interfaces/ActionWheelTablet/select_pulse_icon", typeof (Texture2D));
			bgTexture = (Texture2D)Resources.Load ("Interfaces/ActionWheelTablet/main_int_iPad_bg", typeof (Texture2D));
		}

		Event e = Event.current;
		// An active touch takes priority over the stored mouse position, with y flipped the same
		// way as in Display.
		var touch = Input.touches;
		if(touch.Length > 0)
		{
			lastMousePos = Input.GetTouch(0).position;
			lastMousePos.y = Screen.height - lastMousePos.y;
		}
		
		Vector2 clickPos =  lastMousePos;
		// Converts the screen point into design-space coordinates, which the layout code below
		// clamps against windowWidth and windowHeight.
		Vector3 pos = scalingMatrix.inverse.MultiplyPoint(new Vector3( clickPos.x, clickPos.y, 0f) );

		// Starts a new animation: the timer is set to 0.5 s, where the first 0.25 s plays the
		// pulse and the last 0.25 s fades the wheel in.
		if(recentDisplayRequest)
		{//for the first-million-and-one time, a first display request of the action wheel pulse!
			pulseTexture.Setup(scalingMatrix, pos, pulseTexture.tex);
			pulseTextureTime = pressTime + fadeInTime;
			recentDisplayRequest = false;
			recentDisplayTime = Time.time;
		}

		Color old;

		if(pulseTextureTime > fadeInTime)
		{
			old = GUI.color;
			// Alpha falls from 1 at t=0.5 to 0 at t=0.25. For example, t=0.375 gives
			// (0.375-0.25)/0.25 = 0.5.
			GUI.color = new UnityEngine.Color( old.r, old.g, old.b, Mathf.Clamp01((pulseTextureTime - fadeInTime)/pressTime) );
			pulseTexture.Draw();
			GUI.color = old;
		}

		// if no ReturnToDesktop, we will need to dismiss the wheel when leaving the game
		if(PosGuiLayers.IsGUIOff && isVisible)
		{
			Dismiss();
		}

		// The pulse above is drawn even when no actions are visible. Only the wheel itself needs
		// isVisible.
		if(!isVisible)
		{
			cursorManager.NotifyHoverGUIExited(this.gameObject);
			return;
		}

		// The wheel appears only after the pulse phase ends, at which point the cursor manager is
		// told the pointer is over this GUI.
		if(pulseTextureTime <= fadeInTime)
		{
			cursorManager.NotifyHoverGUIEntered(this.gameObject);

			if(newActionAdded)
			{
				// Elements are added in pairs, a background then an icon, so element i belongs to
				// actions[i/2].
				actionElements = new List<TexturedElement>(actions.Count);
				TexturedElement tmpElem = new TexturedElement();
				float halfWidth = bgTexture.width / 2f;
				float halfHeight = bgTexture.height /2f;

				switch(actions.Count)
				{
				case 0:
					Dismiss();
					break;
				// Clamps pos so that pos.x - halfWidth stays at least 0 and pos.x + halfWidth
				// stays within 1920. The button sits spacingY (96) above the tap.
				case 1:
					if(pos.x < halfWidth)
						pos.x = halfWidth;
					else if(pos.x + halfWidth > windowWidth)
						pos.x = windowWidth - halfWidth;

					if(pos.y - spacingY < halfHeight)
						pos.y = halfHeight + spacingY;
					else if(pos.y - spacingY + halfHeight > windowHeight)
						pos.y = windowHeight - halfHeight + spacingY;

					tmpElem.Setup(scalingMatrix, new Vector2(pos.x, pos.y - spacingY), bgTexture);
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x, pos.y - spacingY), FindTextureForAction( actions[0]) );
					actionElements.Add(tmpElem);
					break;
				// Two buttons sit spacingX/2 (64) on each side of pos.x, so the horizontal clamp
				// adds that offset.
				case 2:
					if(pos.x - spacingX/2f < halfWidth)
						pos.x = halfWidth + spacingX/2f;
					else if(pos.x + spacingX/2f + halfWidth > windowWidth)
						pos.x = windowWidth - halfWidth - spacingX/2f;

					if(pos.y - spacingY < halfHeight)
						pos.y = halfHeight + spacingY;
					else if(pos.y - spacingY + halfHeight > windowHeight)
						pos.y = windowHeight - halfHeight + spacingY;

					tmpElem.Setup(scalingMatrix, new Vector2(pos.x - spacingX/2f, pos.y - spacingY), bgTexture);
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x - spacingX/2f, pos.y - spacingY), FindTextureForAction( actions[0]) );
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x + spacingX/2f, pos.y - spacingY), bgTexture);
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x + spacingX/2f, pos.y - spacingY), FindTextureForAction( actions[1]) );
					actionElements.Add(tmpElem);
					break;
				// Three buttons sit at pos.x - 128, pos.x and pos.x + 128, with the middle one
				// raised 24 more. Only actions[0..2] get elements, so any further actions are not
				// drawn.
				default:
					if(pos.x - spacingX < halfWidth)
						pos.x = halfWidth + spacingX;
					else if(pos.x + spacingX + halfWidth > windowWidth)
						pos.x = windowWidth - halfWidth - spacingX;

					if(pos.y - spacingY - 24f < halfHeight)
						pos.y = halfHeight + spacingY + 24f;
					else if(pos.y - spacingY + halfHeight > windowHeight)
						pos.y = windowHeight - halfHeight + spacingY;

					tmpElem.Setup(scalingMatrix, new Vector2(pos.x - spacingX, pos.y - spacingY), bgTexture);
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x - spacingX, pos.y - spacingY),FindTextureForAction( actions[0]) );
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x, pos.y - spacingY - 24f), bgTexture);
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x, pos.y - spacingY - 24f), FindTextureForAction( actions[1]) );
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x + spacingX, pos.y - spacingY), bgTexture);
					actionElements.Add(tmpElem);
					tmpElem.Setup(scalingMatrix, new Vector2(pos.x + spacingX, pos.y - spacingY), FindTextureForAction( actions[2]));
					actionElements.Add(tmpElem);
					break;
				}

				// Builds the union of the pulse rect and every element rect. A tap outside this
				// area dismisses the wheel.
				Rect tmpRect = pulseTexture.rect;
				foreach(var element in actionElements)
				{
					tmpRect = Rect.MinMaxRect(Mathf.Min(tmpRect.xMin, element.rect.xMin), 
					                          Mathf.Min(tmpRect.yMin, element.rect.yMin), 
					                          Mathf.Max(tmpRect.xMax, element.rect.xMax), 
					                          Mathf.Max(tmpRect.yMax, element.rect.yMax));
				}
				actionsRect = tmpRect;
				newActionAdded = false;
			}
			old = GUI.color;
			// Alpha rises from 0 at t=0.25 to 1 at t=0. For example, t=0.125 gives 1 - 0.5 = 0.5.
			GUI.color = new UnityEngine.Color( old.r, old.g, old.b, Mathf.Clamp01(1f - pulseTextureTime/fadeInTime) );
			int index = 0;
			IAction target = null;
			foreach(var element in actionElements)
			{
				element.Draw();

				// The hit test uses clickPos from before this event's mouse update. If several
				// rects contain it, the last match wins.
				if(element.rect.Contains(clickPos) && PosGuiLayers.IsLeftMouseUp(true))
				{
					target = actions[index/2];
				}
				index++;
			}
			GUI.color = old;

			// Stores the event's mouse position for later passes and consumes the event so other
			// GUI layers don't also handle it.
			if(PosGuiLayers.IsLeftMouseUp(true) || PosGuiLayers.IsLeftMouseDown(true))
			{
				lastMousePos = e.mousePosition;
				clickPos = lastMousePos;
				
				e.Use ();
			}
			
			if(target != null)
				Trigger(target);
			
			// Trigger has already dismissed the wheel when a button was hit. Otherwise, a press
			// outside the wheel's area closes it.
			if(!actionsRect.Contains(clickPos))
				Dismiss();
		}
	}
	
	/// <summary>
	/// Runs under actionListLock, the same lock Dispose takes, so the list isn't cleared during an
	/// insertion.
	/// </summary>
	public void AddAction( IAction action )
	{
		lock(actionListLock)
		{
			cursorManager = Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager;
			if(action.Name != "Use Item")
			{
				string actionType = cursorManager.GetActionType("ActionWheel" + action.Name);

				// Ordering rule: passive actions go first, active ones go second, and the rest are
				// appended. For example, adding other A, passive P, then active B gives [A] →
				// [P,A] → [P,B,A].
				if(actionType == "Passive")
				{
					actions.Insert( 0, action );
				}
				else if(actionType == "Active")
				{
					if(actions.Count > 0)
						actions.Insert( 1, action );
					else
						actions.Add(action);
				}
				else
					actions.Add (action);
			}
			else
			{
				// Create a UseItemAction if one doesn't exist
				if(useItemAction == null)
				{
					// Only one UseItemAction is ever added per Display. Later "Use Item" actions
					// replace its generic action instead of adding entries.
					useItemAction = new UseItemAction(isPerson);
					actions.Add(useItemAction);
				}
				
				useItemAction.SetGenericAction(action);
			}
			
			isVisible = true;
			newActionAdded = true;
		}
	}

	/// <summary>
	/// Registers an item-specific handler on the shared UseItemAction, creating and appending it on
	/// first use.
	/// </summary>
	public void AddUseItem(InventoryItem invItem, IAction action )
	{
		lock(actionListLock)
		{
			cursorManager = Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager;
			if(useItemAction == null)
			{
				useItemAction = new UseItemAction(isPerson);
				actions.Add(useItemAction);
			}
			
			useItemAction.AddItemAction(invItem, action);
			
			isVisible = true;
			newActionAdded = true;
		}
	}

	/// <summary>
	/// Hides the wheel and drops its layout but keeps the action list. Dispose is the method that
	/// clears the actions.
	/// </summary>
	public void Dismiss()
	{
		isVisible = false;
		actionElements = null;
	}
	
	/// <summary>
	/// The finally block dismisses the wheel even when the action throws. The exception still
	/// propagates to the caller.
	/// </summary>
	public void Trigger( IAction action )
	{
		try
		{
			action.Trigger();
		}
		finally
		{
			Dismiss();
		}
	}
	public void Dispose()
	{
		lock(actionListLock)
		{
			actions.Clear();
			actionElements = null;
			isVisible = false;
			useItemAction = null;
		}
	}
	
	public bool Visible
	{
		get
		{
			return isVisible;
		}
	}


	protected Melnoro.Ui.ICursorManager cursorManager;
	/// <summary>
	/// Display order of the buttons. It is shaped by AddAction's insertion rules and read by OnGUI
	/// through index/2.
	/// </summary>
	protected List<Melnoro.Gameplay.IAction> actions = new List<Melnoro.Gameplay.IAction>();
	protected bool isVisible = false;
	protected Matrix4x4 scalingMatrix;
	protected TexturedElement pulseTexture;
	/// <summary>
	/// Seconds left in the pulse-then-fade sequence. Update decrements it and Display sets it
	/// through OnGUI.
	/// </summary>
	protected float pulseTextureTime;
	protected Texture2D bgTexture;
	protected bool recentDisplayRequest = false;
	protected float recentDisplayTime = 0f;
	/// <summary>
	/// Null until OnGUI lays the wheel out. It is reset to null by Dismiss and Dispose.
	/// </summary>
	protected List<TexturedElement> actionElements;
	protected Rect actionsRect;
	/// <summary>
	/// Set by AddAction and AddUseItem, and cleared by OnGUI once it has rebuilt actionElements and
	/// actionsRect.
	/// </summary>
	protected bool newActionAdded = false;
	
	// The following members added for Posey/Rue co-op mode:
	/// <summary>
	/// Since we need a reference to the IAction that we want to customize,
	/// we created this lock
	/// </summary>
	private object actionListLock = new object();
	
	/// <summary>
	/// Is this ActionWheel being used for Posey(true) or Rue(false)?
	/// </summary>
	private bool isPerson = false;
	
	/// <summary>
	/// This will be the IAction that we want to customize based on isPerson
	/// </summary>
	private UseItemAction useItemAction = null;
	
	/// <summary>
	/// Since the event GUI structure will move clickedPos away from user clicks
	/// sometimes, we have this Vector2 to store the last know mouse position.
	/// </summary>
	private Vector2 lastMousePos;

	/// <summary>
	/// pressTime is the length of the pulse phase and fadeInTime the length of the wheel fade-in,
	/// in seconds.
	/// </summary>
	private float pressTime = 0.25f;
	private float fadeInTime = 0.25f;
	/// <summary>
	/// Button offsets in design-space pixels: horizontal spacing between buttons and vertical lift
	/// above the tap.
	/// </summary>
	protected const float spacingX = 128f;
	protected const float spacingY = 96f;

	/// <summary>
	/// Combines every "Use Item" action into one wheel button that picks a handler when triggered.
	/// </summary>
	private class UseItemAction : IAction
	{
		public UseItemAction(bool isPerson)
		{
			itemActionMap = new Dictionary<string, IAction>();
			genericAction = null;
			Name = "Use Item";
		}

		public void SetGenericAction(IAction action)
		{
			genericAction = action;
		}

		public void AddItemAction(InventoryItem invItem, IAction itemAction)
		{
			if(invItem != null)
			{
				// Keyed by item name, so a second action for the same item replaces the first.
				itemActionMap[invItem.Name] = itemAction;
			}
		}

		public string Name	{	get;	protected set;	}
		public string ScriptName {	get	{	return Name;	}	}

		/// <summary>
		/// Priority: the handler mapped to the current item, then the generic action, then the
		/// "Inventory_CantUseItem" subroutine. With no current item, the map is skipped.
		/// </summary>
		public void Trigger()
		{
			if(PosScript.CurrentItem != null)
			{
				if(itemActionMap.ContainsKey(PosScript.CurrentItem))
				{
					itemActionMap[PosScript.CurrentItem].Trigger();
				}
				else if(genericAction != null)
				{
					genericAction.Trigger();
				}
				else
				{
					Melnoro.LogicManager.LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction());
				}
			}
			else if(genericAction != null)
			{
				genericAction.Trigger();
			}
			else
			{
				Melnoro.LogicManager.LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction());
			}
		}

		// The following variables of Posey's characters's inventory function of the Action
		// are dependent on having "Use Item" as the least priortized action in a PosScript
		// which redirects to these variables. Therefore, it is necessary to instantiate the UseItemAction
		// as the LAST action added to the actionList
		private Dictionary<string, IAction> itemActionMap;  // Binds an item name to an script action
		private IAction genericAction;  // Redirects to this action if there is no action for a specific item
	}

	/// <summary>
	/// Does nothing when triggered. It is passed to CallSubroutine when no item handler applies.
	/// </summary>
	internal class ReturnAction : IAction
	{
		public ReturnAction()
		{

		}
		/// <summary>
		/// Never assigned in this class, so Name and ScriptName stay null.
		/// </summary>
		public string Name	{	get;	protected set;	}
		public string ScriptName {	get	{	return Name;	}	}
		
		public void Trigger()
		{

		}
	}
}
