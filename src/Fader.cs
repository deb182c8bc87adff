/*
 * Fades a UI Image's alpha between zero and a target over a set time, then runs an optional
 * callback. Go sets up the run and enables the component, and Update steps it each frame. After a
 * fade-out, the component disables itself and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;


public class Fader : MonoBehaviour
{
	float startAlpha, alpha, endAlpha, t, dur;
	Image fader;
	Color col;
	GameManager.ScreenFadeFinished callback;
	bool finished;

	public delegate void onFaderFinishedFadeIn();

	void Awake()
	{
		fader = GetComponent<Image>();
		col = fader.color;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A fade-in runs from 0 to the target and a fade-out from the target to 0. The start alpha is
	/// applied at once, before the first Update.
	/// </summary>
	public void Go(bool _fadeIn, float _targetAlpha, float _duration, GameManager.ScreenFadeFinished _runWhenFinished = null)
	{
		callback = _runWhenFinished;

		if(_fadeIn)
		{
			startAlpha = alpha = 0f;
			endAlpha = _targetAlpha;
		}
		else
		{
			startAlpha = alpha = _targetAlpha;
			endAlpha = 0f;
		}

		dur = _duration;

		col.a = alpha;
		fader.color = col;

		if(!gameObject.activeSelf) 
		{
			gameObject.SetActive(true);
		}
		if( !fader.enabled ) 
		{
			fader.enabled = true;
		}

		t = 0f;
		finished = false;
		enabled = true;
	}

	void Update()
	{
		// Finishing is handled on the frame after t reaches 1, so the final alpha is drawn once
		// before the object is hidden and the callback runs.
		if(finished)
		{
			enabled = false;
			if(endAlpha == 0f)
			{
				fader.enabled = false;
				gameObject.SetActive(false);
			}
			if( callback != null ) 
			{
				callback();
			}
			return;
		}

		alpha = Mathf.Lerp(startAlpha, endAlpha, t);
		col.a = alpha;
		fader.color = col;

		// t grows by each frame's share of the duration, so a 0.5 s fade with 0.02 s frames ends
		// after 25 frames. Snapping to endAlpha removes any overshoot.
		t += Time.deltaTime / dur;
		if(t >= 1f)
		{
			col.a = endAlpha;
			fader.color = col;
			finished = true;
		}
	}

	public void BlockInput()
	{
		col.a = 0f;
		fader.enabled = true;
		gameObject.SetActive(true);
	}

	public void UnblockInput()
	{
		col.a = 0f;
		fader.enabled = false;
		gameObject.SetActive(false);
	}
}
