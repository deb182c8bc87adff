using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of its Image's colour (the red low-HP flash), then calls back.
/// </summary>
public class TweenColor : MonoBehaviour
{
	public delegate void FinishedTweenColor();

	public Image image;
	public float duration = 0.5f;
	public float maxAlpha = 1f;

	private float t;
	private bool showing;
	private FinishedTweenColor callback;

	/// <summary>
	/// _show fades the colour in; otherwise it flashes at full and fades out.
	/// </summary>
	public void Go(bool _show, FinishedTweenColor _callback)
	{
		showing = _show;
		callback = _callback;
		t = 0f;
		SetAlpha();
		this.enabled = true;
	}

	void Update()
	{
		t += Time.deltaTime / duration;
		if (t >= 1f)
		{
			t = 1f;
			this.enabled = false;
		}
		SetAlpha();

		if (!this.enabled && callback != null)
		{
			callback();
		}
	}

	private void SetAlpha()
	{
		Color col = image.color;
		col.a = Mathf.Lerp(0f, maxAlpha, showing ? t : 1f - t);
		image.color = col;
	}
}
