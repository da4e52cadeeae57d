/*
 * Animates a panel with up to three independent effects: a move between two anchor positions, a
 * CanvasGroup fade, and a LayoutElement height change. Each effect has a timer that runs forward
 * when showing and backward when hiding. SetTransitionState enables the configured effects and
 * resolves any unassigned curve, duration or multiplier by GameObject name. The Set* methods then
 * set a direction and a running flag that Update consumes each frame, evaluating the curve at
 * elapsed time over total time. An effect stops once its timer passes either end, and finished
 * hides of move or fade deactivate the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI2TransitionFadeMoveResize : GUI2Transition
{
    [Space]
    public bool useMove;
    public bool isSelected;
    public bool isMoving;
    public VariableAnimationCurve moveCurve;
    public string moveCurveName;
    public float currentMoveTime;
    public VariableFloat totalMoveTime;
    public string totalMoveTimeName;
    public RectTransform menuObj;
    public RectTransform positionOff;
    public RectTransform positionOn;

    [Space]
    public bool useFade;
    public bool isVisible = true;
    public bool isFading;
    public VariableAnimationCurve fadeCurve;
    public string fadeCurveName;
    /// <summary>
    /// The fade and resize timers start at 2 rather than 0, so a first hide counts down from 2, and
    /// its t is 2 divided by the total time.
    /// </summary>
    public float currentFadeTime = 2;
    public VariableFloat totalFadeTime;
    public string totalFadeTimeName;
    public CanvasGroup canvasGroup;
    public VariableFloat fadeOutSpeedMultiplier;
    public string fadeOutSpeedMultiplierName;

    [Space]
    public bool useResize;
    public bool isOpen = true;
    public bool isResizing;
    public VariableAnimationCurve resizeCurve;
    public string resizeCurveName;
    public float currentResizeTime = 2;
    public VariableFloat totalResizeTime;
    public string totalResizeTimeName;
    public LayoutElement panelObj;
    public VariableFloat closeSpeedMultiplier;
    public string closeSpeedMultiplierName;
    public float menuHeight = 1000;
    public bool usePreferedHeight = true;
    public bool useMinHeight;
    
	// Use this for initialization
	protected override void Start ()
    {
	}

    // Update is called once per frame
    protected override void Update() {
        if (isMoving)
        {
            if (isSelected)
            {
                // isSelected sets the direction: time grows while showing and shrinks while
                // hiding.
                currentMoveTime += Time.deltaTime;
            } else {
                currentMoveTime -= Time.deltaTime;
            }

            // t is the fraction of totalMoveTime elapsed, and LerpUnclamped lets curve values
            // outside 0..1 overshoot the two positions. With a total of 0.5 s and 0.25 s elapsed,
            // t is 0.5, and the curve's value at 0.5 sets the blend.
            float t = currentMoveTime / totalMoveTime.value;
            
            menuObj.anchoredPosition3D = Vector3.LerpUnclamped(
                        positionOff.anchoredPosition3D,
                        positionOn.anchoredPosition3D,
                        moveCurve.value.Evaluate(t));

            // The timer is not clamped, so the last frame can land slightly past either end before
            // the effect stops.
            if ((isSelected && currentMoveTime > totalMoveTime.value) || (! isSelected && currentMoveTime < 0))
            {
                isMoving = false;
                
                if (! isSelected)
                {
                    // Only a finished hide deactivates the object, which also stops its Update.
                    gameObject.SetActive(false);
                }
            }
        }
        
        if (isFading)
        {
            float multiplier = 1;
            if (! isVisible)
            {
                // Hiding runs at fadeOutSpeedMultiplier times normal speed. With a multiplier of 2
                // and a total of 1 s, a fade out starting from 1 s drops below 0 after about 0.5
                // s.
                multiplier = fadeOutSpeedMultiplier.value;
            }

            if (isVisible)
            {
                currentFadeTime += Time.deltaTime * multiplier;
            }
            else
            {
                currentFadeTime -= Time.deltaTime * multiplier;
            }


            float t = currentFadeTime / totalFadeTime.value;

            canvasGroup.alpha = fadeCurve.value.Evaluate(t);

            if ((isVisible  && currentFadeTime > totalFadeTime.value) || 
                     (! isVisible && currentFadeTime < 0))
            {
                isFading = false;

                if (! isVisible)
                {
                    gameObject.SetActive(false);
                }
            }
        }
        
        if (isResizing)
        {
            float multiplier = 1;
            if (! isOpen)
            {
                // closeSpeedMultiplier does for closing what fadeOutSpeedMultiplier does for
                // fading out.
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

            if (useMinHeight)
            {
                // The curve value scales menuHeight: a value of 0.5 with menuHeight 1000 gives a
                // height of 500. Min and preferred height can be driven together.
                panelObj.minHeight = resizeCurve.value.Evaluate(t) * menuHeight;
            }
            if (usePreferedHeight)
            {
                panelObj.preferredHeight = resizeCurve.value.Evaluate(t) * menuHeight;
            }

            if ((isOpen  && currentResizeTime > totalResizeTime.value) || 
                     (! isOpen && currentResizeTime < 0))
            {
                // Unlike move and fade, a finished resize never deactivates the object.
                isResizing = false;
            }
        }
    }
    
    public void SetMove(bool inState)
    {
        // A show that starts from the unselected state snaps to positionOff first, so the move
        // begins at the off position. Showing while already selected continues from the current
        // time instead.
        if (inState && ! isSelected){
            menuObj.anchoredPosition3D = positionOff.anchoredPosition3D;
            gameObject.SetActive(true);
        }
        if (canvasGroup != null){
            // Raycasts are blocked only while shown, so a panel on its way out no longer takes
            // clicks.
            canvasGroup.blocksRaycasts = inState;    
        }
        
        isSelected = inState;
        isMoving = true;
    }
    
    public void SetOpen(bool inState)
    {
        isOpen = inState;
        isResizing = true;
    }
    
    /// <summary>
    /// Drives resize and fade together from one state and leaves the move state untouched.
    /// </summary>
    public void SetOpenVisbility(bool inState)
    {
        if (inState && ! isVisible){
            gameObject.SetActive(true);
        }
        if (canvasGroup != null){
            canvasGroup.blocksRaycasts = inState;    
        }

        isOpen = inState;
        isResizing = true;

        isVisible = inState;
        isFading = true;
    }
    
    public void SetVisibility(bool inState)
    {
        if (inState && ! isVisible){
            gameObject.SetActive(true);
        }
        if (canvasGroup != null){
            canvasGroup.blocksRaycasts = inState;
        }

        // Also writes isSelected, which is the flag SetMove checks before snapping to positionOff.
        isSelected = inState;

        isVisible = inState;
        isFading = true;
    }

    public override void SetTransitionState(bool inState)
    {
        if (useMove){
            if (moveCurve == null){
                // GameObject.Find runs only while the reference is unassigned; the result is kept
                // in the field for later calls.
                moveCurve = GameObject.Find(moveCurveName).GetComponent<VariableAnimationCurve>();
            }
            if (totalMoveTime == null){
                totalMoveTime = GameObject.Find(totalMoveTimeName).GetComponent<VariableFloat>();
            }
            // SetMove runs before SetVisibility. Because SetVisibility also sets isSelected, the
            // opposite order would make a show skip the snap to positionOff.
            SetMove(inState);
        }
        if (useFade){
            if (fadeCurve == null){
                fadeCurve = GameObject.Find(fadeCurveName).GetComponent<VariableAnimationCurve>();
            }
            if (totalFadeTime == null){
                totalFadeTime = GameObject.Find(totalFadeTimeName).GetComponent<VariableFloat>();
            }
            if (fadeOutSpeedMultiplier == null){
                fadeOutSpeedMultiplier = GameObject.Find(fadeOutSpeedMultiplierName).GetComponent<VariableFloat>();
            }
            SetVisibility(inState);
        }
        if (useResize){
            if (resizeCurve == null){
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
