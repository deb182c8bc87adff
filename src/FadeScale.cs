/*
 * Shows or hides a UI element by scaling it uniformly along a curve while fading the listed
 * images, texts and outlines linearly toward endAlpha. Go caches the RectTransform, sets the
 * direction and the first frame, then enables Update, or finishes at once for zero duration.
 * Update advances normalized time t by deltaTime over duration. Finish snaps to the end scale and
 * alpha, deactivates the contents after a hide and then invokes the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScale : MonoBehaviour
{
    public float duration = 0.3f;
    public float endAlpha = 1f;

    [Header("Effect parameters")]
    public AnimationCurve scaleCurve;

    [Header ("Definitions")]
    public GameObject contents;
    public Image[] fadedImages;
    public Text[] fadedTexts;
    public Outline[] fadedOutlines;

    private Vector2 scale;
    private float t;
    private float lerpValue;
    private float endLerpValue;
    private float scaleValue;
    private RectTransform rt;
    private bool disableAtEnd;
    private bool showing;
    private Color col;
    /// <summary>
    /// Replaced on every Go, so if an animation is restarted before it ends, its earlier callback
    /// is never called.
    /// </summary>
    private FinishedFadeScale callback;

    public delegate void FinishedFadeScale();

    public void Go(bool _show, FinishedFadeScale _callback = null)
    {
        // Fetched from contents on the first Go only; a later change to contents keeps the old
        // RectTransform.
        if (rt == null)
        {
            rt = contents.GetComponent<RectTransform>();
        }

        showing = _show;
        callback = _callback;

        if (showing)
        {
            disableAtEnd = false;
            lerpValue = 0f;
            endLerpValue = 1f;
        }
        else
        {
            disableAtEnd = true;
            lerpValue = 1f;
            endLerpValue = 0f;
        }

        scaleValue = scaleCurve.Evaluate(lerpValue);
        scale.x = scaleValue;
        scale.y = scaleValue;
        rt.localScale = scale;
        // Alpha is linear in the lerp: with endAlpha 0.8 and lerp 0.5 the graphics get 0.4.
        SetColor(Mathf.Lerp(0f, endAlpha, lerpValue));

        if (!contents.activeSelf)
        {
            contents.SetActive(true);
        }

        t = 0f;

        if (duration != 0f)
            this.enabled = true;
        else
            Finish();
    }

    private void Update()
    {
        t += Time.deltaTime / duration;

        if (showing)
        {
            lerpValue = t;
        }
        else
        {
            lerpValue = 1f - t;
        }

        scaleValue = scaleCurve.Evaluate(lerpValue);
        scale.x = scaleValue;
        scale.y = scaleValue;
        rt.localScale = scale;
        SetColor(Mathf.Lerp(0f, endAlpha, lerpValue));

        if (t > 1f)
        {
            Finish();
        }
    }

    protected void Finish()
    {
        // Disabling comes first, so a callback that calls Go again turns Update back on instead of
        // being switched off afterwards.
        this.enabled = false;

        scaleValue = scaleCurve.Evaluate(endLerpValue);
        scale.x = scaleValue;
        scale.y = scaleValue;
        rt.localScale = scale;
        SetColor(Mathf.Lerp(0f, endAlpha, endLerpValue));

        if (disableAtEnd)
        {
            contents.SetActive(false);
        }

        if (callback != null)
        {
            callback();
        }
    }

    private void SetColor(float alpha)
    {
        for (int i = 0; i < fadedImages.Length; i++)
        {
            col = fadedImages[i].color;
            col.a = alpha;
            fadedImages[i].color = col;
        }

        for (int i = 0; i < fadedTexts.Length; i++)
        {
            col = fadedTexts[i].color;
            col.a = alpha;
            fadedTexts[i].color = col;
        }

        for (int i = 0; i < fadedOutlines.Length; i++)
        {
            col = fadedOutlines[i].effectColor;
            col.a = alpha;
            fadedOutlines[i].effectColor = col;
        }
    }
}
