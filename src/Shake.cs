/*
 * Shakes the first child's local position and rotation at random for time seconds after Go, then
 * restores both.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	public float strength = 0.05f;
	public float time = 3;

	private Vector3 origPos = new Vector3 ();
	private Vector3 pos = new Vector3 ();

	private Quaternion rot = new Quaternion ();
	private Quaternion origRot = new Quaternion ();

	private float t;
	private Transform spriteTransform;

	public void Go ()
	{
		if (spriteTransform == null)
		{
			// The child is looked up once and cached, so the object needs at least one child.
			spriteTransform = transform.GetChild (0).transform;
		}

		origPos = pos = spriteTransform.localPosition;
		origRot = rot = spriteTransform.localRotation;
		t = 0;
		this.enabled = true;
	}

	void Update () 
	{
		if (t < time)
		{

			// Each offset is uniform within ±strength around the original position; for example,
			// 0.05 gives -0.05 to 0.05.
			pos.x = origPos.x + Random.Range (0f, strength * 2) - strength;
			pos.y = origPos.y + Random.Range (0f, strength * 2) - strength;

			spriteTransform.localPosition = pos;

			// Only the raw z component of the quaternion is offset, not an angle.
			rot.z = origRot.z + Random.Range (0f, strength * 2) - strength;

			spriteTransform.localRotation = rot;


			t += Time.deltaTime;

		}
		else
		{
			this.enabled = false;
			spriteTransform.localPosition = origPos;
			spriteTransform.localRotation = origRot;
		}
	}
}
