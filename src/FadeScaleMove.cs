/*
 * Moves, scales and fades a UI element between its current spot and a target. Showing records the
 * element's position and travels toward the given destination. Hiding travels from wherever the
 * element is back to that recorded position, so a show must come before a hide. Update advances
 * normalized time t. Finish snaps to the destination, applies the end scale and alpha, deactivates
 * controlGO after a hide and runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScaleMove : MonoBehaviour
{
    public float duration = 0.3f;

    public AnimationCurve moveCurveX;
    public AnimationCurve moveCurveY;
    public AnimationCurve scaleCurve;

    public GameObject controlGO;
    public RectTransform rt;
    public Image[] fadedImages;
    public Text[] fadedTexts;
    public Outline[] fadedOutlines;

    private Vector2 pos;
    private Vector2 scale;
    private Vector2 origPos;
    private Vector2 destPos;
    private float t;
    private float lerpValue;
    private float endLerpValue;
    private float scaleValue;
    private bool disableAtEnd;
    private bool showing;
    private Color col;
    private TreasureManager.ChestFinishedOpening callback;

    public void Go(bool _show, Vector2 _destPos, TreasureManager.ChestFinishedOpening _callback = null)
    {
        showing = _show;
        callback = _callback;

        if (showing)
        {
            // origPos persists between calls, so a hide before any show returns toward the default
            // zero vector.
            origPos = rt.localPosition;
            destPos = _destPos;
        }
        else
        {
            // destPos is read before origPos is overwritten, because the remembered start becomes
            // the return target.
            destPos = origPos;
            origPos = rt.localPosition;
        }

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
        pos = origPos;
        rt.localPosition = pos;
        // Alpha is the lerp value itself, so showing fades from 0 to 1 and hiding from 1 to 0.
        SetColor(lerpValue);

        if (!controlGO.activeSelf)
            controlGO.SetActive(true);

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

        // The path uses raw t in both directions because the endpoints are already swapped for
        // hiding. Each axis is then multiplied by its curve, so a curve value of 0.5 halves that
        // coordinate toward the parent origin.
        pos = Vector2.Lerp(origPos, destPos, t);
        pos.x *= moveCurveX.Evaluate(lerpValue);
        pos.y *= moveCurveY.Evaluate(lerpValue);
        rt.localPosition = pos;
        SetColor(lerpValue);

        scaleValue = scaleCurve.Evaluate(lerpValue);
        scale.x = scaleValue;
        scale.y = scaleValue;
        rt.localScale = scale;

        if (t > 1f)
        {
            Finish();
        }
    }

    protected void Finish()
    {
        this.enabled = false;

        // The end pose is the plain destination, without the curve multipliers.
        pos = destPos;
        rt.localPosition = pos;
        SetColor(endLerpValue);

        scaleValue = scaleCurve.Evaluate(endLerpValue);
        scale.x = scaleValue;
        scale.y = scaleValue;
        rt.localScale = scale;

        if (disableAtEnd)
            controlGO.SetActive(false);

        if (callback != null)
            callback();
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
