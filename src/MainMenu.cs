/*
 * Singleton main-menu screen: Show and Hide switch the title screen, play button, options slide,
 * daily reward, character panel and limited shop offer together, and set isShown for other code to
 * read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour {

    public static MainMenu instance;

    public CharacterInfo characterMenu;

    public GameObject titleScreen;
    public GameObject playButton;
    public Transform snowPS;

    public MenuArea[] menuAreas;

    public MenuMoveTo optionsButton;

    public DailyReward dailyRewardScript;

	// properties
	//
    bool _isShown = false;

    public bool isShown
    {
        get { return this._isShown; }
        set { this._isShown = value; }
    }

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
    }

    //
    // SHOW
    //
    public void Show()
	{
        characterMenu.Show();
        isShown = true;
        dailyRewardScript.Show();

        titleScreen.SetActive(true);
        playButton.SetActive(true);
        optionsButton.Go(true);
        // The snow particles sit at y 860 while the menu is shown and at 900 while it is hidden.
        snowPS.localPosition = new Vector3(0, 860, 0);
        LimitedShopOffer.instance.ShowInMainMenu();
        // Only Show refreshes the in-game menu button states; Hide makes no matching call.
        InGameMenu.instance.RefreshButtonsStatus();
	}

    //
    // HIDE
    //
    public void Hide()
	{
        titleScreen.SetActive(false);
        playButton.SetActive(false);
        optionsButton.Go(false);
        snowPS.localPosition = new Vector3(0, 900, 0);
        isShown = false;

        dailyRewardScript.Hide();
        characterMenu.Hide();
        LimitedShopOffer.instance.HideInMainMenu();
    }

    /// <summary>
    /// Slides the options button in or out without touching the rest of the menu.
    /// </summary>
    public void ToggleOptionsButton(bool _state)
    {
        optionsButton.Go(_state);
    }
}
