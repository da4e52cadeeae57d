/*
 * Plays a random footstep clip for the surface Erica walks on each time the foot's trigger enters
 * a collider on layer 8. The collider's Floor_ tag sets one of the surface flags. For surfaces
 * with their own sound set, it also loads four clips from Resources under that surface's prefix.
 * The clip is then picked from those four and played with a random pitch and a volume scaled from
 * the SFX setting. Steps stay silent until ResetAudio has run once.
 */
using UnityEngine;

public class FootstepAudioErica : MonoBehaviour {

    float pitchTweak;
    float volumeTweak;
    int randomStep;
    string audioToPlay;
    string audioPrefix;

    /// <summary>
    /// These are the four clips of the current surface, and loadFootsteps overwrites them. A
    /// surface whose block loads nothing leaves them as they were.
    /// </summary>
    public AudioClip audioStep1;
    public AudioClip audioStep2;
    public AudioClip audioStep3;
    public AudioClip audioStep4;

    /// <summary>
    /// At most one flag is true, since each surface block sets its own flag and clears the other
    /// ten. A block runs only when its flag was false, so clips reload when the surface changes,
    /// not on every step.
    /// </summary>
    bool onAsphalt, onConcrete, onConcreteWet, onDirt, onCarpet, onGrass, onGrassWet, onGravel, onMud, onStone, onTile;
    /// <summary>
    /// It starts false, so steps before the first ResetAudio are silent, and no member sets it back
    /// to false.
    /// </summary>
    bool audioCanPlay;

    // Use this for initialization
    void Start () {
	
	}
	
    /// <summary>
    /// Each path is built from the surface prefix and a digit from 1 to 4. With the prefix
    /// ericagrassstep0, the first clip is Audio/SFX/Footsteps/Erica/ericagrassstep01.
    /// </summary>
    private void loadFootsteps()
    {
        audioStep1 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "1") as AudioClip;
        audioStep2 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "2") as AudioClip;
        audioStep3 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "3") as AudioClip;
        audioStep4 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "4") as AudioClip;
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 8)
        {
            // Random.Range with int bounds excludes the upper bound. The pitch is 100 to 124
            // divided by 100, so 1.00 to 1.24, and the volume is 0.80 to 0.99 of the full SFX
            // volume. randomStep is 1 to 4.
            pitchTweak = Random.Range(100, 125);
            GetComponent<AudioSource>().pitch = pitchTweak / 100;
            volumeTweak = Random.Range(80, 100);
            GetComponent<AudioSource>().volume = PosPrefsManager.GetFullSFXVolume() * (volumeTweak / 100);
            randomStep = Random.Range(1, 5);

            // The blocks are separate ifs, but a collider has one tag, so at most one block runs
            // per step. A tag outside this list leaves the flags and clips unchanged.
            if(other.gameObject.tag == "Floor_Asphalt" && onAsphalt == false)
            {
                onAsphalt = true;
                onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
            }
            if (other.gameObject.tag == "Floor_Carpet" && onCarpet == false)
            {
                onCarpet = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericacarpetstep0";

                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Concrete" && onConcrete == false)
            {
                onConcrete = true;
                onAsphalt = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericaconcretestep0";

                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_ConcreteWet" && onConcreteWet == false)
            {
                onConcreteWet = true;
                onAsphalt = onConcrete = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericaconcretewetstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Dirt" && onDirt == false)
            {
                onDirt = true;
                onAsphalt = onConcrete = onConcreteWet = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericadirtdrystep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Grass" && onGrass == false)
            {
                onGrass = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrassWet = onGravel = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericagrassstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_GrassWet" && onGrassWet == false)
            {
                onGrassWet = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGravel = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericagrasswetstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Gravel" && onGravel == false)
            {
                onGravel = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onMud = onStone = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericagravelstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Mud" && onMud == false)
            {
                onMud = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onStone = onTile = false;
            }
            if (other.gameObject.tag == "Floor_Stone" && onStone == false)
            {
                Debug.Log("First hit stone");
                onStone = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onTile = false;
                // load audio + play it below if needed
                audioPrefix = "ericalimp0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Tile" && onTile == false)
            {
                onTile = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = false;
            }

            // The surface blocks run first, so the first step onto a new surface already plays
            // that surface's new clips.
            if (audioCanPlay)
            {
                // With randomStep limited to 1 through 4, the final else covers only the value 4.
                if (randomStep == 1)
                {
                    GetComponent<AudioSource>().clip = audioStep1;
                    GetComponent<AudioSource>().Play();
                }
                else if (randomStep == 2)
                {
                    GetComponent<AudioSource>().clip = audioStep2;
                    GetComponent<AudioSource>().Play();
                }
                else if (randomStep == 3)
                {
                    GetComponent<AudioSource>().clip = audioStep3;
                    GetComponent<AudioSource>().Play();
                }
                else
                {
                    GetComponent<AudioSource>().clip = audioStep4;
                    GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                // Each silent step schedules another ResetAudio one second later. The first one
                // that runs lets every later step play.
                Invoke("ResetAudio", 1f);
            }
        }
    }

    /// <summary>
    /// It is reached only through Invoke from OnTriggerEnter.
    /// </summary>
    void ResetAudio()
    {
        audioCanPlay = true;
    }

   
}
