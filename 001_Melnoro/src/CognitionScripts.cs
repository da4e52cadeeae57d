/*
 * Script nodes and clickable components that drive the cognition bar reached through
 * LogicManager.InterfaceManager. Each logic node casts that manager to IRueInterfaceManager. If
 * the cast fails, it logs a warning and stops; otherwise it forwards one request to CognitionBar,
 * such as setting the mode, the lock, an effect, or adding or removing an action. The Set nodes
 * wrap their events in IAction objects that the bar can call Trigger on later, which raises the
 * node's event with the node as sender. The listener components share static selection state per
 * cognition type. They recolour and relayer their particle systems from the bar's current mode and
 * the availability flag, and a click switches the bar into that listener's mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;


/// <summary>
/// Logic node that opens the inventory on an item, puts the cognition bar into Synergy mode, and
/// hands its Out event to a waiter instead of raising it directly.
/// </summary>
[NodePath("Interfaces/Cognition")]
[FriendlyName("Enter Synergy Mode")]
public class PosScriptCognition_EnterSynergy : PosScriptLogic
{
	public PosScriptCognition_EnterSynergy() {}
	
	public event System.EventHandler Out;
	/// <summary>
	/// The steps run in order: open the inventory window on InvItem, enable the bar in Synergy mode
	/// with NoCancel, then start the waiter. Out is never raised in this method; it fires only if
	/// the waiter invokes the delegate it was given. When the interface manager is missing, the
	/// method returns after the warning, so neither the bar nor Out is touched.
	/// </summary>
	public void In(Melnoro.Gameplay.InventoryItem InvItem, bool NoCancel, bool SetBusy)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        (interfacemanger.InventoryWindow as MelsaRixInventoryWindow).Open(InvItem);
        interfacemanger.CognitionBar.Enable(CognitionMode.Synergy, NoCancel);

        // Out is passed as a delegate value at this moment. Delegates are immutable, so handlers
        // subscribed after In runs are not part of what the waiter holds.
        PosWaiter waiter = new PosWaiter(new CogNodeWaiter(this, Out, 1, SetBusy));
        waiter.Wait();
	}
}

/// <summary>
/// Logic node that turns the cognition bar off and then waits in the same way as the Synergy node,
/// passing its Out event, 1 and SetBusy to a CogNodeWaiter.
/// </summary>
[NodePath("Interfaces/Cognition")]
[FriendlyName("Exit Cognition Mode")]
public class PosScriptCognition_Exit : PosScriptLogic
{
	public PosScriptCognition_Exit() {}
	
	public event System.EventHandler Out;
	/// <summary>
	/// Disable runs before the waiter starts, so the bar is already off by the time the waiter can
	/// raise Out. A missing interface manager skips both steps, and Out does not fire.
	/// </summary>
	public void In(bool SetBusy)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        interfacemanger.CognitionBar.Disable();
		
		PosWaiter waiter = new PosWaiter(new CogNodeWaiter(this, Out, 1, SetBusy));
        waiter.Wait();
	}
}

/// <summary>
/// Event component tied to stage-two regression: it is available only while the bar reports that
/// stage, and it raises Out from its click action.
/// </summary>
[NodePath("Interfaces/Cognition/Regression")]
[NodeBindAsComponent]
[FriendlyName("Mouse Hover For Regression Object", "Fires the appropriate event when the user is hovering over a GameObject.")]
public class PosScriptCognition_HoverRegressionObject : PosClickableObject, PosScriptEvent
{
	public PosScriptCognition_HoverRegressionObject() : base() {}
	
	public event System.EventHandler Out;
	
    /// <summary>
    /// A null or differently typed interface manager makes the object unavailable rather than
    /// throwing.
    /// </summary>
    protected override bool IsAvailable()
    {
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger != null)
        {
            return interfacemanger.CognitionBar.IsStageTwoRegression();
        }
        return false;
    }

    /// <summary>
    /// The availability flag is ignored here. Unlike the cognition listeners below, this component
    /// changes no layers or colours when its availability changes.
    /// </summary>
    protected override void ParseIsAvailableCheck(bool isAvailable) { }

    /// <summary>
    /// Out is raised with this component as sender and null event args; with no subscribers nothing
    /// happens.
    /// </summary>
    protected override void ClickAction()
    {
        if (Out != null)
		{
            Out(this, null);
		}
    }
}

/// <summary>
/// Logic node that clears the cognition bar's locked mode. It is synchronous: In makes the call and
/// returns.
/// </summary>
[NodePath("Interfaces/Cognition")]
[FriendlyName("Unlock Cognition Mode")]
public class PosScriptCognition_LockOff : PosScriptLogic
{
	public PosScriptCognition_LockOff() {}
	
	/// <summary>
	/// Out always reads true, so the flow continues right after In without waiting on the bar.
	/// </summary>
	public bool Out
	{
		get { return true; }
	}
	
	public void In()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }
        interfacemanger.CognitionBar.SetLockedMode(false);
	}
}

/// <summary>
/// Counterpart of the unlock node: sets the bar's locked mode to true, with the same
/// missing-manager guard and a constant-true Out.
/// </summary>
[NodePath("Interfaces/Cognition")]
[FriendlyName("Lock Cognition Mode")]
public class PosScriptCognition_LockOn : PosScriptLogic
{
	public PosScriptCognition_LockOn() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        interfacemanger.CognitionBar.SetLockedMode(true);
	}
}

/// <summary>
/// Logic node with two entry points that tell the bar whether a regression passed. True and False
/// differ only in the flag they forward.
/// </summary>
[NodePath("Interfaces/Cognition/Regression")]
[FriendlyName("Notify Regression Passed")]
public class PosScriptCognition_NotifyRegression : PosScriptLogic
{
	public PosScriptCognition_NotifyRegression() {}

    public bool Out
	{
		get { return true; }
	}

	/// <summary>
	/// Forwards true to RegressionPassed; a missing interface manager makes this a logged no-op.
	/// </summary>
	public void True()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        interfacemanger.CognitionBar.RegressionPassed(true);
	}

	/// <summary>
	/// Forwards false to RegressionPassed, with the same guard as True.
	/// </summary>
	public void False()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        interfacemanger.CognitionBar.RegressionPassed(false);
	}
}

/// <summary>
/// Clickable component for a post-cognition target. It shows its particles only when that action is
/// available, tints them while selected, and lets at most one post-cognition listener be selected
/// at a time.
/// </summary>
[NodePath("Interfaces/Cognition/Post-Cognition")]
[NodeBindAsComponent]
[FriendlyName("Post-Cognition Listener")]
public class PosScriptCognition_PostCognitionListener : PosClickableObject, PosScriptEvent
{
	/// <summary>
	/// Shared by every post-cognition listener, so selecting one object replaces the previous
	/// selection for the whole type. Each instance's isSelected flag is checked against it on the
	/// next availability pass.
	/// </summary>
	public static GameObject selectedGameObject;
	/// <summary>
	/// Both layer indexes are static and written by every instance's Start with the same layer
	/// names, so the last writer leaves the same values.
	/// </summary>
	private static int defaultLayer;
	private static int hiddenLayer;
	
	private bool isSelected;
	/// <summary>
	/// Only the RGB of this colour survives; Start replaces its alpha with the alpha of the first
	/// eligible particle system.
	/// </summary>
	private Color selectedColor = new Color(1f, 0.69411767f, 0.2901961f, 0.43137255f);
	private Color unselectedColor = Color.white;
    private IRueInterfaceManager rueInterface;
	
	public PosScriptCognition_PostCognitionListener() : base() {}

    /// <summary>
    /// Captures the layer indexes and the base particle colour. The first child particle system
    /// that has neither excluded tag supplies unselectedColor, and selectedColor takes that
    /// system's alpha. For example, a start colour with alpha 0.8 gives a selected colour with
    /// alpha 0.8 instead of 0.43137255. If no eligible system exists, the defaults of white and the
    /// preset selected colour stay in place.
    /// </summary>
    void Start()
    {
        defaultLayer = LayerMask.NameToLayer("Default");
        hiddenLayer = LayerMask.NameToLayer("HiddenParticles");

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            // Particle systems tagged NonCogParticles or BonusParticles are skipped here and in
            // ParseIsAvailableCheck, so their layer and colour are never changed by this
            // component.
            if ( ! ps.CompareTag("NonCogParticles")
                && ! ps.CompareTag("BonusParticles") )
            {
                unselectedColor = ps.startColor;
                selectedColor.a = ps.startColor.a;
                break;
            }
        }
    }

    /// <summary>
    /// Available only when all four conditions hold: the Unlocked_Post_Cognition global is set, the
    /// bar is not in Default mode, the bar has a post-cognition action for this GameObject, and
    /// stage-two regression is not active. Failing any one returns false.
    /// </summary>
    protected override bool IsAvailable()
    {
		bool unlocked = PosScript.GetGlobalBool("Unlocked_Post_Cognition");
        // Caching the manager here is what ClickAction relies on, because ClickAction reads
        // rueInterface without fetching it again.
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
		if ( !unlocked
			|| rueInterface.CognitionBar.CurrentCognitionMode == CognitionMode.Default
			|| !rueInterface.CognitionBar.HasPostCognitionAction(this.gameObject) 
			|| rueInterface.CognitionBar.IsStageTwoRegression() ) { return false; }

		return true;
    }

    /// <summary>
    /// Reconciles the selection with the bar's mode and the shared static, then moves each eligible
    /// particle system to the Default or HiddenParticles layer and applies the selected or
    /// unselected colour.
    /// </summary>
    protected override void ParseIsAvailableCheck(bool isAvailable)
    {
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
        // Leaving PostCognition mode drops the selection for every listener of this type. Clicking
        // another cognition listener switches the mode, so the next pass here clears any
        // post-cognition pick.
        if (rueInterface != null && rueInterface.CognitionBar.CurrentCognitionMode != CognitionMode.PostCognition)
        {
            isSelected = false;
            selectedGameObject = null;
        }

        // Another instance may have taken the shared selection since this one was clicked; this
        // drops the stale local flag so only one object shows the selected colour.
        if (isSelected && selectedGameObject != this.gameObject)
        {
            isSelected = false;
        }

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();

        // Both branches apply the same colour rule and differ only in layer. Availability decides
        // visibility, and selection decides tint.
        if (isAvailable)
        {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = defaultLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
        else {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = hiddenLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
    }

    /// <summary>
    /// A click forces the bar into PostCognition mode and toggles this object's selection.
    /// Selecting overwrites the shared static; deselecting clears it only if it still points at
    /// this object, so another listener's newer selection is not wiped.
    /// </summary>
    protected override void ClickAction()
    {
        rueInterface.CognitionBar.CurrentCognitionMode = CognitionMode.PostCognition;
		isSelected = !isSelected;
        if (isSelected)
        {
            selectedGameObject = this.gameObject;
        }
        else if (selectedGameObject != null && selectedGameObject == this.gameObject)
        {
            selectedGameObject = null;
        }
    }
}

/// <summary>
/// Pre-cognition twin of the post-cognition listener. It checks the Unlocked_Pre_Cognition global
/// and HasPreCognitionAction, keeps its own static selection, and switches the bar to PreCognition
/// mode on click.
/// </summary>
[NodePath("Interfaces/Cognition/Pre-Cognition")]
[NodeBindAsComponent]
[FriendlyName("Pre-Cognition Listener")]
public class PosScriptCognition_PreCognitionListener : PosClickableObject, PosScriptEvent
{
	/// <summary>
	/// Separate from the post-cognition static, so each mode tracks its own single selection.
	/// Leaving PreCognition mode clears this one in ParseIsAvailableCheck.
	/// </summary>
	public static GameObject selectedGameObject;
	private static int defaultLayer;
	private static int hiddenLayer;
	
	private bool isSelected;
	/// <summary>
	/// Only the RGB is kept; Start overwrites the alpha with the particle system's own alpha, as in
	/// the other listeners.
	/// </summary>
	private Color selectedColor = new Color(0f, 0.368627f, 1f, 0.43137255f);
	private Color unselectedColor = Color.white;
    private IRueInterfaceManager rueInterface;
	
	public PosScriptCognition_PreCognitionListener() : base() {}

    void Start()
    {
        defaultLayer = LayerMask.NameToLayer("Default");
        hiddenLayer = LayerMask.NameToLayer("HiddenParticles");

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            if ( ! ps.CompareTag("NonCogParticles")
                && ! ps.CompareTag("BonusParticles") )
            {
                unselectedColor = ps.startColor;
                selectedColor.a = ps.startColor.a;
                break;
            }
        }
    }

    protected override bool IsAvailable()
    {
		// The unlock flag is read from a global each call, so setting it during play takes effect
		// on the next availability check.
		bool unlocked = PosScript.GetGlobalBool("Unlocked_Pre_Cognition");
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
		if ( !unlocked
			|| rueInterface.CognitionBar.CurrentCognitionMode == CognitionMode.Default
			|| !rueInterface.CognitionBar.HasPreCognitionAction(this.gameObject) 
			|| rueInterface.CognitionBar.IsStageTwoRegression() ) { return false; }

		return true;
    }

    protected override void ParseIsAvailableCheck(bool isAvailable)
    {
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
        // Any mode other than PreCognition, including Default, resets the selection here.
        if (rueInterface != null && rueInterface.CognitionBar.CurrentCognitionMode != CognitionMode.PreCognition)
        {
            isSelected = false;
            selectedGameObject = null;
        }

        if (isSelected && selectedGameObject != this.gameObject)
        {
            isSelected = false;
        }

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();

        if (isAvailable)
        {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = defaultLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
        else {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = hiddenLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
    }

    protected override void ClickAction()
    {
        // Switching the mode here is what clears the other listener types' selections on their
        // next ParseIsAvailableCheck.
        rueInterface.CognitionBar.CurrentCognitionMode = CognitionMode.PreCognition;
		isSelected = !isSelected;
        if (isSelected)
        {
            selectedGameObject = this.gameObject;
        }
        else if (selectedGameObject != null && selectedGameObject == this.gameObject)
        {
            selectedGameObject = null;
        }
    }
}

/// <summary>
/// Projection listener that allows several targets at once. Selections go into a shared list capped
/// at three, and availability depends on whether the bar has any projection action, with no check
/// for this specific object.
/// </summary>
[NodePath("Interfaces/Cognition/Projection")]
[NodeBindAsComponent]
[FriendlyName("Projection Listener")]
public class PosScriptCognition_ProjectionListener : PosClickableObject, PosScriptEvent
{
	/// <summary>
	/// Shared list of selected projection targets across all projection listeners. It is emptied
	/// whenever a check sees the bar outside Projection mode.
	/// </summary>
	public static List<GameObject> selectedGameObjects = new List<GameObject>();
	private static int defaultLayer;
	private static int hiddenLayer;

    private bool isSelected;
	private Color selectedColor = new Color(1f, 0.69411767f, 0.2901961f, 0.43137255f);
	private Color unselectedColor = Color.white;
    private IRueInterfaceManager rueInterface;
	
	public PosScriptCognition_ProjectionListener() : base() {}

    void Start()
    {
        defaultLayer = LayerMask.NameToLayer("Default");
        hiddenLayer = LayerMask.NameToLayer("HiddenParticles");

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            if ( ! ps.CompareTag("NonCogParticles")
                && ! ps.CompareTag("BonusParticles") )
            {
                unselectedColor = ps.startColor;
                selectedColor.a = ps.startColor.a;
                break;
            }
        }
    }

    protected override bool IsAvailable()
    {
		bool unlocked = PosScript.GetGlobalBool("Unlocked_Projection");
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
		// HasProjectionAction takes no GameObject, so every unlocked projection listener becomes
		// available or unavailable together.
		if ( !unlocked
			|| rueInterface.CognitionBar.CurrentCognitionMode == CognitionMode.Default
			|| !rueInterface.CognitionBar.HasProjectionAction()
			|| rueInterface.CognitionBar.IsStageTwoRegression() ) { return false; }

		return true;
    }

    protected override void ParseIsAvailableCheck(bool isAvailable)
    {
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (rueInterface != null && rueInterface.CognitionBar.CurrentCognitionMode != CognitionMode.Projection)
        {
            // Clearing the list and the local flag together keeps them consistent when the mode
            // changes away from Projection.
            selectedGameObjects.Clear();
            isSelected = false;
        }

        // Covers the list being cleared by another instance's check; this object then drops its
        // selected tint on this pass.
        if (isSelected && !selectedGameObjects.Contains(this.gameObject))
        {
            isSelected = false;
        }

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();

        if (isAvailable)
        {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = defaultLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
        else {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = hiddenLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
    }

    protected override void ClickAction()
    {
        // Example: with three objects selected, clicking a fourth, unselected one does nothing,
        // not even a mode switch. Clicking one of the three deselects it and leaves two, after
        // which a new object can be added.
        if (isSelected || selectedGameObjects.Count < 3) // only allowed to select 3 at a time
        {
            rueInterface.CognitionBar.CurrentCognitionMode = CognitionMode.Projection;
            isSelected = !isSelected;
            if (isSelected)
            {
                // An object is added only when its flag turns from false to true, so it is not
                // entered twice by its own clicks.
                selectedGameObjects.Add(this.gameObject);
            }
            else
            {
                selectedGameObjects.Remove(this.gameObject);
            }
        }
    }
}

/// <summary>
/// Regression listener with single selection. It requires the Unlocked_Regression global and
/// HasRegressionAction for this object, and it is unavailable during stage-two regression, when the
/// separate hover node becomes available instead.
/// </summary>
[NodePath("Interfaces/Cognition/Regression")]
[NodeBindAsComponent]
[FriendlyName("Regression Listener")]
public class PosScriptCognition_RegressionListener : PosClickableObject, PosScriptEvent
{
	/// <summary>
	/// Single shared regression selection, replaced on each new pick and cleared when the bar
	/// leaves Regression mode.
	/// </summary>
	public static GameObject selectedGameObject;
	private static int defaultLayer;
	private static int hiddenLayer;

    private bool isSelected;
	private Color selectedColor = new Color(1f, 0.69411767f, 0.2901961f, 0.43137255f);
	private Color unselectedColor = Color.white;
    private IRueInterfaceManager rueInterface;
	
	public PosScriptCognition_RegressionListener() : base() {}

    void Start()
    {
        defaultLayer = LayerMask.NameToLayer("Default");
        hiddenLayer = LayerMask.NameToLayer("HiddenParticles");

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            if ( ! ps.CompareTag("NonCogParticles")
                && ! ps.CompareTag("BonusParticles") )
            {
                unselectedColor = ps.startColor;
                // selectedColor keeps its preset RGB and takes the particle alpha, so the
                // highlight matches the transparency of the base effect.
                selectedColor.a = ps.startColor.a;
                
                break;
            }
        }
    }

    protected override bool IsAvailable()
    {
		bool unlocked = PosScript.GetGlobalBool("Unlocked_Regression");
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
		if ( !unlocked
			|| rueInterface.CognitionBar.CurrentCognitionMode == CognitionMode.Default
			|| !rueInterface.CognitionBar.HasRegressionAction(this.gameObject) 
			|| rueInterface.CognitionBar.IsStageTwoRegression() ) { return false; }

		return true;
    }

    protected override void ParseIsAvailableCheck(bool isAvailable)
    {
        rueInterface = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (rueInterface != null && rueInterface.CognitionBar.CurrentCognitionMode != CognitionMode.Regression)
        {
            isSelected = false;
            selectedGameObject = null;
        }

        if (isSelected && selectedGameObject != this.gameObject)
        {
            isSelected = false;
        }

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();

        if (isAvailable)
        {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = defaultLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
        else {
            foreach (ParticleSystem ps in particleSystems)
            {
                if ( ! ps.CompareTag("NonCogParticles")
                    && ! ps.CompareTag("BonusParticles") )
                {
                    ps.gameObject.layer = hiddenLayer;
                    ps.startColor = isSelected ? selectedColor : unselectedColor;
                }
            }
        }
    }

    protected override void ClickAction()
    {
        // The click path is the same as the other single-select listeners, except that it sets
        // Regression mode. It reads rueInterface as cached by IsAvailable or
        // ParseIsAvailableCheck.
        rueInterface.CognitionBar.CurrentCognitionMode = CognitionMode.Regression;
		isSelected = !isSelected;
        if (isSelected)
        {
            selectedGameObject = this.gameObject;
        }
        else if (selectedGameObject != null && selectedGameObject == this.gameObject)
        {
            selectedGameObject = null;
        }
    }
}

/// <summary>
/// Synchronous node that asks the bar to drop its default projection action; Out is always true.
/// </summary>
[NodePath("Interfaces/Cognition/Projection")]
[FriendlyName("Remove Default Projection Action")]
public class PosScriptCognition_RemoveDefaultProjectionAction : PosScriptLogic
{
	public PosScriptCognition_RemoveDefaultProjectionAction() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        interfacemanger.CognitionBar.RemoveDefaultProjectionAction();
	}
}

/// <summary>
/// Synchronous node that asks the bar to remove cognition effects, the counterpart of Set Cognition
/// Effects.
/// </summary>
[NodePath("Interfaces/Cognition")]
[FriendlyName("Remove Cognition Effects")]
public class PosScriptCognition_RemoveEffects : PosScriptLogic
{
	public PosScriptCognition_RemoveEffects() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        interfacemanger.CognitionBar.RemoveEffects();
	}
}

/// <summary>
/// Removes the post-cognition action registered for the given GameObject; the object is passed
/// through unchanged.
/// </summary>
[NodePath("Interfaces/Cognition/Post-Cognition")]
[FriendlyName("Remove Post-Cognition Action")]
public class PosScriptCognition_RemovePostCognition : PosScriptLogic
{
	public PosScriptCognition_RemovePostCognition() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In(GameObject gameObject)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
		
        interfacemanger.CognitionBar.RemovePostCognitionAction(gameObject);
	}
}

/// <summary>
/// Removes the pre-cognition action for the given GameObject, mirroring the post-cognition removal
/// node.
/// </summary>
[NodePath("Interfaces/Cognition/Pre-Cognition")]
[FriendlyName("Remove Pre-Cognition Action")]
public class PosScriptCognition_RemovePreCognition : PosScriptLogic
{
	public PosScriptCognition_RemovePreCognition() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In(GameObject gameObject)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
		
        interfacemanger.CognitionBar.RemovePreCognitionAction(gameObject);
	}
}

/// <summary>
/// Removes a projection action keyed by three GameObjects, which are passed to the bar in the same
/// order they arrive.
/// </summary>
[NodePath("Interfaces/Cognition/Projection")]
[FriendlyName("Remove Projection Action")]
public class PosScriptCognition_RemoveProjection : PosScriptLogic
{
	public PosScriptCognition_RemoveProjection() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
		
        interfacemanger.CognitionBar.RemoveProjectionAction(gameObject1, gameObject2, gameObject3);
	}
}

/// <summary>
/// Removes the regression actions tied to the given GameObject; it is a logged no-op when the
/// interface manager is missing.
/// </summary>
[NodePath("Interfaces/Cognition/Regression")]
[FriendlyName("Remove Regression Actions")]
public class PosScriptCognition_RemoveRegression : PosScriptLogic
{
	public PosScriptCognition_RemoveRegression() {}
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In(GameObject gameObject)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
		
        interfacemanger.CognitionBar.RemoveRegressionActions(gameObject);
	}
}

/// <summary>
/// Registers this node's Triggered event with the bar as the default projection action, wrapped in
/// an IAction the bar can fire later.
/// </summary>
[NodePath("Interfaces/Cognition/Projection")]
[FriendlyName("Set Default Projection Action")]
public class PosScriptCognition_SetDefaultProjectionAction : PosScriptLogic
{
	public PosScriptCognition_SetDefaultProjectionAction() {}
	
	public event System.EventHandler Triggered;
	public void In()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        // With no subscribers, null is registered instead of an action, so the bar receives no
        // callback.
        IAction triggerAction = null;
        if (Triggered != null)
        {
        	// The delegate is captured now. Handlers added to Triggered after In runs are not
        	// called by this action, and In must be called again to register them.
        	triggerAction = new Action(this, Triggered); 
        }
        
        interfacemanger.CognitionBar.SetDefaultProjectionAction(triggerAction);
	}
	
	/// <summary>
	/// Adapter from IAction to the captured delegate. Trigger raises it with the owning node as
	/// sender and null args.
	/// </summary>
	internal class Action : IAction
	{
		protected PosScriptCognition_SetDefaultProjectionAction parent;
        private System.EventHandler eventHandler;

        public Action(PosScriptCognition_SetDefaultProjectionAction parent, System.EventHandler eventHandler)
		{
            this.parent = parent;
            this.eventHandler = eventHandler;
		}
		
		/// <summary>
		/// Neither name property is assigned in this class, so both read null unless a derived
		/// class sets them through the protected setters.
		/// </summary>
		public string Name { get; protected set; }
		
		public string ScriptName { get; protected set; }
		
		/// <summary>
		/// The null check covers a null delegate passed to the constructor; In never does that, but
		/// other callers could.
		/// </summary>
		public void Trigger() {
            if (eventHandler != null)
            {
                eventHandler(this.parent, null);
			}
		}
	}
}

/// <summary>
/// Registers a pair of actions with the bar, one raising Triggered and one raising Canceled on this
/// node.
/// </summary>
[NodePath("Interfaces/Cognition")]
[FriendlyName("Set Cognition Effects")]
public class PosScriptCognition_SetEffects : PosScriptLogic
{
	public PosScriptCognition_SetEffects() {}
	
	public event System.EventHandler Triggered;
	public event System.EventHandler Canceled;
	
	public void In()
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        } 
        
        // Both actions are always created, even when neither event has subscribers, because they
        // look up the events only when fired.
        interfacemanger.CognitionBar.SetEffects(new TriggeredAction(this, ""), new CanceledAction(this, ""));
	}
	
	/// <summary>
	/// Unlike the Set*Action nodes, this action reads the parent's Triggered field at fire time, so
	/// handlers added after In still run.
	/// </summary>
	internal class TriggeredAction : IAction
	{
		protected PosScriptCognition_SetEffects parent;
		
		public TriggeredAction(PosScriptCognition_SetEffects parent, string name)
		{
			this.parent = parent;
			this.Name = name;
		}
		
		public string Name { get; protected set; }
		
		/// <summary>
		/// ScriptName mirrors Name, which is fixed at construction.
		/// </summary>
		public string ScriptName { get { return Name; } }
		
		public void Trigger() {
			
			// The parent's event is read twice, once for the null check and once for the call.
			if (parent.Triggered != null)
            {
                parent.Triggered(this.parent, null);
			}
		}
	}
	
	/// <summary>
	/// Same late-binding pattern as TriggeredAction, but it raises the parent's Canceled event.
	/// </summary>
	internal class CanceledAction : IAction
	{
		protected PosScriptCognition_SetEffects parent;

		public CanceledAction(PosScriptCognition_SetEffects parent, string name)
		{
			this.parent = parent;
			this.Name = name;
		}
		
		public string Name { get; protected set; }
		
		public string ScriptName { get { return Name; } }
		
		public void Trigger() {
			
			if (parent.Canceled != null)
            {
                parent.Canceled(this.parent, null);
			}
		}
	}
}

/// <summary>
/// Registers a post-cognition action for a GameObject. When fired, the action raises this node's
/// Triggered event; this is what HasPostCognitionAction in the listener can then report.
/// </summary>
[NodePath("Interfaces/Cognition/Post-Cognition")]
[FriendlyName("Set Post-Cognition Action")]
public class PosScriptCognition_SetPostCognition : PosScriptLogic
{
	public PosScriptCognition_SetPostCognition() {}
	
	public event System.EventHandler Triggered;
	public void In(GameObject gameObject)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        // With no subscribers at call time, the bar is given a null action for this GameObject.
        IAction triggerAction = null;
        if (Triggered != null)
        {
        	// The current handler list is captured here, so later subscriptions are not seen by
        	// this action.
        	triggerAction = new Action(this, Triggered); 
        }
        
        interfacemanger.CognitionBar.SetPostCognitionAction(gameObject, triggerAction);
	}
	
	/// <summary>
	/// Same adapter shape as the default-projection action. It holds the parent as sender and the
	/// delegate captured at registration.
	/// </summary>
	internal class Action : IAction
	{
		protected PosScriptCognition_SetPostCognition parent;
        private System.EventHandler eventHandler;

        public Action(PosScriptCognition_SetPostCognition parent, System.EventHandler eventHandler)
        {
            this.parent = parent;
            this.eventHandler = eventHandler;
        }
		
		public string Name { get; protected set; }
		
		public string ScriptName { get; protected set; }
		
		public void Trigger() {
			
			if (eventHandler != null)
			{
                eventHandler(this.parent, null);
			}
		}
	}
}

/// <summary>
/// Registers a pre-cognition action for a GameObject in the same way as the post-cognition node,
/// capturing Triggered at the time In is called.
/// </summary>
[NodePath("Interfaces/Cognition/Pre-Cognition")]
[FriendlyName("Set Pre-Cognition Action")]
public class PosScriptCognition_SetPreCognition : PosScriptLogic
{
	public PosScriptCognition_SetPreCognition() {}
	
	public event System.EventHandler Triggered;
	public void In(GameObject gameObject)
	{
        IRueInterfaceManager interfacemanger = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfacemanger == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        IAction triggerAction = null;
        if (Triggered != null)
        {
        	triggerAction = new Action(this, Triggered); 
        }
        
        // The GameObject is the key that HasPreCognitionAction and RemovePreCognitionAction take
        // for the same object.
        interfacemanger.CognitionBar.SetPreCognitionAction(gameObject, triggerAction);
	}
	
	internal class Action : IAction
	{
		protected PosScriptCognition_SetPreCognition parent;
        private System.EventHandler eventHandler;

        public Action(PosScriptCognition_SetPreCognition parent, System.EventHandler eventHandler)
        {
            this.parent = parent;
            this.eventHandler = eventHandler;
        }
		
		public string Name { get; protected set; }
		
		public string ScriptName { get; protected set; }
		
		/// <summary>
		/// Raises the captured handlers with the parent node as sender and null args; with a null
		/// delegate nothing runs.
		/// </summary>
		public void Trigger() {
			
			if (eventHandler != null)
			{
                eventHandler.Invoke(this.parent, null);
			}
		}
	}
}
