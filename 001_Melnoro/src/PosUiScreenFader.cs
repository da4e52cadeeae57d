/*
 * Draws a full-screen colour fade as its own GUI layer. Every FadeIn and FadeOut overload ends in
 * a three-argument form that sets colour, duration and peak alpha and jumps alpha to the fade's
 * starting point. Update then moves alpha at a steady rate toward 0 when fading in or maxAlpha
 * when fading out, and OnGUI tints a white 1x1 texture with the colour and alpha over the whole
 * screen. The shorter overloads fill in black, one second and full opacity.
 */
using Melnoro;
using Melnoro.Ui;
using UnityEngine;

public class PosUiScreenFader : MonoBehaviour, IScreenFader
{
    /// <summary>
    /// Made once through PosGuiLayers and cached; later calls return the same instance.
    /// </summary>
    public static PosUiScreenFader Create()
    {
        if (posUiScreenFader == null)
        {
            posUiScreenFader = PosGuiLayers.CreateGUILayer<PosUiScreenFader>("Melnoro Online Studios Screen Fader");
        }
        return posUiScreenFader;
    }

    /// <summary>
    /// False when no fader has been created yet.
    /// </summary>
    public static bool IsScreenFadingOut()
    {
        if (posUiScreenFader != null)
        {
            return posUiScreenFader.IsFadingOut();
        }

        return false;
    }

    public void OnGUI()
    {
        // Depth -4 draws the fade over layers with higher depth, such as the subtitle (-2) and
        // inventory (-1) windows.
        GUI.depth = -4;

        // The texture is made on the first OnGUI. The fade starts black, fully clear, one second,
        // fading in (the fields' defaults), so a fade asked for before this pass is kept.
        if (!isInitialized)
        {
            fadeTexture = new Texture2D(1, 1);
            fadeTexture.wrapMode = TextureWrapMode.Repeat;
            fadeTexture.SetPixel(0, 0, Color.white);
            fadeTexture.Apply();
            isInitialized = true;
        }

        alpha = Mathf.Clamp(alpha, 0, maxAlpha);

        if (alpha > 0)
        {
            var orig = GUI.color;
            // The white pixel times GUI.color yields the fade colour at the current alpha; the old
            // GUI.color is restored so later GUI calls are not tinted.
            GUI.color = new Color(color.r, color.g, color.b, alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
            GUI.color = orig;
        }
    }

    public void Update()
    {
        // Alpha moves 1/duration per second whatever maxAlpha is: duration 2 with maxAlpha 0.5
        // reaches 0.5 in 1 s. A duration of 0 or less skips this, leaving the value FadeIn or
        // FadeOut set.
        if (durationInSeconds > 0)
        {
            if (fadingIn)
            {
                if (alpha > 0)
                {
                    alpha -= Time.deltaTime * (1 / durationInSeconds);
                }
            }
            else
            {
                if (alpha < maxAlpha)
                {
                    alpha += Time.deltaTime * (1 / durationInSeconds);
                }
            }
            // The clamp lands alpha exactly on 0 or maxAlpha, which IsFadedIn and IsFadedOut
            // compare with ==.
            alpha = Mathf.Clamp(alpha, 0, maxAlpha);
        }
    }

    #region IScreenFader Members

    public void FadeIn()
    {
        FadeIn(Color.black, 1);
    }

    public void FadeOut()
    {
        FadeOut(Color.black, 1);
    }

    public void FadeIn(Color color)
    {
        FadeIn(color, 1);
    }

    public void FadeOut(Color color)
    {
        FadeOut(color, 1);
    }

    public void FadeIn(float durationInSeconds)
    {
        FadeIn(Color.black, durationInSeconds);
    }

    public void FadeOut(float durationInSeconds)
    {
        FadeOut(Color.black, durationInSeconds);
    }

    public void FadeIn(Color color, float durationInSeconds)
    {
        FadeIn(color, durationInSeconds, 1);
    }

    public void FadeOut(Color color, float durationInSeconds)
    {
        FadeOut(color, durationInSeconds, 1);
    }

    public void FadeIn(Color color, float durationInSeconds, float maxAlpha)
    {
        this.color = color;
        this.durationInSeconds = durationInSeconds;
        this.maxAlpha = maxAlpha;

        // A positive duration starts fully covered and clears over time; otherwise the screen is
        // clear at once.
        if (durationInSeconds > 0)
        {
            alpha = maxAlpha;
        }
        else
        {
            alpha = 0;
        }
        fadingIn = true;
    }

    public void FadeOut(Color color, float durationInSeconds, float maxAlpha)
    {
        this.color = color;
        this.durationInSeconds = durationInSeconds;
        this.maxAlpha = maxAlpha;

        // A positive duration starts clear and covers over time; otherwise the screen is covered
        // at maxAlpha at once.
        if (durationInSeconds > 0)
        {
            alpha = 0;
        }
        else
        {
            alpha = maxAlpha;
        }
        fadingIn = false;
    }

    public bool IsFadedIn()
    {
        return (alpha == 0);
    }

    public bool IsFadedOut()
    {
        return (alpha == maxAlpha);
    }

    #endregion

    /// <summary>
    /// True while the screen is not clear, whatever maxAlpha the fade uses.
    /// </summary>
    public bool IsFadingOut()
    {
        return (alpha != 0);
    }

    private static PosUiScreenFader posUiScreenFader = null;

    private bool isInitialized;
    private bool fadingIn = true;
    private Texture2D fadeTexture;
    private Color color = Color.black;
    private float alpha;
    private float durationInSeconds = 1;
    private float maxAlpha = 1.0f;
}
