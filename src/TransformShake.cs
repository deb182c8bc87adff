/*
 * Jitters shakeObject's local position after Go and restores it once time seconds have passed.
 */
using UnityEngine;

public class TransformShake : MonoBehaviour {
	public RectTransform shakeObject;
	public float strength = 0.05f;
	public float time = 3;

	private Vector3 origPos = new Vector3 ();
	private Vector3 pos = new Vector3 ();

	private float t;
	private float modifiedStrength;

	public void Go ()
	{
		origPos = pos = shakeObject.localPosition;
		t = 0;
		modifiedStrength = strength;
		this.enabled = true;
	}

	void Update () 
	{
		if (t < time)
		{
			
			pos.x = origPos.x + Random.Range (0f, modifiedStrength * 2) - modifiedStrength;
			// Y ranges from -s to +2s, so it leans upward. s halves every frame, so movement soon
			// becomes tiny, although the restore still waits for time.
			pos.y = origPos.y + Random.Range (0f, modifiedStrength * 3) - modifiedStrength;
			
			shakeObject.localPosition = pos;
			
			t += Time.deltaTime;
			modifiedStrength *= 0.5f;
			
		}
		else
		{
			this.enabled = false;
			shakeObject.localPosition = origPos;
		}
	}
}
