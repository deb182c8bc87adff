/*
 * Flies an icon from a source to a destination in world space at a steady speed, spinning it and
 * optionally fading it, while an effect particle system plays. On arrival the icon hides and the
 * callback receives the stored value. The whole object deactivates only once both the flight and
 * the particles have finished, which Update checks each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveTowardsObject : MonoBehaviour
{
    public Transform movedTransform;
    public Image sprite;
    public ParticleSystem effectPS;
    
    private Vector3 startPos;
    private Vector3 endPos;
    private Vector3 pos;
    private Color col = Color.white;
    private float t;
    
    private float speed = 10f;
    private float speedKoef;

    private RewardsManager.TreasureReceive callback;
    private int value;

    private bool fadeEffect;
    private bool playPS;
    
    private bool PSfinished;
    private bool moveFinished;

	void Start ()
    {
        this.enabled = false;
        gameObject.SetActive(false);	    
	}

    public void Go(Sprite _sprite, Transform _sourceTransform, Transform _destTransform, int _value, RewardsManager.TreasureReceive _callback, bool _fadeEffect = false, bool _playPS = true, float _speed = 10f)
    {
        sprite.sprite = _sprite;
        callback = _callback;
        value = _value;
        startPos = _sourceTransform.position;
        endPos = _destTransform.position;
        pos = startPos;
        fadeEffect = _fadeEffect;
        playPS = _playPS;
        speed = _speed;
        // Progress per second is speed over distance, so travel takes distance / speed seconds: 20
        // units at speed 10 take 2 seconds.
        speedKoef = speed / Vector3.Magnitude((endPos - startPos));
        col.a = 1f;
        sprite.color = col;

        transform.position = pos;
        movedTransform.rotation = Quaternion.identity;
        // The moving child restarts at the parent's origin, and the parent was just placed at
        // startPos.
        movedTransform.localPosition = Vector3.zero;
        PSfinished = false;
        moveFinished = false;

        t = 0f;

        gameObject.SetActive(true);
        if (!movedTransform.gameObject.activeSelf)
            movedTransform.gameObject.SetActive(true);
        // Without particles, that half counts as done, so only the flight decides when the object
        // shuts down.
        if (playPS)
            effectPS.Play();
        else
            PSfinished = true;

        this.enabled = true;
    }

    private void Update()
    {
        if (!moveFinished)
        {
            t += Time.deltaTime * speedKoef;
            pos = Vector3.Lerp(startPos, endPos, t);
            movedTransform.position = pos;
            // The spin is 10 degrees per frame and is not scaled by deltaTime.
            movedTransform.Rotate(0f, 0f, 10f);
            if (fadeEffect)
            {
                col.a = 1f - t;
                // Fading follows t, and this clamp keeps alpha from going negative on the last
                // frame, where t overshoots 1.
                if (col.a < 0f)
                    col.a = 0f;
                sprite.color = col;
            }
            if (t > 1f)
            {
                moveFinished = true;
                movedTransform.localPosition = endPos;
                movedTransform.gameObject.SetActive(false);
                if (callback != null)
                {
                    callback(value);
                }
            }
        }
        if (!PSfinished)
        {
            if (!effectPS.isPlaying)
                PSfinished = true;
        }
        if (moveFinished && PSfinished)
        {
            this.enabled = false;
            gameObject.SetActive(false);
        }
    }
}
