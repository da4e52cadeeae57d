/*
 * Drives the player character's walk/run toggle and a few debug keys. Start finds the movement
 * component above this object, sets its speed limits one second later and loads a cheat-mode
 * object. WalkCharacter runs on each accepted floor click, before the walk starts, and swaps the
 * locomotion group, animation and speed when the click count changes between one and more. Update
 * handles the F, M and B keys every frame and then removes any tilt.
 */
using UnityEngine;
using UnityEngine.AI;

public class EricaWatcher : CharacterWatcher {
    private NavMeshAgent navMeshAgent;
    /// <summary>
    /// True after a double click switched to MotionGroup2. It keeps a repeated click of the same
    /// kind from redoing the switch.
    /// </summary>
    public bool runMode = false;
    public XaitMoveComponent xaitMoveComponent = null;
    private GameObject cheatObject = null;
    private GameObject[] cameraObjects = null;
    private int cameraCounter = 0;
    GameObject fpsObject;
    float deltaTest;
    float currentYRotation;
    GameObject instance;
    Vector3 oldPosition;
    Vector3 newPosition;
    float tempChange;
    float distanceChanged;

    // Use this for initialization
    public void Start() {
        // associate with xaitMoveComponent
        xaitMoveComponent = XaitMoveComponent.FindInParentRecursively(transform);

        // SetMoveSpeeds uses the component without a null check, so it is scheduled only when one
        // was found.
        if (xaitMoveComponent != null)
        {
            Invoke("SetMoveSpeeds", 1);
        }

        runMode = false;
        cheatObject = Instantiate(Resources.Load("Prefabs/Tools/CheatmodePrefab")) as GameObject;
        cheatObject.name = "CHEATMODE";
        cameraObjects = GameObject.FindGameObjectsWithTag("MainCamera");
        // Only a scene with two or more MainCamera-tagged objects gets the warning, followed by
        // one log line per tagged object.
        if (cameraObjects.Length > 1)
        {
            Debug.Log("There are multiple objects in this scene tagged MainCamera");
            while(cameraCounter < cameraObjects.Length)
            {
                Debug.Log(cameraObjects[cameraCounter].name + " is tagged MainCamera");
                cameraCounter++;
            }
        }
    }

    public void SetMoveSpeeds()
    {
        // A MaxSpeed of exactly 2 or 3 is kept, and any other value, say 5 or 0, becomes 2. The
        // acceleration is set to 10 in every case.
        if (xaitMoveComponent.MaxSpeed != 2f && xaitMoveComponent.MaxSpeed != 3f)
        {
            xaitMoveComponent.MaxSpeed = 2f;
        }

        xaitMoveComponent.MaxAcceleration = 10f;
    }

    public override void WalkCharacter()
    {
        if (!PosGuiLayers.IsBusy)
        {
            // Only a change of mode does anything. A single click while running goes back to
            // MotionGroup1 and its speed, and a double click while walking goes to MotionGroup2. A
            // single click while walking, or a double click while running, leaves speed and
            // animation as they are.
            if (PosGuiLayers.GetClickCount() == 1 && runMode == true && !PosGuiLayers.NoWalking)
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
                // The half-second cross-fade reads the group name from this object's
                // CharacterProperties, so it sees the name just written only when this object is
                // the one tagged Player.
                GetComponent<Animation>().CrossFade(gameObject.GetComponent<CharacterProperties>().currentLocomotionGroup, .5f);
                GameObject.FindGameObjectWithTag("Player").GetComponent<ClickCharacterNavMeshController>().xaitMoveComponent.speed = GameObject.FindGameObjectWithTag("Player").GetComponent<ClickCharacterNavMeshController>().motionGroup1Speed;
                runMode = false;
            }
            else if (PosGuiLayers.GetClickCount() > 1 && runMode == false && !PosGuiLayers.NoWalking)
            {
                Debug.Log("Double click");
                GameObject.FindGameObjectWithTag("Player").GetComponent<ClickCharacterNavMeshController>().xaitMoveComponent.speed = GameObject.FindGameObjectWithTag("Player").GetComponent<ClickCharacterNavMeshController>().motionGroup2Speed;
                GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
                GetComponent<Animation>().CrossFade(gameObject.GetComponent<CharacterProperties>().currentLocomotionGroup, .5f);
                runMode = true;
            }
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown("f"))
        {
            // F toggles the counter. It is created under the name FPSCounter so that the next
            // press finds it by that name and destroys it.
            if (GameObject.Find("FPSCounter") == null)
            {
                fpsObject = Instantiate(Resources.Load("Prefabs/GUI Elements/FPSCounter")) as GameObject;
                fpsObject.name = "FPSCounter";
            }
            else
            {
                Destroy(GameObject.Find("FPSCounter"));
            }

        }

        if (Input.GetKeyDown("m"))
        {
            // Each M press loads a new sequence instance and plays it at once.
            instance = Instantiate(Resources.Load("CinematicSequences/Global_SwitchToMainCam")) as GameObject;
            instance.name = "Global_SwitchToMainCam";
            instance.GetComponent<Sequence>().Play();
        }

        if (Input.GetKeyDown("b"))
        {
            // B does nothing unless the GUI layers report busy.
            if (PosGuiLayers.IsBusy)
            {
                PosGuiLayers.ResetBusySequenceCounter();
                PosGuiLayers.ResetGUIOffCounter();
            }
        }
        
        // some animations tilt the character, keep it upright
        if(transform.eulerAngles.x != 0 || transform.eulerAngles.z != 0)
        {
            // The new rotation keeps only the y and w parts of the quaternion, so the turn about
            // the vertical axis stays while pitch and roll are dropped.
            transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
        }
}
}
