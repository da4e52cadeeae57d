/*
 * Plays one of four footstep clips, picked at random, each time the foot's trigger enters a
 * collider on layer 8. The clips are assigned in the inspector rather than loaded per surface, and
 * sound plays from the first step on.
 */
using UnityEngine;

public class FootstepAudioEricaLimping : MonoBehaviour {

    public AudioClip audioStep1;
    public AudioClip audioStep2;
    public AudioClip audioStep3;
    public AudioClip audioStep4;
    
    int pitchTweak;
    int volumeTweak;
    int randomStep;
    

    // Use this for initialization
    void Start()
    {
        
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 8)
        {
            // Dividing by 100f keeps the int fields out of integer division. A pitch draw of 100
            // to 124 gives 1.00 to 1.24, and a volume draw of 80 to 99 gives 0.80 to 0.99 of the
            // SFX volume. randomStep is 1 to 4, so the last branch covers only 4.
            pitchTweak = Random.Range(100, 125);
            GetComponent<AudioSource>().pitch = pitchTweak / 100f;
            volumeTweak = Random.Range(80, 100);
            GetComponent<AudioSource>().volume = PosPrefsManager.GetFullSFXVolume() * (volumeTweak / 100f);
            randomStep = Random.Range(1, 5);

            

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
    }

}
