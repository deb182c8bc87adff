/*
 * Moves a UI rect's anchored position to a target, either instantly or by a linear slide over
 * duration that blocks game input until it lands.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationsMove : MonoBehaviour
{
    public float duration = 0.3f;

    public RectTransform rt;

    private Vector2 startPos;
    private Vector2 endPos;
    private Vector2 pos;
    private Vector2 step;
    private float totalDistance;
    private float t;
 
    public void Go(Vector2 _endPos, bool _smoothMotion)
    {
        startPos = rt.anchoredPosition;
        endPos = _endPos;
        // This is the squared distance, so the limit of 15 is about 3.9 units; a move of 3 units
        // (9 squared) leaves the rect where it is.
        totalDistance = Vector2.SqrMagnitude(endPos - startPos);

        if (totalDistance > 15f)
        {
            if (!_smoothMotion)
            {
                rt.anchoredPosition = endPos;
            }
            else
            {
                pos = startPos;
                rt.anchoredPosition = pos;
                t = 0f;

                // Only the end of Update re-enables input, so a slide must reach t > 1 to restore
                // it.
                GameManager.instance.DisableInput();
                this.enabled = true;
            }
        }
    }

    private void Update()
    {
        t += Time.deltaTime / duration;
        pos = Vector2.Lerp(startPos, endPos, t);
        rt.anchoredPosition = pos;

        if (t > 1f)
        {
            rt.anchoredPosition = endPos;
            this.enabled = false;
            GameManager.instance.EnableInput();
        }
    }
}
