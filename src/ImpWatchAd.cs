/*
 * Opens a window offering gold for watching an ad at a given location. The amount comes from
 * Calculations and is kept in a static property that can be read without an instance. Hide needs
 * an earlier Show, because it resets that location's event trigger.
 */
using UnityEngine;
using UnityEngine.UI;



public class ImpWatchAd : MonoBehaviour
{
	public static ImpWatchAd instance = null;

	public MenuWindow watchAdWindow;
	public Text mainText;

	Location location;

	static int _goldAmount;
	public static int goldAmount
	{
		get { return _goldAmount; }
		set { _goldAmount = value; }
	}

	void Awake()
	{
		instance = this; 
	}

	public void Show(Location _location)
	{
		SoundManager.instance.PlayUITapSound();

		location = _location;

		goldAmount = Calculations.WatchAdInGameGold();

		mainText.text = string.Format("Greetings big friend, wanna earn <color=#ff0>{0}</color> gold coins by watching an ad?", Helpers.NumberToString(goldAmount));
		watchAdWindow.Show(0f);
	}

	public void Hide()
	{
		location.SetEventTrigger(false, 0.1f);
		watchAdWindow.Hide(0f);
	}

}
