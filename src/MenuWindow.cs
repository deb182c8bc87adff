/*
 * Opens and closes a menu window behind a fader, playing the chosen tween: fade-scale, move or
 * none. Show turns the fader on and, in a coroutine, keeps it transparent through an optional
 * delay counted in real time, then restores its alpha, starts the tween and unlocks the close
 * button. Hide locks the button, plays a tap sound, waits out the delay, tweens out and turns the
 * fader off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuWindow : MonoBehaviour {

    public enum TweenType
    {
        none,
        move,
        fadeScale
    };

    public GameObject           fader;
    public RectTransform        content;

    public Button               closeButton;

    public FadeScale            fadeScaleScript;
    public MenuMoveTo           moveScript;

    public TweenType            tween = TweenType.fadeScale;

    public Vector2				onScreenPos = Vector2.zero;

    void Start()
    {
        // The fader's RawImage is switched on before the fader is hidden, so it is visible
        // whenever Show activates the fader.
        fader.GetComponent<RawImage>().enabled = true;
        fader.SetActive(false);
        content.anchoredPosition = onScreenPos;
        content.gameObject.SetActive(false);
    }

    public void Show(float _delay = 0f)
    {
        closeButton.interactable = false;
        fader.SetActive(true);

        StartCoroutine(ShowCoroutine(_delay));
    }

    IEnumerator ShowCoroutine(float _delay)
    {
        RawImage faderImage = fader.GetComponent<RawImage>();
        Color col = faderImage.color;

        // The alpha set in the inspector is kept here and restored once the delay ends.
        float alpha = col.a;
        col.a = 0;
        faderImage.color = col;

        if (_delay > 0f)
        {
            // Real-time waits keep the delay running even while the game's time scale is 0.
            yield return new WaitForSecondsRealtime(_delay);
        }
        col.a = alpha;
        faderImage.color = col;

        switch(tween)
        {
            case TweenType.none:
                break;
            case TweenType.fadeScale:
                fadeScaleScript.Go(true);
                break;
            case TweenType.move:
                moveScript.Go(true);
                break;
        }

        closeButton.interactable = true;
    }

    public void Hide(float _delay = 0f)
    {
        closeButton.interactable = false;
        SoundManager.instance.PlayUITapSound();

        StartCoroutine(HideCoroutine(_delay));
    }

    IEnumerator HideCoroutine(float _delay)
    {
        if (_delay > 0f)
        {
            yield return new WaitForSecondsRealtime(_delay);
        }

        switch (tween)
        {
            case TweenType.none:
                break;
            case TweenType.fadeScale:
                fadeScaleScript.Go(false);
                break;
            case TweenType.move:
                moveScript.Go(false);
                break;
        }

        fader.SetActive(false);
    }
}
