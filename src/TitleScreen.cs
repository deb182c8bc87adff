/*
 * Plays the title effects on start; HideTitleScreen fades, then its callback reverses the fade,
 * shows the main menu and deactivates the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour {

	public Fader allScreenFader;
	public ParticleController[] devilEffects;

	void Start()
	{
        for (int i = 0; i < devilEffects.Length; i++)
            devilEffects[i].PlayPS(devilEffects[i].transform.position);
	}

	public void HideTitleScreen()
	{
		allScreenFader.Go(true, 1f, 0.5f, HideTitleAndGo);
	}

	public void HideTitleAndGo()
	{
		allScreenFader.Go(false, 1f, 0.5f, null);
		MainMenu.instance.Show();
		gameObject.SetActive(false);
	}
}
