/*
 * Slides a RectTransform between an off-screen and an on-screen anchored position over duration
 * seconds, with separate curves shaping x and y. Go sets the endpoints, activates the object and
 * enables the component so that Update advances the tween. Finish snaps to the final spot,
 * disables the component and, after a hide, deactivates the object.
 */
using UnityEngine;

public class MenuMoveTo : MonoBehaviour {

    public AnimationCurve		motionCurveX;
    public AnimationCurve		motionCurveY;

    public RectTransform		rt;

    public Vector2				offScreenPos;
    public Vector2				onScreenPos;

    public float				duration;

    /// <summary>
    /// Progress from 0 until it passes 1; each Go resets it.
    /// </summary>
    float						t = 0;

    float						lerpValue;
    float						deltaX;
    float						deltaY;
    float                       posX;
    float                       posY;

    Vector2						startPos;
    Vector2						endPos;
    Vector2						pos;

    bool						showing;

    public void Go(bool _show)
    {
        showing = _show;

        if (_show)
        {
            startPos = offScreenPos;
            endPos = onScreenPos;
            pos = startPos;
        }
        else
        {
            startPos = onScreenPos;
            endPos = offScreenPos;

            startPos = offScreenPos;
            endPos = onScreenPos;
            // For a hide, the endpoints stay off-screen to on-screen and motion starts at the
            // on-screen end; Update then plays the curves backwards from 1 to 0.
            pos = endPos;

        }

        rt.anchoredPosition = pos;

        deltaY = endPos.y - startPos.y;
        deltaX = endPos.x - startPos.x;

        t = 0;

        if (!rt.gameObject.activeSelf)
        {
            rt.gameObject.SetActive(true);
        }

        // A duration of 0 skips Update and finishes at once, which also avoids a division by zero
        // there.
        if (duration != 0f) { this.enabled = true; }
        else { Finish(); }
    }

    void Update()
    {
        if (showing)
        {
            lerpValue = t;
        }
        else
        {
            lerpValue = 1f - t;
        }

        // E.g. a duration of 0.5 at 60 frames per second adds about 0.033 per frame, so Finish
        // comes after about 31 frames.
        t += Time.deltaTime / duration;

        pos.x = startPos.x + motionCurveX.Evaluate(lerpValue) * deltaX; 
        pos.y = startPos.y + motionCurveY.Evaluate(lerpValue) * deltaY;
        rt.anchoredPosition = pos;

        if (t > 1f)
        {
            Finish();
        }
    }

    /// <summary>
    /// Properly finish the animation
    /// </summary>

    protected void Finish()
    {
        this.enabled = false;
        
        if(showing)
        {
            rt.anchoredPosition = endPos;
        }
        else
        {
            rt.anchoredPosition = startPos;
        }

        if(!showing)
        {
            rt.gameObject.SetActive(false);
        }
    }
}
