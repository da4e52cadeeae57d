/*
 * Holds per-character settings and drives two ongoing behaviors: eye tracking of a look-at cube in
 * Update, and an automatic blink loop run through Invoke. Start loads an optional base animation
 * preloader, creates the look-at cube and finds the eye bones. It also schedules the locomotion
 * group and the first blink one second later, and starts additive eye darting. The blink loop
 * alternates StartBlink and StopBlink, each scheduling the other.
 */
using System;
using UnityEngine;

[AddComponentMenu("Contoso Games/Character Components/Character Properties")]
public class CharacterProperties : MonoBehaviour{
	
	public string headTurnPrefix				= string.Empty;
    public Color subtitleBG				        = Color.white;
    public float subtitleMaxRange				= 1000.0f;
    public string subtitleName;
    public bool useBaseAnimationPreloader	    = true;
    public bool autoblinkAllowed                = true;
    public string currentLocomotionGroup        = "MotionGroup1";
    public string eyeOverideName                = string.Empty;
    public bool followCube;
    public GameObject subtitleSensor;
    public GameObject subtitleTarget;
    GameObject instance;
    GameObject lookTarget;
    private Transform rightEye;
    private Transform leftEye;
    GameObject preloaderInstance;
    bool watchCube;
    public bool autoblinkOnlyWhenNotBusy;
    public AnimationClip currentIdle;
    int blinkInteger;
    float blinkFloat;
    public bool adjustLongWalks;
    public bool useAutoEyeDarting;
    public string eyeDartClipName = "Facial_EyesDartingAuto";
    private int eyeDartLayer = 88;
    private AnimationState eyeDartAnim;
    public AudioSource voiceAudioSource;
	
	/// <summary>
	/// Initialization process
	/// </summary>	
	void Start () 
	{  
        if(useBaseAnimationPreloader){
           // The preloader prefab is looked up by this object's name under Resources; if it is
           // missing, only a warning is logged.
           UnityEngine.Object preloaderPrefab = Resources.Load("Prefabs/SceneElements/BaseAnimationPreloader/" + this.gameObject.name + "_BaseAnimationPreloader");
		    if (preloaderPrefab != null) 
		    {
			    preloaderInstance = Instantiate(preloaderPrefab) as GameObject;
                if(GameObject.Find("Characters")!=null){
                    preloaderInstance.transform.parent = GameObject.Find("Characters").transform;
                }
		    } else {
                Debug.LogWarning("Missing preloader! Prefabs/SceneElements/BaseAnimationPreloader/" + this.gameObject.name + "_BaseAnimationPreloader");
		    }
        }
        
        if(followCube){
            // The cube is renamed per character and then found again by that name. The eye bones
            // are matched by exact child names, so they are assigned only when followCube is set
            // at Start.
            instance = Instantiate( Resources.Load( "Prefabs/SceneElements/LookAtCube" ) ) as GameObject;
            instance.name = this.gameObject.name + "LookAtCube";
            lookTarget = GameObject.Find(instance.name);
            Transform[] components = this.gameObject.GetComponentsInChildren<Transform>();
		    foreach( Transform component in components ) 
		    {
			    if( component.name == "player:RightEyeAuto" )
			    {
				    rightEye 	= component;
				    
			    }

			    if( component.name == "player:LeftEyeAuto" )
			    {
				    leftEye 	= component;
				    
			    }
		    }	
        }
		
		// MotionGroup1 is treated as the default, so only a different group is played, after a one
		// second delay.
		if(currentLocomotionGroup != "MotionGroup1"){
			Invoke("SetMotionGroup", 1.0f);
		}		
		
		// The blink loop starts only if autoblinkAllowed is true at this point; setting it true
		// later does not start the loop.
		if(autoblinkAllowed){
			Invoke("SetBlink", 1.0f);
		}	
		
		if(useAutoEyeDarting){
			eyeDartAnim = GetComponent<Animation>()[eyeDartClipName];
			eyeDartAnim.layer = eyeDartLayer;
            eyeDartAnim.blendMode = AnimationBlendMode.Additive;
			GetComponent<Animation>().Blend(eyeDartClipName, 1.0f, 0.3f);
		}					
		
		if(voiceAudioSource==null){
			voiceAudioSource = GetComponent<AudioSource>();
		}
	}
    
    void SetMotionGroup(){
        GetComponent<Animation>().Play(currentLocomotionGroup);
    }
    
    /// <summary>
    /// Points the eyes at the look-at cube, or resets them once following stops
    /// </summary>
    void Update () 
    {    
        if(followCube){
            if(!watchCube){
                watchCube = true;
            }
            // Both eyes aim at the center of the cube's renderer bounds every frame. watchCube
            // records this, so the reset below runs once after following stops.
            rightEye.LookAt( lookTarget.GetComponent<Renderer>().bounds.center );
            leftEye.LookAt( lookTarget.GetComponent<Renderer>().bounds.center );
        } else if(watchCube) {
            watchCube = false;
            rightEye.transform.localEulerAngles = new Vector3(0,0,270);
            leftEye.transform.localEulerAngles = new Vector3(0,0,270);
        }
    }

    void SetBlink() {
        if(GetComponent<Animation>().GetClip("Facial_EyesClosed")!=null) {
            GetComponent<Animation>()["Facial_EyesClosed"].layer = 50;
            GetComponent<Animation>()["Facial_EyesClosed"].wrapMode = WrapMode.ClampForever;
            GetComponent<Animation>()["Facial_EyesClosed"].blendMode = AnimationBlendMode.Additive;
        }
        
		StartBlink();        
    }
     
    private void StartBlink() {
		// When PosGuiLayers.IsBusy is true, the blink goes ahead only if autoblinkAllowed is true
		// and autoblinkOnlyWhenNotBusy is false. Otherwise StartBlink retries after one second.
		if(!PosGuiLayers.IsBusy || (autoblinkAllowed && !autoblinkOnlyWhenNotBusy)){			
			if(autoblinkAllowed && GetComponent<Animation>().GetClip("Facial_EyesClosed")!=null) {    				
				GetComponent<Animation>().Blend("Facial_EyesClosed", 1.0f, UnityEngine.Random.Range(0.065f, 0.125f));
			}
			
			// The chain keeps running even when autoblinkAllowed is false; only the blend is
			// skipped. StopBlink follows 0.25 to 0.40 s after the close begins.
			Invoke("StopBlink", UnityEngine.Random.Range(0.25f, 0.40f));
		} else {
			Invoke("StartBlink",1f);
		}

    }

	private void StopBlink() {
        if(autoblinkAllowed && GetComponent<Animation>().GetClip("Facial_EyesClosed")!=null) {
            GetComponent<Animation>().Blend("Facial_EyesClosed", 0.0f, UnityEngine.Random.Range(0.05f, 0.08f));
        }		
		
		// The integer Range excludes 61, so blinkInteger is 30 to 60 and the gap before the next
		// blink is 3.0 to 6.0 s; for example, 47 gives 4.7 s.
		blinkInteger = UnityEngine.Random.Range(30, 61);
		blinkFloat = blinkInteger/10f;		
        Invoke("StartBlink", blinkFloat);
    }
}
