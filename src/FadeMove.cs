/*
 * Plays a UI panel in or out by evaluating curves for x, y and alpha at one normalized progress
 * value. Go fixes the direction and applies the first pose, then either enables the component so
 * Update advances progress each frame, or calls Finish at once. Finish snaps to the end pose and
 * disables the component again. Every listed image, text and outline shares one alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeMove : MonoBehaviour
{
    public float duration = 0.3f;

    [Header("Effect parameters")]
    public AnimationCurve moveCurveX;
    [Header("Effect parameters")]
    public AnimationCurve moveCurveY;
    [Header("Effect parameters")]
    public AnimationCurve fadeCurve;

    [Header ("Definitions")]
    public GameObject controlGO;
    public RectTransform rt;
    public Image[] fadedImages;
    public Text[] fadedTexts;
    public Outline[] fadedOutlines;

    private Vector2 pos;
    private float t;
    private float lerpValue;
    private float endLerpValue;
    private bool disableAtEnd;
    private bool showing;
    private Color col;

    public void Go(bool _show)
    {
        showing = _show;

        // Showing runs the lerp from 0 to 1 and hiding from 1 to 0, so both directions read the
        // same curves, forwards or backwards.
        if (showing)
        {
            disableAtEnd = true;
            lerpValue = 0f;
            endLerpValue = 1f;
        }
        else
        {
            disableAtEnd = false;
            lerpValue = 1f;
            endLerpValue = 0f;
        }

        pos.x = moveCurveX.Evaluate(lerpValue);
        pos.y = moveCurveY.Evaluate(lerpValue);
        rt.localPosition = pos;
        SetColor(1f - lerpValue);

        if (!controlGO.activeSelf)
            controlGO.SetActive(true);

        t = 0f;
        // A zero duration would make Update divide by zero, so the end state is applied directly.
        if (duration != 0f)
            this.enabled = true;
        else
            Finish();
    }

    private void Update()
    {
        // At duration 0.3 and 60 fps each frame adds about 0.056, so t exceeds 1 on the eighteenth
        // frame.
        t += Time.deltaTime / duration;

        if (showing)
        {
            lerpValue = t;
        }
        else
        {
            lerpValue = 1f - t;
        }

        pos.x = moveCurveX.Evaluate(lerpValue);
        pos.y = moveCurveY.Evaluate(lerpValue);
        rt.localPosition = pos;
        SetColor(1f - lerpValue);

        // The last frame overshoots 1, and Finish then writes the exact end pose.
        if (t > 1f)
        {
            Finish();
        }
    }

    protected void Finish()
    {
        this.enabled = false;

        pos.x = moveCurveX.Evaluate(endLerpValue);
        pos.y = moveCurveY.Evaluate(endLerpValue);
        rt.localPosition = pos;
        SetColor(1f - endLerpValue);

        if (disableAtEnd)
            controlGO.SetActive(false);
    }

    private void SetColor(float _alpha)
    {
        // The curve receives 1 - lerp, so showing evaluates it from 1 down to 0; only alpha
        // changes, and each graphic keeps its RGB.
        float alpha = fadeCurve.Evaluate(_alpha);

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
