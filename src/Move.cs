/*
 * Slides an object between its resting spot and an in-game height, shaping x and y with separate
 * curves. A show remembers the current position and moves y to inGameYPos; a hide returns to that
 * remembered spot. A zero duration snaps directly to the end.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    public float inGameYPos = 3.36f;

    public AnimationCurve motionCurveX;
    public AnimationCurve motionCurveY;

    private Vector3 startPos;
    private Vector3 endPos;
    private Vector3 pos;
    private Vector3 origPos;
    private float t;
    private float lerpValue;
    private float deltaX;
    private float deltaY;
    private float duration;
    private bool show;


    public void Go(bool _show, float _duration)
    {
        show = _show;
        duration = _duration;
        if (show)
        {
            origPos = transform.localPosition;
            startPos = transform.localPosition;
            endPos = transform.localPosition;
            endPos.y = inGameYPos;
            pos = startPos;
        }
        else
        {
            // Hiding keeps start as the home spot and end as the current spot, and runs lerpValue
            // from 1 down to 0 instead, so one formula serves both directions.
            startPos = origPos;
            endPos = transform.localPosition;
            pos = endPos;
        }

        if (duration == 0f)
        {
            if (show)
            {
                transform.localPosition = endPos;
            }
            else
            {
                transform.localPosition = startPos;
            }
        }
        else
        {
            deltaX = endPos.x - startPos.x;
            deltaY = endPos.y - startPos.y;
            transform.localPosition = pos;
            t = 0f;
            this.enabled = true;
        }
    }

    private void Update()
    {
        // lerpValue is taken before t advances, so the first frame repeats the start pose.
        if (show)
        {
            lerpValue = t;
        }
        else
        {
            lerpValue = 1f - t;
        }

        t += Time.deltaTime / duration;

        // The curves scale the offset from start: startPos.y 0, inGameYPos 3.36 and a curve value
        // of 0.5 give y 1.68.
        pos.x = startPos.x + (motionCurveX.Evaluate(lerpValue) * deltaX);
        pos.y = startPos.y + (motionCurveY.Evaluate(lerpValue) * deltaY);

        transform.localPosition = pos;

        if (t > 1f)
        {
            if (show)
            {
                transform.localPosition = endPos;
            }
            else
            {
                transform.localPosition = startPos;
            }
            this.enabled = false;
        }
    }
}
