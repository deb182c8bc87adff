/*
 * Shows a one-time locked-door hint saying a monster holds the key, and hides the info window with
 * its close buttons disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LocationInfo : MonoBehaviour {

	public Text locationInfoText;

	public MenuWindow LocationInfoWindow; 

	public RectTransform windowRT;

	public Button closeBut1;
	public Button closeBut2;

	/// <summary>
	/// Static, so the hint shows once across all instances until the property is set back to false.
	/// </summary>
	private static bool _alreadyShown = false;

	public static bool alreadyShown {get{return _alreadyShown;}	set {_alreadyShown = value;}}

	public void ShowMessage(Location _location, bool _chest){

		if (!alreadyShown) {

			alreadyShown = true;

			if (_chest) {

				ObjectLinks.instance.dungeonMessage.Show("Get the key from one of the monsters.", 0, null, false);

			}
			else {

				ObjectLinks.instance.dungeonMessage.Show("One of the monsters holds key to the door.", 0, null, false);

			}

			SoundManager.instance.PlaySoundLocationLocked();

		}

	}

	/// <summary>
	/// Coroutine that sets both close buttons' interactable flag after the delay.
	/// </summary>
	IEnumerator SetCloseBut(float _delay, bool _state){

		yield return new WaitForSeconds(_delay);

		closeBut1.interactable = _state;
		closeBut2.interactable = _state;

	}

	public void HideMessage(){

		SoundManager.instance.PlayUITapSound();

		// Both buttons are made non-interactable before the window hides and stay that way
		// afterwards.
		closeBut1.interactable = false;
		closeBut2.interactable = false;

		LocationInfoWindow.Hide(0);

	}

}
