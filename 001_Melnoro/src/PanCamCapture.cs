/*
 * Sweeps the camera's local rotation over a grid from minRotation to maxRotation in steps of
 * increment, and saves a screenshot at each grid point. LateUpdate starts the sweep on the capture
 * key and keeps calling CapturePanCam each frame while capturingStarted is true. Each call takes
 * at most one yaw step, using capturingStage as a small state machine.
 */
using UnityEngine;
using System.Collections;
using System;

public class PanCamCapture : MonoBehaviour
{
    public string camName;
    public string captureKey = "k";
    public Vector2 minRotation;
    public Vector2 maxRotation;
    public Vector2 increment;
    private bool capturingStarted = false;
    /// <summary>
    /// 0 means idle, 1 starts the next pitch row, 2 shoots and steps yaw, and 3 ends the sweep.
    /// </summary>
    private int capturingStage = 0;
    private float x;
    private float y;

    public string ScreenShotName()
    {
        // With x 10 and y 20, the name reads camName_PanCam_10_20_ followed by the timestamp and
        // .png, under Application.dataPath.
        return string.Format("{0}/" + camName + "_PanCam_" + x.ToString() + "_" + y.ToString() + "_{1}.png",
                             Application.dataPath,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void CapturePanCam()
    {
        if (!capturingStarted) {

            transform.localRotation = Quaternion.Euler(minRotation.x, minRotation.y, 0);

            capturingStarted = true;
            capturingStage = 1;
            x = minRotation.x;
        }
            

        if (capturingStage == 1) {

            // The bound is inclusive: min 0, max 20 and increment 10 give rows at 0, 10 and 20.
            if (x <= maxRotation.x) {

                y = minRotation.y;
                transform.localRotation = Quaternion.Euler(x, y, 0);
                capturingStage = 2;
            }
            else {
                capturingStage = 3;
            }
        }

        if (capturingStage == 2) {

            if (y <= maxRotation.y) {

                // The shot is taken at end of frame, at the rotation set here for the current yaw step.
                transform.localRotation = Quaternion.Euler(x, y, 0);
                StartCoroutine(TakeHiResShot());
                // The coroutine builds its filename before its first yield, so the name uses y
                // from before this step.
                y += increment.y;


            }
            else {

                capturingStage = 1;
                // The stage 1 block has already run in this call, so the next row begins on the
                // next LateUpdate.
                x += increment.x;
            }
        }

        if (capturingStage == 3) {

            capturingStarted = false;
            capturingStage = 0;
            }

        
    }

    public IEnumerator TakeHiResShot()
    {
        string filename = ScreenShotName();

        // Waiting until end of frame lets the capture show the rotation set during this frame.
        yield return new WaitForEndOfFrame();

        PosGuiLayers.TakeThumbnailedScreenshot(filename, 1f);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));

        Debug.Log("Took screenshot to and capture value is true");
    }

    void LateUpdate()
    {

        if (Input.GetKeyDown(captureKey) || capturingStarted) {

            CapturePanCam();
        }
    }
}
