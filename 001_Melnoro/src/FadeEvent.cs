/*
 * Animates the alpha of the first two materials on one renderer, so a sequencer event can fade
 * them out, in, out-then-in, or cross between them. Reload and Start take a snapshot of the
 * materials, main textures and alphas from the object named by objName. Play finds that object
 * again by name, writes the snapshot's alphas and textures back, then starts a coroutine for each
 * fade flag that is set. Each coroutine steps a 0-to-1 counter by frame time over a duration in
 * seconds and yields once per frame. Stop snaps two differing alphas to 0 and 1 and stores them
 * for the next Play.
 */
using UnityEngine;
using System.Collections;

/////// For Using Event Sequencer ///////
///// Use This Event To Fade In And Out /////
public class FadeEvent : GameEvent 
{
    /// <summary>
    /// When true, Start, Play and Stop leave the object untouched; Play and Stop still call the
    /// base class, so the event's clock runs.
    /// </summary>
    public bool muteEvent;

    public GameObject obj;
    /// <summary>
    /// Name used to look the object up with GameObject.Find; Play always re-finds by it, so it must
    /// match an object in the scene.
    /// </summary>
    public string objName;
    /// <summary>
    /// Snapshot of renderer materials 0 and 1, their main textures and alphas. Reload or Start fill
    /// it, Play writes it back, and Stop updates the alphas.
    /// </summary>
    public Material mat1;
    public Material mat2;
    public Texture tex1;
    public Texture tex2;
    public float alpha1;
    public float alpha2;

    /// <summary>
    /// Seconds for the first fade phase in every coroutine, and for the second phase of FadeOutIn;
    /// e.g. 2 gives about 120 frames at 60 fps.
    /// </summary>
    public float durationStartTex = 2f;
    public float durationNextTex = 2f;

    /// <summary>
    /// Each flag is checked on its own in Play, so setting several starts several coroutines that
    /// write the same alphas at once.
    /// </summary>
    public bool fadeOut;
    public bool fadeIn;
    public bool fadeOutIn;
    public bool crossFade;

    /// <summary>
    /// Runs only when obj is assigned and its name differs from objName, so it takes a new snapshot
    /// once per newly assigned object; the renderer needs at least two materials or indexing
    /// materials[1] throws.
    /// </summary>
    public override void Reload()
    {
        if (obj && obj.name != objName)
        {
            objName = obj.name;
            mat1 = obj.GetComponent<Renderer>().materials[0];
            mat2 = obj.GetComponent<Renderer>().materials[1];
            tex1 = obj.GetComponent<Renderer>().material.mainTexture;
            tex2 = obj.GetComponent<Renderer>().materials[1].mainTexture;
            alpha1 = obj.GetComponent<Renderer>().materials[0].color.a;
            alpha2 = obj.GetComponent<Renderer>().materials[1].color.a;
        }
	}

	/// <summary>
	/// Looks the object up by objName when it is not assigned and takes the same snapshot as
	/// Reload; if no object has that name, Find returns null and the GetComponent call throws.
	/// </summary>
	public void Start()
    {
        if (!muteEvent && !obj)
        {
            obj = GameObject.Find(objName);

            mat1 = obj.GetComponent<Renderer>().materials[0];
            mat2 = obj.GetComponent<Renderer>().materials[1];
            tex1 = obj.GetComponent<Renderer>().materials[0].mainTexture;
            tex2 = obj.GetComponent<Renderer>().materials[1].mainTexture;
            alpha1 = obj.GetComponent<Renderer>().materials[0].color.a;
            alpha2 = obj.GetComponent<Renderer>().materials[1].color.a;
        }
    }

