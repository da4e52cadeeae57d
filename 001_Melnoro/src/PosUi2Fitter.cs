using UnityEngine;
using System;
using Melnoro.Ui;

/// Summary: Fitter for fitting the GUI onto the scene, regardless of the resolution.
public class PosUi2Fitter : MonoBehaviour, IFitter
{
    /// <summary>
    /// Single shared instance returned by Create.
    /// </summary>
    private static PosUi2Fitter posUI2Fitter = null;

    // Fit GUI to the game scene so it doesn't go covering menubar and bottombar.
    private Rect guiRect = new Rect(0.0f,0.0f,1920.0f,1080.0f);
    // For fitting our GUI depending on resolution difference.
    private float xScaleFactor = 1.0f;
    private float yScaleFactor = 1.0f;

    // 9.05.2014 added scaleFactor to keep text and pins the same height and widht respect GUI width and height
    // scale factor will be greater scaleFactor the smaller the device is.
    // scaleFactor changes only when resolution is changed
    // vertical fitting works in the smaller targetResolution orientation
    // horizontal fitting works in the greater targetResoluton orientation.
    private float scaleFactor = 1.0f;

    // Notify others that the GUI resolution has changed, some things may need to be moved away.
    private bool resolutionChanged = false;

    // For debugging and presenting purposes, we can disable POS feature to give a clean view of the game. Ctrl+`
    private bool isHidingGUI = false;

    public static PosUi2Fitter Create()
    {
        if (posUI2Fitter == null) {
            posUI2Fitter = PosGuiLayers.CreateGUILayer<PosUi2Fitter>("POS UI Fitter");
        }
        return posUI2Fitter;
    }

    public void OnGUI()
    {
        // Put the Fitter infront of other GUI elements.
        GUI.depth = -100;

        resolutionChanged = false;
        Vector2 current = new Vector2(Screen.width, Screen.height);

        // Check for resolution change
        if (!(current.Equals(PosUiFitter.currentResolution))) {
            // Example: a 1280x720 screen against a 1920x1080 target gives 0.667 on both axes.
            xScaleFactor = Screen.width / PosUiFitter.targetResolution.x;
            yScaleFactor = Screen.height / PosUiFitter.targetResolution.y;
            if (PosUiFitter.fitGUIOnScene) {
                // Fit to the scene, resize on the smallest difference to keep
                // things proper. (this can get pretttty complicated looking for nerds)
                float loc_resize_ratio = PosUiFitter.targetResolution.x * yScaleFactor;
                float size_resize_ratio = PosUiFitter.targetResolution.y * yScaleFactor;
                // The height-based size is used unless the width is the tighter axis and that size
                // would overflow the screen; then the width-based factor is used.
                if(xScaleFactor < yScaleFactor) {
                    if(loc_resize_ratio > Screen.width || size_resize_ratio > Screen.height) {
                        loc_resize_ratio = PosUiFitter.targetResolution.x * xScaleFactor;
                        size_resize_ratio = PosUiFitter.targetResolution.y * xScaleFactor;
                    }
                }

                // The fitted area is centered, leaving equal bars on both sides of the overflowing
                // axis. E.g. 1920x1200 against 1920x1080 gives a 1920x1080 area at y = 60.
                guiRect = new Rect(
                        (Screen.width - loc_resize_ratio) / 2,
                        (Screen.height - size_resize_ratio) / 2,
                        loc_resize_ratio, size_resize_ratio);
                // After fitting, both factors are equal because the area keeps the target aspect
                // ratio.
                xScaleFactor = loc_resize_ratio / PosUiFitter.targetResolution.x;
                yScaleFactor = size_resize_ratio / PosUiFitter.targetResolution.y;
            } else {
                // Use the entire screen.
                guiRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            }

            // 9.05.2014 addition of scale factor

            //to keep GUI the same height and width to bottomBar (to cover all the event area)

            float exceedScaleFactor = yScaleFactor;
            float defaultScaleFactor = xScaleFactor;

            // the factor farther from 1 becomes the default one
            if (Mathf.Abs(yScaleFactor - 1) > Mathf.Abs(xScaleFactor - 1)) {
                exceedScaleFactor = xScaleFactor;
                defaultScaleFactor = yScaleFactor;
            }

            // Compares the new screen resolution, which is stored only below.
            if (current.x > PosUiFitter.targetResolution.x &&
                    current.y > PosUiFitter.targetResolution.y)  {
                // smaller device case
                scaleFactor = defaultScaleFactor;
            } else {
                //biger device
                scaleFactor = exceedScaleFactor;
            }
            //end 9.05.2014

            PosUiFitter.SetCurrentResolution(current);
            // True only for the OnGUI pass in which the change was detected; the next pass clears
            // it.
            resolutionChanged = true;
        }

        // Do a tilde press event to disable POS UI features like GUI & Cursor to disable for presentation purposes
        if ( (Event.current != null) && (Event.current.control) &&
                Event.current.type == EventType.KeyDown &&
                Event.current.keyCode == KeyCode.BackQuote) {
            isHidingGUI = !isHidingGUI;
            Event.current.Use();

            // All children of "Gameplay" except this fitter are toggled, so the fitter stays
            // active and can undo the hiding.
            GameObject gameplay = GameObject.Find("Gameplay");
            if (gameplay != null) {
                foreach (Transform child in gameplay.transform) {
                    if (child.gameObject != gameplay && child.gameObject != this.gameObject)
                        PosUnityHelper.SetActive(child.gameObject, !isHidingGUI);
                }
            }
        }
    }

    public bool IsResolutionChanged()
    {
        return resolutionChanged;
    }

    public Rect GetGUIRect()
    {
        CheckResolution();
        return guiRect;
    }

    public float GetXScaleFactor()
    {
        CheckResolution();
        return xScaleFactor;
    }

    public float GetYScaleFactor()
    {
        CheckResolution();
        return yScaleFactor;
    }

    // 9.05.2014
    public float GetScaleFactor()
    {
        CheckResolution();
        return scaleFactor;
    }
    // 9.05.2014

    private void CheckResolution()
    {
        // A zero or unset stored resolution forces a fit immediately, so getters return valid
        // values even before the first OnGUI.
        if (PosUiFitter.currentResolution.x *
                PosUiFitter.currentResolution.y <= 0.0f) {
            OnGUI();
        }
    }
}
