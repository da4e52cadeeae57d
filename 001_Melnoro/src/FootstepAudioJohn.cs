/*
 * Plays a random footstep clip for the surface John walks on each time the foot's trigger enters a
 * collider on layer 8. The collider's Floor_ tag picks one surface flag. For surfaces with their
 * own sound set, it loads that surface's four clips from Resources. One of the four is then played
 * with a random pitch and a volume scaled from the SFX setting. Steps stay silent until ResetAudio
 * has run once.
 */
using UnityEngine;

public class FootstepAudioJohn : MonoBehaviour {

    float pitchTweak;
    float volumeTweak;
    int randomStep;
    string audioToPlay;
    string audioPrefix;

    /// <summary>
    /// These clips are private and filled only by loadFootsteps. A surface block that loads nothing
    /// keeps the previous surface's clips.
    /// </summary>
    AudioClip audioStep1;
    AudioClip audioStep2;
    AudioClip audioStep3;
    AudioClip audioStep4;

    /// <summary>
    /// At most one flag is true, since each surface block sets its own flag and clears the rest. A
    /// block runs only when its flag was false, so clips reload only on a change of surface.
    /// </summary>
    bool onAsphalt, onConcrete, onConcreteWet, onDirt, onCarpet, onGrass, onGrassWet, onGravel, onMud, onStone, onTile;
    /// <summary>
    /// It starts false, and no member sets it back to false.
    /// </summary>
    bool audioCanPlay;

    // Use this for initialization
    void Start () {
	
	}
	
    /// <summary>
    /// With the prefix johnstonepathstep0, the first path is
    /// Audio/SFX/Footsteps/John/johnstonepathstep01, and the others end in 2, 3 and 4.
    /// </summary>
    private void loadFootsteps()
    {
        audioStep1 = Resources.Load("Audio/SFX/Footsteps/John/" + audioPrefix + "1") as AudioClip;
        audioStep2 = Resources.Load("Audio/SFX/Footsteps/John/" + audioPrefix + "2") as AudioClip;
        audioStep3 = Resources.Load("Audio/SFX/Footsteps/John/" + audioPrefix + "3") as AudioClip;
        audioStep4 = Resources.Load("Audio/SFX/Footsteps/John/" + audioPrefix + "4") as AudioClip;
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 8)
        {
            // pitchTweak is a float holding an int from 100 to 124, so the division is a float
            // division and gives a pitch of 1.00 to 1.24. The volume comes out at 0.80 to 0.99 of
            // the full SFX volume.
            pitchTweak = Random.Range(100, 125);
            GetComponent<AudioSource>().pitch = pitchTweak / 100;
            volumeTweak = Random.Range(80, 100);
            GetComponent<AudioSource>().volume = PosPrefsManager.GetFullSFXVolume() * (volumeTweak / 100);


            // The upper bound is excluded, so the value is 1 to 4 and matches the four clips.
            randomStep = Random.Range(1, 5);

            // A collider has one tag, so at most one of these separate ifs runs per step. An
            // unlisted tag changes nothing.
            if (other.gameObject.tag == "Floor_Asphalt" && onAsphalt == false)
            {
                onAsphalt = true;
                onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
            }
            if (other.gameObject.tag == "Floor_Carpet" && onCarpet == false)
            {
                onCarpet = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                audioPrefix = "johncarpetstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Concrete" && onConcrete == false)
            {
                onConcrete = true;
                onAsphalt = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                audioPrefix = "johnconcretestep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_ConcreteWet" && onConcreteWet == false)
            {
                onConcreteWet = true;
                onAsphalt = onConcrete = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
                audioPrefix = "johnconcretewetstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Dirt" && onDirt == false)
            {
                onDirt = true;
                onAsphalt = onConcrete = onConcreteWet = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
            }
            if (other.gameObject.tag == "Floor_Grass" && onGrass == false)
            {
                onGrass = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrassWet = onGravel = onMud = onStone = onTile = false;
                audioPrefix = "johngrassstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_GrassWet" && onGrassWet == false)
            {
                onGrassWet = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGravel = onMud = onStone = onTile = false;
                audioPrefix = "johngrasswetstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Gravel" && onGravel == false)
            {
                onGravel = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onMud = onStone = onTile = false;
                audioPrefix = "johngravelstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Mud" && onMud == false)
            {
                onMud = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onStone = onTile = false;
                audioPrefix = "johnmudstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Stone" && onStone == false)
            {
                onStone = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onTile = false;
                audioPrefix = "johnstonepathstep0";
                loadFootsteps();
            }
            if (other.gameObject.tag == "Floor_Tile" && onTile == false)
            {
                onTile = true;
                onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = false;
            }

            // The surface check comes first, so the first step on a new surface uses its newly
            // loaded clips.
            if (audioCanPlay)
            {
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
                // Each silent step schedules another ResetAudio one second later. After the first
                // one runs, every step plays.
                Invoke("ResetAudio", 1f);
            }

        }
    }

    /// <summary>
    /// It is called only through Invoke from OnTriggerEnter.
    /// </summary>
    void ResetAudio()
    {
        audioCanPlay = true;
    }

}
