using UnityEngine;

/// <summary>
/// Adjust the camera's vanishing point based upon a target 
/// which usually the player.  This makes the player appear
/// to travel toward the vanishing point to make the environment
/// pseudo 3D.   The Unity camera has been modified to support
/// perspective off center and the Unity camera with associated
/// PanCamera scripts has three main elements.  These are:
/// Outer window - this ensures the rendered client area has the
///     proper dimensions so that verticle and horizonal scaling
///     is accurate.  Because of the smart phones are become more
///     popular this gate has become more and more important.  We
///     are now supporting gates that are created using Gimp that
///     have special file names to support this.  Look for the
///     create gates within the GimpHelpers menu.
/// Inner window - this window determines the art used to crop the
///     scene.  The inner gate and its relationship with the outer
///     gate determines the FOV used for the scene.
/// Vanishing Logic - this ajdusts the vanishing point within the
///     inner gate to points on the screen to make the inner gate
///     appears to move.  This makes the player appear to go down 
///     a hallway when the inner gate morphs due to vanishing point
///     change.
/// Each camera has an associated camera setting .prefab file in
/// the Assets/Prefabs/Cams folder.  There you have control over
/// things like look via maximum gate movements and tracking logic.
/// This make it easy to track a single frame to smooth camera
/// behavior between various pan cams.
/// </summary>

[AddComponentMenu("Harbor Games/Common/PanCamera")]
public class PanCamera : MonoBehaviour {

    // Amount in percentage of the remaining distance that the vanishing point will dampen the camera offset.  Higher number means more dampening, which makes it lag behind the player more.
    public float dampPercentage;

    // Max speed that the gate can move across the screen
    public float speedMultiplier = 0.5f;
    public float minSpeed = 0.005f;
    public float maxSpeed = 0.05f;
    public float leftX = 5;
    public float rightX = -6;
    public float bottomY = 15;
    public float topY = -15;
    public float xMinOffset = -.05f;
    public float xMaxOffset = .05f;
    public float yMinOffset = -.05f;
    public float yMaxOffset = .05f;
    public bool trackHorizontally = true;
    public bool trackVertically = false;

    public float zoomFactor = 2f;
    public float maxZoom = 13.3f;
    public float minZoom;
    // target gameObject
    public GameObject target;

    // offset from target's x,y,z coordinate
    public float targetXOffset = 0;
    public float targetYOffset = 0;

    // Camera
    public Camera cam;
    public bool manualControl = false;
    public bool zoom = false;
    public bool trackFOV = false;
    public float fov;
    public float currentXOffset;
    public float currentYOffset;

    // Default values on prefab to restore state when manual control is turned off
    [HideInInspector]
    public float speedMultiplierDefault;
    [HideInInspector]
    public float minSpeedDefault;
    [HideInInspector]
    public float maxSpeedDefault;

    // Gate data members
    // Max gate is of form BLAH_NNN_NNN.png
    private float originalFOV;
    private bool useGate = false;
    private GameObject outerGate;
    private Vector2 outerGateDim;
    private GameObject innerGate;
    private Vector2 innerGateDim;
    private Vector2 originalGatePosition; // in meters
    public float gateMaxHeight = .00125f;    // 20 pixels

    public bool trackGateVertically = false;
    public float gateYMinOffset = -.05f;
    public float gateYMaxOffset = .05f;
    Vector2 lastScreenDim;
    /// <summary>
    /// Ratio of screen aspect to outer gate aspect; multiplies fov so the outer gate fills the
    /// screen.
    /// </summary>
    float fovRatio = 1f; // UI 16:9 is relative base used
    
    bool warned = false;

