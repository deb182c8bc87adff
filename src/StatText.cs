using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD counter (gold, level, HP, strength). Its transform is also where picked-up treasure
/// icons fly to.
/// </summary>
public class StatText : MonoBehaviour
{
	public Text valueText;
	public float pulseDuration = 0.3f;
	public float pulseScale = 1.3f;

	private float t = 1f;

	/// <summary>
	/// With _animate the counter pulses once.
	/// </summary>
	public void SetAnimatedText(string _text, bool _animate)
	{
		valueText.text = _text;
		if (_animate)
		{
			t = 0f;
			this.enabled = true;
		}
	}

	void Update()
	{
		t += Time.deltaTime / pulseDuration;
		if (t >= 1f)
		{
			t = 1f;
			this.enabled = false;
		}
		// Grows to pulseScale halfway through and shrinks back to 1.
		float scale = Mathf.Lerp(pulseScale, 1f, Mathf.Abs(t * 2f - 1f));
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