    public override void Play()
    {
        if (!muteEvent)
        {
            // Re-finds by name even if obj is set, so the stored name decides which object fades.
            obj = GameObject.Find(objName);

            obj.GetComponent<Renderer>().materials[0] = mat1; // first material;
            obj.GetComponent<Renderer>().materials[1] = mat2; // second material;

            // Restores the snapshot's alphas while keeping each material's current RGB, so every
            // Play starts from the same opacity.
            Color color1 = obj.GetComponent<Renderer>().materials[0].color;
            color1.a = alpha1;
            obj.GetComponent<Renderer>().materials[0].color = color1;

            Color color2 = obj.GetComponent<Renderer>().materials[1].color;
            color2.a = alpha2;
            obj.GetComponent<Renderer>().materials[1].color = color2;

            obj.GetComponent<Renderer>().materials[1] = mat2;
            // Puts the snapshot's textures back under the _MainTex shader property.
            obj.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", tex1);
            obj.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", tex2);

            if (fadeIn)
            {
                StartCoroutine(FadeIn());
                Debug.Log("FadeIn");
            }

            if (fadeOut)
            {
                StartCoroutine(FadeOut());
                Debug.Log("FadeOut");
            }

            if (fadeOutIn)
            {
                StartCoroutine(FadeOutIn());
                Debug.Log("FadeOutIn");
            }

            if (crossFade)
            {
                StartCoroutine(CrossFade());
            }
        }

        // Called even when muted, so the base class sets startTime and the sequencer clock runs.
        base.Play();
    }

    public override void UpdateState()
    {
    }

    /// <summary>
    /// An alpha of 1 or more on material 0 marks it as the visible one: it fades out over
    /// durationStartTex, then material 1 is set to 0 and fades in over durationNextTex. Otherwise
    /// material 1 fades from 1 to 0. In both cases material 0 then drops to 0 and fades back in to
    /// 1 over durationNextTex.
    /// </summary>
    IEnumerator FadeOutIn()

    {
        if (obj)
        {
            float count = 0;

            if (obj.GetComponent<Renderer>().materials[0].color.a >= 1f)
            {
                while (count < 1)
                {

                    // count grows by deltaTime divided by the duration; Mathf.Lerp clamps its t to
                    // 0..1, so the last frame's overshoot lands exactly on the end alpha.
                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color1 = obj.GetComponent<Renderer>().materials[0].color;
                    color1.a = Mathf.Lerp(1f, 0f, count);
                    obj.GetComponent<Renderer>().materials[0].color = color1;
                    yield return null;
                }

                Color color3 = obj.GetComponent<Renderer>().materials[1].color;
                color3.a = 0f;
                obj.GetComponent<Renderer>().materials[1].color = color3;

                count = 0;

                while (count < 1)
                {
                    count += Time.deltaTime * (1 / durationNextTex);
                    Color color2 = obj.GetComponent<Renderer>().materials[1].color;
                    color2.a = Mathf.Lerp(0f, 1f, count);
                    obj.GetComponent<Renderer>().materials[1].color = color2;
                    yield return null;

                }

            }
            else
            {

                while (count < 1)
                {

                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color1 = obj.GetComponent<Renderer>().materials[1].color;
                    color1.a = Mathf.Lerp(1f, 0f, count);
                    obj.GetComponent<Renderer>().materials[1].color = color1;
                    yield return null;
                }

            }

            Color color5 = obj.GetComponent<Renderer>().materials[0].color;
            color5.a = 0f;
            obj.GetComponent<Renderer>().materials[0].color = color5;

            count = 0;

            while (count < 1)
            {
                count += Time.deltaTime * (1 / durationNextTex);
                Color color6 = obj.GetComponent<Renderer>().materials[0].color;
                color6.a = Mathf.Lerp(0f, 1f, count);
                obj.GetComponent<Renderer>().materials[0].color = color6;
                yield return null;

            }
        }
    }

    /// <summary>
    /// Both materials follow one counter over durationStartTex, so their alphas always sum to 1: at
    /// count 0.25 the fading material is at 0.75 and the other at 0.25. The visible one is material
    /// 0 when its alpha is at least 1, else material 1.
    /// </summary>
    IEnumerator CrossFade()
    {
        if (obj)
        {
            float count = 0;

            if (obj.GetComponent<Renderer>().materials[0].color.a >= 1f)
            {
                while (count < 1)
                {
                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color1 = obj.GetComponent<Renderer>().materials[0].color;
                    color1.a = Mathf.Lerp(1f, 0f, count);
                    obj.GetComponent<Renderer>().materials[0].color = color1;

                    Color color2 = obj.GetComponent<Renderer>().materials[1].color;
                    color2.a = Mathf.Lerp(0f, 1f, count);
                    obj.GetComponent<Renderer>().materials[1].color = color2;
                    yield return null;

                }

            }
            else
            {

                while (count < 1)
                {

                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color3 = obj.GetComponent<Renderer>().materials[1].color;
                    color3.a = Mathf.Lerp(1f, 0f, count);
                    obj.GetComponent<Renderer>().materials[1].color = color3;

                    Color color4 = obj.GetComponent<Renderer>().materials[0].color;
                    color4.a = Mathf.Lerp(0f, 1f, count);
                    obj.GetComponent<Renderer>().materials[0].color = color4;
                    yield return null;
                }

            }
        }
    }


