/*
 * Moves a sand-storm particle from its start position toward a random point over about ten
 * seconds, since t grows by 0.1 per second. It then waits 4 to 9 seconds and starts again, but
 * only while the main menu is shown, so the cycle stops once the menu is hidden.
 */
using UnityEngine;
using System.Collections;

public class SandStormEffect : MonoBehaviour {

	public ParticleSystem sandStormPS;
	
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 pos;
	private float t;
	
	void Start () 
	{
		this.enabled = false;
		startPos = pos = transform.position;
	}
	
	void PlayEffect ()
	{
		if (MainMenu.instance.isShown)
		{
			endPos = new Vector3 (Random.Range (-2f, 0.3f), Random.Range (-2.25f, -1.4f), 0);
			t = 0;
			sandStormPS.Play ();
			this.enabled = true;
		}
	}

	
	void Update () 
	{
		pos = Vector3.Lerp (startPos, endPos, t);
		
		transform.position = pos;
		
		t += Time.deltaTime * 0.1f;

		if (t > 1f)
		{
			sandStormPS.Stop ();
		}

		// Disabling stops Update, so the wait coroutine starts only once per cycle; the coroutine
		// keeps running while the component is disabled.
		if (t > 1)
		{
			this.enabled = false;
			StartCoroutine (WaitAndContinue());
		}
	}
	
	IEnumerator WaitAndContinue ()
	{
		yield return new WaitForSeconds(Random.Range (4f, 9f));
		
		PlayEffect ();
	}
}
