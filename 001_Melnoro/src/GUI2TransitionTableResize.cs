/*
 * Animates a layout group's padding and spacing between zero and their configured values with a
 * curve. Time runs up while opening and down while closing, and closing is scaled by
 * closeSpeedMultiplier. SetTransitionState resolves any unassigned curve, duration and multiplier
 * by GameObject name before starting. Update then writes curve value times target each frame until
 * the timer passes an end.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI2TransitionTableResize : GUI2Transition
{
    [Space]
    public bool useVerticalScaling;
    public bool isOpen = true;
    public bool isResizing;
    public VariableAnimationCurve resizeCurve;
    public string resizeCurveName;
    /// <summary>
    /// Starts at 2, so the first close counts down from 2 whatever totalResizeTime is.
    /// </summary>
    public float currentResizeTime = 2;
    public VariableFloat totalResizeTime;
    public string totalResizeTimeName;
    public HorizontalOrVerticalLayoutGroup layoutObj;
    public VariableFloat closeSpeedMultiplier;
    public string closeSpeedMultiplierName;
    public bool usePadding;
    /// <summary>
    /// Target padding at full open. layoutObj.padding is overwritten every frame, so the open
    /// values live here instead.
    /// </summary>
    public RectOffset padding;
    public bool useSpacing;
    public float spacing;
    
	// Use this for initialization
	protected override void Start ()
    {
	}
    
    // Update is called once per frame
    protected override void Update() {
        if (isResizing)
        {
            float multiplier = 1;
            if (! isOpen)
            {
                multiplier = closeSpeedMultiplier.value;
            }
        
            if (isOpen)
            {
                currentResizeTime += Time.deltaTime * multiplier;
            }
            else
            {
                currentResizeTime -= Time.deltaTime * multiplier;
            }
        
            float t = currentResizeTime / totalResizeTime.value;
            
            if (usePadding)
            {
                // Casting to int truncates: a curve value of 0.5 with left 15 gives 7.5, stored as
                // 7.
                layoutObj.padding.left = (int)(resizeCurve.value.Evaluate(t) * padding.left);
                layoutObj.padding.right = (int)(resizeCurve.value.Evaluate(t) * padding.right);
                layoutObj.padding.top = (int)(resizeCurve.value.Evaluate(t) * padding.top);
                layoutObj.padding.bottom = (int)(resizeCurve.value.Evaluate(t) * padding.bottom);
            }
            if (useSpacing)
            {
                // Spacing is truncated to a whole number in the same way.
                layoutObj.spacing = (int)(resizeCurve.value.Evaluate(t) * spacing);
            }
        
            if ((isOpen  && currentResizeTime > totalResizeTime.value) ||
                     (! isOpen && currentResizeTime < 0))
            {
                isResizing = false;
            }
        }
    }
    
    public void SetOpen(bool inState)
    {
        isOpen = inState;
        isResizing = true;
    }
    
    public override void SetTransitionState(bool inState)
    {
        if (useVerticalScaling){
            if (resizeCurve == null){
                // Each lookup runs only while its field is unassigned, and the result is kept for
                // later calls.
                resizeCurve = GameObject.Find(resizeCurveName).GetComponent<VariableAnimationCurve>();
            }
            if (totalResizeTime == null){
                totalResizeTime = GameObject.Find(totalResizeTimeName).GetComponent<VariableFloat>();
            }
            if (closeSpeedMultiplier == null){
                closeSpeedMultiplier = GameObject.Find(closeSpeedMultiplierName).GetComponent<VariableFloat>();
            }
            SetOpen(inState);
        }
    }
}
