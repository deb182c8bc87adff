/*
 * Shows the game-over window with two ways to revive, by paying gems or by watching a rewarded ad,
 * plus a way back to the main menu. Show decides which buttons work from the gem count, ad
 * readiness and Player.reviveCount, and it shrinks the window when no ad is ready. It then turns
 * input back on after a short delay. Both revive paths restart the player through
 * Player.InitForGame and close the window.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections;


public class GameOverMenu : MonoBehaviour
{
	public static GameOverMenu instance;

	public Text adText;
	public Text gemsText;
	public Button adButton;
	public Button mainMenuButton;
	public Button gemsReviveButton;
	public RectTransform contentRT;
	public MenuWindow menuWindow;

	int _gemsNeededToRevive;
	public int gemsNeededToRevive
	{
		get 
		{ 
			return _gemsNeededToRevive; 
		}
		set 
		{ 
			_gemsNeededToRevive = value; 
		}
	}

	Vector2 contentSize;
	Vector2 contentDefaultSize;

	void Awake()
	{
		instance = this;
		contentSize = contentDefaultSize = contentRT.sizeDelta;
	}

	public void InitForGame()
	{
		// The revive cost starts at 5 each game and rises by 5 after every gem revive, giving 5,
		// 10, 15 gems.
		gemsNeededToRevive = 5;
	}

	public void Show(float _delay)
	{
		GameManager.instance.DisableInput();

		string gemsPlayerColor = "#0F0";
		// With 7 gems and a cost of 5, the button works and the text reads 5 (7) with the 7 in
		// green. With 3 gems, the count is red and the button is off.
		if(Globals.playerStats.gems[0] >= gemsNeededToRevive)
		{
			gemsReviveButton.interactable = true;
		}
		else
		{
			gemsReviveButton.interactable = false;
			gemsPlayerColor = "#F00";
		}
		gemsText.text = string.Format("{0} (<color={1}>{2}</color>)", Helpers.NumberToString(gemsNeededToRevive), gemsPlayerColor, Helpers.NumberToString(Globals.playerStats.gems[0]));

		// Without a ready ad, the window is cut to 300 units tall and the ad button is hidden.
		// Otherwise the height stored in Awake is restored.
		if(!Advertisement.IsReady("rewardedVideo"))
		{
			adText.text = string.Empty;
			adButton.interactable = false;
			contentSize.y = 300f;
			adButton.gameObject.SetActive(false);
		}
		else
		{
			contentSize.y = contentDefaultSize.y;
			adButton.gameObject.SetActive(true);

			// Only a player's first revive can come from an ad, because RevivePlayer raises
			// reviveCount.
			if(Player.instance.reviveCount == 0)
			{
				adText.text = "You can watch ad to revive with 50% of initial HP.";
				adButton.interactable = true;
			}
			else
			{
				adText.text = "Sorry, no more revives available.";
				adButton.interactable = false;
			}
		}
		contentRT.sizeDelta = contentSize;

		mainMenuButton.interactable = true;

		menuWindow.Show(_delay);
		StartCoroutine(EnableInput());
	}
	IEnumerator EnableInput()
	{
		// Input stays off while the window opens and comes back 0.3 s later.
		yield return new WaitForSeconds(0.3f);
		GameManager.instance.EnableInput();
	}

	public void Hide()
	{
		adButton.interactable = false;
		mainMenuButton.interactable = false;

		menuWindow.Hide(0f);
	}

	public void WatchAddAndRevive()
	{
		if(Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = RevivePlayer };
			Advertisement.Show("rewardedVideo", options);
			// Input stays blocked until the ad result callback reaches RevivePlayer.
			GameManager.instance.DisableInput();
		}
	}

	public void RevivePlayer(ShowResult result)
	{
		GameManager.instance.EnableInput();

		switch (result)
		{
		case ShowResult.Finished:
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}

		Player.instance.reviveCount++;
		Player.instance.InitForGame(true, null);

		Hide();
	}

	public void RevivePlayerForGems()
	{
		// A negative reward takes the revive cost from the player's gems.
		RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, -gemsNeededToRevive);
		gemsNeededToRevive += 5;

		Player.instance.InitForGame(true, null);

		Hide();
	}
}
