/*
 * Fades a UI Image between transparent and opaque black with Go tweens. fadeOut shows the object
 * and tweens it from clear to black; fadeIn tweens from black to clear and then hides the object.
 * Two flags mark fades in progress for isUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvFade : MonoBehaviour
{
    Image img;

    bool isFadeIn;
    bool isFadeOut;

    //=====================================================================
    // MonoBehaviour
    //=====================================================================
    // Awake
    void Awake()
    {
        isFadeIn    = false;
        isFadeOut   = false;

        img = this.gameObject.GetComponent<Image>();
    }

    // Start
    void Start()
    {
        // Hiding the object here keeps it invisible until fadeOut activates it.
        this.gameObject.SetActive(false);
    }

    //=====================================================================
    // Function
    //=====================================================================
    // SetColor
    public void SetColor(Color col)
    {
        img.color = col;
    }

    // FadeIn
    public void fadeIn(float sec, float delay = 0.0f)
    {
        // Color.black is opaque, so the tween only moves alpha from 1 to 0 and the colour stays
        // black.
        img.color = Color.black;

        Color aColor        = img.color;
        aColor.a            = 0.0f;
        Go.to(img, sec,	new GoTweenConfig().colorProp("color", aColor, false)
            .setDelay(delay)
            .onComplete(onFadeInComplete)
            );

        isFadeIn = true;
    }

    // fade_in_end
    public void onFadeInComplete(AbstractGoTween tween)
    {
        isFadeIn = false;
        // Hiding the object at alpha 0 undoes the activation done in fadeOut.
        this.gameObject.SetActive(false);
    }

    // FadeOut
    public void fadeOut(float sec, float delay = 0.0f)
    {
        this.gameObject.SetActive(true);

        // Color.clear is black at alpha 0, so raising alpha to 1 ends at opaque black.
        img.color = Color.clear;

        Color aColor = img.color;
        aColor.a = 1.0f;
        Go.to(img, sec, new GoTweenConfig().colorProp("color", aColor, false)
            .setDelay(delay)
            .onComplete(onFadeOutComplete)
            );

        isFadeOut = true;
    }

    // onFadeOutComplete
    public void onFadeOutComplete(AbstractGoTween tween)
    {
        isFadeOut = false;
    }

    // update
    public bool isUpdate()
    {
        // Flags are set when a fade starts, so this is true during its delay as well.
        return isFadeIn || isFadeOut;
    }
}
