using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled floating icon (treasure, key, spell, daily chest). PlayEffect starts a gentle float up
/// and down; Resett stops it and puts the icon back where it was.
/// </summary>
public class RectTransformFloat : MonoBehaviour
{
	public Image image;
	public float amplitude = 5f;
	public float period = 2f;

	// Taken by a dungeon tile, so the pool does not hand it out again.
	public bool assigned
	{
		get { return _assigned; }
		set { _assigned = value; }
	}
	private bool _assigned;

	private float t;
	private Vector3 offset;

	/// <summary>
	/// _randomStart begins at a random point of the float, so icons side by side do not move
	/// together.
	/// </summary>
	public void PlayEffect(bool _randomStart = false)
	{
		PutBack();
		t = _randomStart ? Random.Range(0f, period) : 0f;
		this.enabled = true;
	}

	public void Resett()
	{
		this.enabled = false;
		PutBack();
	}

	void Update()
	{
		t += Time.deltaTime;
		Vector3 newOffset = new Vector3(0f, amplitude * (float)System.Math.Sin(t / period * 2f * System.Math.PI), 0f);
		transform.localPosition += newOffset - offset;
		offset = newOffset;
	}

	// A deactivated icon (cleared tile, reset pool) drops its float offset too.
	void OnDisable()
	{
		PutBack();
	}

	private void PutBack()
	{
		transform.localPosition -= offset;
		offset = Vector3.zero;
	}
}