    public void Start () {

        if(cam == null)
            cam = this.gameObject.GetComponent<Camera>();
        if (cam == null)
            cam = Camera.main;

        // Overrides the projection with the letterbox target aspect before fov is read.
        var letterbox = cam.GetComponent<LetterboxCamera>();
        if (!cam.orthographic && letterbox != null)
        {
            cam.projectionMatrix = Matrix4x4.Perspective(cam.fieldOfView, letterbox.targetAspect, cam.nearClipPlane, cam.farClipPlane);
        }

        fov = cam.fieldOfView;
        originalFOV = cam.fieldOfView;

        // Get the default values for restore
        speedMultiplierDefault = speedMultiplier;
        minSpeedDefault = minSpeed;
        maxSpeedDefault = maxSpeed;



        //Gate location:
        //gameObject->Parent is set to cameraName
        //  it's parent is set to Works
        Transform gatePivot = gameObject.transform.parent.Find("GatePivot");
        if (null != gatePivot) {
            Transform gateOffset = gatePivot.Find("GateOffset");
            if (null != gateOffset && PosUnityHelper.GetChildCount(gateOffset) == 2) {
                outerGate = gateOffset.GetChild(0).gameObject;
                outerGateDim = GetDim(outerGate);
                innerGate = gateOffset.GetChild(1).gameObject;
                innerGateDim = GetDim(innerGate);

                // The gate with the wider width-to-height ratio becomes the inner gate, regardless
                // of child order.
                if ((outerGateDim.x / outerGateDim.y) > (innerGateDim.x / innerGateDim.y)) {
                    GameObject temp = outerGate;
                    outerGate = innerGate;
                    innerGate = temp;
                    Vector2 dim = outerGateDim;
                    outerGateDim = innerGateDim;
                    innerGateDim = dim;
                }

                // Stored before any vertical syncing moves the inner gate.
                originalGatePosition = innerGate.transform.localPosition;
                useGate = true;
                UpdateGate();
            }
        }

        // We are supporting menu cameras that are not tracking the player
        if (target == null)
        {
            target = PosGuiLayers.FindPlayer();
        }

        if (target != null)
        {
            // Applied once with the inspector offsets, then again after tracking offsets are
            // computed.
            SetVanishingPoint(cam, new Vector2(currentXOffset, currentYOffset));
           
            if (!manualControl)
            {
                if (trackHorizontally)
                    currentXOffset = Mathf.Clamp(getXOffset(), xMinOffset, xMaxOffset);
                if (trackVertically)
                {
                    currentYOffset = Mathf.Clamp(getYOffset(), yMinOffset, yMaxOffset);
                    SyncGateToYOffset();
                }
                SetVanishingPoint(cam, new Vector2(currentXOffset, currentYOffset));
            }
        }
    }

    private void SyncGateToYOffset() {
        if (trackGateVertically) {
            // Maps currentYOffset linearly from [gateYMinOffset, gateYMaxOffset] to
            // [-gateMaxHeight, gateMaxHeight], then negates. With defaults, offset 0.05 gives
            // 0.00125, stored as -0.00125.
            float workingY = ((currentYOffset - gateYMinOffset) * (2.0f * gateMaxHeight)
                         / (gateYMaxOffset - gateYMinOffset)) - gateMaxHeight;
            workingY = -Mathf.Clamp(workingY, -gateMaxHeight, gateMaxHeight);

            innerGate.transform.localPosition = new Vector3(innerGate.transform.localPosition.x, workingY, innerGate.transform.localPosition.z);
        }
    }

    private Vector2 GetDim(GameObject gate) {
        // Expects names ending in _width_height, e.g. Gate_1920_1080 gives (1920, 1080); other
        // names throw on parse.
        var tokens = gate.name.Split('_');
        int width = int.Parse(tokens[tokens.Length - 2]);
        int height = int.Parse(tokens[tokens.Length - 1]);
        Vector2 dimension = new Vector2((float)width, (float)height);
        return dimension;
    }

    public void OnGUI() {
        if(useGate) {
            // Gates are recomputed only when the screen size changes.
            if (!new Vector2(Screen.width, Screen.height).Equals(lastScreenDim)) {
                UpdateGate();
            }
        }
        
        // Only handels maually manipulated cameras 
        if (!manualControl)
        {
            if (trackHorizontally || trackVertically)
            {
                // make sure they still have a target renderer, in case player becomes disabled or gets destroyed
                if (target == null || target.transform == null) {
                    if(!warned) {
                        Debug.LogError("Missing target for camera: " + this.name);
                        warned = true;
                    }
                    return;
                }

                if (Event.current.type == EventType.Repaint)
                    Track();
            }
        }
        else
        {
            ManualControl();
        }
    }