    /// <summary>
    /// Fades whichever material the alpha test picks from 1 to 0 over durationStartTex, starting at
    /// 1 whatever alpha it had; the other material is left as it is.
    /// </summary>
    IEnumerator FadeOut()
    {
        if (obj)
        {
            float count = 0;

            if (obj.GetComponent<Renderer>().materials[0].color.a >= 1f)
            {

                while (count < 1)
                {

                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color1 = obj.GetComponent<Renderer>().materials[0].color;
                    color1.a = Mathf.Lerp(1f, 0f, count);
                    obj.GetComponent<Renderer>().materials[0].color = color1;
                    Debug.Log("Fading out");
                    yield return null;
                }

            }
            else
            {

                while (count < 1)
                {

                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color1 = obj.GetComponent<Renderer>().materials[1].color;
                    color1.a = Mathf.Lerp(1f, 0f, count);
                    obj.GetComponent<Renderer>().materials[1].color = color1;
                    Debug.Log("Fading out");
                    yield return null;
                }

            }

        }
    }

    /// <summary>
    /// Raises material 0 from 0 to 1 over durationStartTex; material 1 is not changed.
    /// </summary>
    IEnumerator FadeIn()
    {
        if (obj)
        {
            float count = 0;

            if (obj.GetComponent<Renderer>().materials[1].color.a == 0)
            {

                while (count < 1)
                {

                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color1 = obj.GetComponent<Renderer>().materials[0].color;
                    color1.a = Mathf.Lerp(0f, 1f, count);
                    obj.GetComponent<Renderer>().materials[0].color = color1;
                    Debug.Log("Fading In");
                    yield return null;
                }

            }
            else
            {

                while (count < 1)
                {

                    count += Time.deltaTime * (1 / durationStartTex);
                    Color color2 = obj.GetComponent<Renderer>().materials[0].color;
                    color2.a = Mathf.Lerp(0f, 1f, count);
                    obj.GetComponent<Renderer>().materials[0].color = color2;
                    Debug.Log("Fading In");
                    yield return null;
                }

            }
        }
    }

    /// <summary>
    /// color1 and color2 take each material's RGB with alpha 0 and 1. When material 0 is less
    /// opaque, it gets alpha 0 and material 1 alpha 1. When it is more opaque, material 0 gets
    /// color2 and material 1 gets color1, so each receives the other's RGB. E.g. alphas 0.3 and 0.8
    /// become 0 and 1; equal alphas are left alone.
    /// </summary>
    public override void Stop()
    {
        if (!muteEvent)
        {
            Color color1 = obj.GetComponent<Renderer>().materials[0].color;
            Color color2 = obj.GetComponent<Renderer>().materials[1].color;
            color1.a = 0f;
            color2.a = 1f;
            if (obj.GetComponent<Renderer>().materials[0].color.a < obj.GetComponent<Renderer>().materials[1].color.a)
            {
                obj.GetComponent<Renderer>().materials[0].color = color1;
                obj.GetComponent<Renderer>().materials[1].color = color2;
            }
            // After the first branch, material 0 sits at 0 and material 1 at 1, so this test can
            // no longer pass in the same call.
            if (obj.GetComponent<Renderer>().materials[0].color.a > obj.GetComponent<Renderer>().materials[1].color.a)
            {
                obj.GetComponent<Renderer>().materials[0].color = color2;
                obj.GetComponent<Renderer>().materials[1].color = color1;
            }
            // Saved so the next Play restores the snapped state instead of the earlier snapshot.
            alpha1 = obj.GetComponent<Renderer>().materials[0].color.a;
            alpha2 = obj.GetComponent<Renderer>().materials[1].color.a;
        }

        base.Stop();
    }

}