    /// <summary>
    /// Forces a rebalance of the gates if either the pan cam
    /// has changed manually or the resolution has changed.
    /// Normally this is on a resolution change.
    /// </summary>
    private void UpdateGate() {
        // Example: a 1920x1080 screen with a 1920x1080 outer gate gives 1; a 1080x1080 gate on
        // that screen gives 0.5625.
        fovRatio = (float)Screen.height * outerGateDim.x / (float)Screen.width  / outerGateDim.y;
        // Reset first so SetVanishingPoint works from a centered projection instead of compounding
        // offsets.
        cam.ResetProjectionMatrix();
        cam.fieldOfView = fovRatio * fov;
        SetVanishingPoint(cam, new Vector2(currentXOffset, currentYOffset));
        lastScreenDim = new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Used by Cam Scale Factors as part of a quick hack to fix up a 
    /// camera to be in the proper relationship to the player's scale
    /// factor.  If the player moves down a hallway such that his scale
    /// factor changes from 84% down 65% the gate articulation of the 
    /// camera will ensure the player keeps scaling properly.
    /// </summary>
    /// <returns></returns>
    public bool HasInnerGate() {
        return innerGate != null;
    }
    public Vector3 GetInnerGatePosition() {
        return innerGate.transform.localPosition;
    }
    public Vector3 GetOriginalGatePosition() {
        return originalGatePosition;
    }
    /// <summary>
    /// Moving the inner gate changes the bottom shift in SetVanishingPoint, so the gate is rebuilt.
    /// </summary>
    public void SetInnerGatePosition(Vector3 gatePosition) {
        innerGate.transform.localPosition = gatePosition;
        UpdateGate();
    }

    void Track()
    {
        bool syncRequired = false;
        float loopTime = Time.deltaTime * speedMultiplier;  // adjust speed, i.e. 0.5 = half speed
        float playerXOffset = getXOffset();
        float playerYOffset = getYOffset();

        // Calculate dx
        float dx = 0.0f;
        if (trackHorizontally)
        {
            dx = currentXOffset - playerXOffset;
        }

        // Calculate dy
        float dy = 0.0f;
        if (trackVertically)
        {
            dy = currentYOffset - playerYOffset;
        }

        // calculate distance from PanCam to Player (i.e. a^2 + b^2 = c^2)
        float distance = Mathf.Sqrt(Mathf.Pow(dx, 2.0f) + Mathf.Pow(dy, 2.0f));

        // Also avoids dividing by zero below.
        if (distance == 0)
        {
            return;
        }

        // Get Speed
        float speed = Mathf.Min(maxSpeed, Mathf.Max(minSpeed, distance * loopTime));

        float speedX = Mathf.Abs(dx / distance * speed);
        float speedY = Mathf.Abs(dy / distance * speed);

        // Move the PanCam toward the player based upon direction and speed
        if (trackHorizontally)
        {
            if (dx != 0.0f)
            {
                if (currentXOffset < xMaxOffset && playerXOffset > currentXOffset)
                {
                    // Steps toward the player without overshooting it or xMaxOffset, then scales
                    // toward zero by dampPercentage.
                    currentXOffset = (1 - dampPercentage) * Mathf.Min(playerXOffset, Mathf.Min(xMaxOffset, (currentXOffset + speedX)));
                    syncRequired = true;
                }
                else if (currentXOffset > xMinOffset && playerXOffset < currentXOffset)
                {
                    // Mirror of the rightward case, bounded by xMinOffset.
                    currentXOffset = (1 - dampPercentage) * Mathf.Max(playerXOffset, Mathf.Max(xMinOffset, (currentXOffset - speedX)));
                    syncRequired = true;
                }
            }
        }

        if (trackVertically)
        {
            if (dy != 0.0f)
            {
                if (currentYOffset < yMaxOffset && playerYOffset > currentYOffset)
                {
                    currentYOffset = (1 - dampPercentage) * Mathf.Min(playerYOffset, Mathf.Min(yMaxOffset, (currentYOffset + speedY)));
                    // The inner gate follows every vertical change before the projection is
                    // rebuilt.
                    SyncGateToYOffset();
                    syncRequired = true;
                }
                else if (currentYOffset > yMinOffset && playerYOffset < currentYOffset)
                {
             currentYOffset = (1 - dampPercentage) * Mathf.Max(playerYOffset, Mathf.Max(yMinOffset, (currentYOffset - speedY)));
             SyncGateToYOffset();
             syncRequired = true;
                }
            }
        }

        // Projection is rebuilt only when an offset changed and the camera is active.
        if (syncRequired && PosUnityHelper.IsActive(cam.gameObject)) {
            SetVanishingPoint(cam, new Vector2(currentXOffset, currentYOffset));
        }
    }

    /// <summary>
    /// Calculate the X offset (from -.5 to .5) based upon the current position of the target.
    /// The calculations change if the camera is moved in x to z to calculate where the 
    /// projection point should be relative to the player.  Ideally we should base the 
    /// vanishing point on the point of scale because currently the projection looks 
    /// great when we have matched the vanishing point about x on the point of scale.
    /// Additional a movement on the z can also allow a slight offset in x for proper
    /// player placement.
    /// </summary>
    /// <returns></returns>
    private float getXOffset() {

        // X offset
        float xOffset = (((target.transform.position.x - rightX) * (xMaxOffset - xMinOffset)) / (leftX - rightX)) + xMinOffset;
        xOffset += targetXOffset;
        return xOffset;
    }

    /// <summary>
    /// Calculate the Y offset (from -.5 to .5) based upon the current position of the target.
    /// The calculations change if the camera is moved in y to z to calculate where the 
    /// projection point should be relative to the player.  Ideally we should base the 
    /// vanishing point on the point of scale because currently the projection looks 
    /// great when we have matched the vanishing point about y on the point of scale.
    /// Additional a movement on the z can also allow a slight offset in y for proper
    /// player placement.
    /// </summary>
    /// <returns></returns>
    private float getYOffset() {

        // Y offset
        float yOffset = (((target.transform.position.z - topY) * (yMaxOffset - yMinOffset)) / (bottomY - topY)) + yMinOffset;
        yOffset += targetYOffset;
        return yOffset;
    }

    private void ManualControl() {


        // Every branch below sets the field of view from a centered projection.
        cam.ResetProjectionMatrix();
        if (zoom && zoomFactor >= 1.0f)
        {
            // Zoom divides the field of view, then clamps it to [minZoom, maxZoom]; factors below
            // 1 fall through to the unzoomed path.
            float fieldOfView = fovRatio * fov / zoomFactor;
            if (fieldOfView < minZoom)
            {
                fieldOfView = minZoom;
            }
            if (fieldOfView > maxZoom)
            {
                fieldOfView = maxZoom;
            }
            cam.fieldOfView = fieldOfView;
            
        }
        else
        {
            if (!trackFOV)
            {
                cam.fieldOfView = fovRatio * fov;
            }
            else
            {
               // Shrink oir expand the gate Based on the current coordinates of the zoom target
               // in character geometry, not camera space
               cam.fieldOfView = fov - (1.0f * (target.transform.position.x * (1.0f)))- (0.65f * (target.transform.position.z * -1.0f));

               // Clamp the minimum fov so the player doesn't get too big
               if (cam.fieldOfView < 11.75f)
               {
                   cam.fieldOfView = 11.75f;
               }
                   
            }
        }
        SetVanishingPoint(cam, new Vector2(currentXOffset, currentYOffset));
    }

    // Based on modfiy camera code
    private void SetVanishingPoint(Camera cam, Vector2 perspectiveOffset)
    {
        Matrix4x4 mat = cam.projectionMatrix;
        // Recovers near-plane width and height from the current projection; these names are
        // swapped relative to what they hold.
        float vFOV = 2f * cam.nearClipPlane / mat.m00; //Full width
        float hFOV = 2f * cam.nearClipPlane / mat.m11; //Full height

        // Shifting the whole frustum by the offset moves the vanishing point without changing its
        // size.
        float left = -vFOV / 2.0f - perspectiveOffset.x;
        float right = left + vFOV;
        float bottom = -hFOV / 2.0f - perspectiveOffset.y;       //<- Apply gate offset
        if (useGate) {
            float outerHFOV = hFOV / fovRatio;
            float outerMinusInner = (outerHFOV - hFOV);
            // Inner gate height as a fraction of gateMaxHeight shifts the frustum by up to half
            // the outer-inner height difference.
            float adjustedOuterToInnerGate = (outerMinusInner / 2.0f) * ((innerGate.transform.localPosition.y) / gateMaxHeight);
            bottom += adjustedOuterToInnerGate;
        }
        float top = bottom + hFOV;

        cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
    }

    /// <summary>
    /// Standard OpenGL-style off-center frustum matrix.
    /// </summary>
    private Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
    {
        float x = 2.0F * near / (right - left);
        float y = 2.0F * near / (top - bottom);
        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2.0F * far * near) / (far - near);
        float e = -1.0F;
        Matrix4x4 m = new Matrix4x4();
        m[0, 0] = x;
        m[0, 1] = 0;
        m[0, 2] = a;
        m[0, 3] = 0;
        m[1, 0] = 0;
        m[1, 1] = y;
        m[1, 2] = b;
        m[1, 3] = 0;
        m[2, 0] = 0;
        m[2, 1] = 0;
        m[2, 2] = c;
        m[2, 3] = d;
        m[3, 0] = 0;
        m[3, 1] = 0;
        m[3, 2] = e;
        m[3, 3] = 0;
        return m;
    }

    public void setFOV(float fov)
    {
        this.fov = fov;
    }
    public float getOriginalFOV()
    {
        return originalFOV;
    }

#region Functions to handle sliding between Manual Control and Focused View

    public void setManualControl(bool manualControl) {
        this.manualControl = manualControl;
    }

    public bool getManualControl() {
        return manualControl;
    }

    /// <summary>
    /// Manual offset; applied when the projection is next rebuilt.
    /// </summary>
    public void setOffset(float x, float y) {
        currentXOffset = x;
        currentYOffset = y;
    }

#endregion

}
