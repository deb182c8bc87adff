/*
 * Drives the switch between the main menu and a dungeon run. Start loads saves and spawns the
 * immortals prefab only when no loading screen was used, then Init readies every manager and shows
 * the menu. StartGame and FinishGame each fade the game screen and finish their work in the fader
 * callback. The component is enabled, and so runs Update, only while the menu is up.
 */
using UnityEngine;

public class GameManager : MonoBehaviour 
{	
	public static GameManager instance;

	public delegate void ScreenFadeFinished();
	public Fader allScreenFader;
	public Fader gameFader;

	public TitleScreen titleScreen;

    public GameObject immortalsPrefab;
    GameObject _immortals;

    public GameObject immortals
    {
        get { return _immortals; }
        set { _immortals = value; }
    }

	void Awake()
	{
        Application.targetFrameRate = 60;
		instance = this;
		
		if(!Globals.usedLoadingScreen)
		{
			enabled = true;
		}
	}

	void Start()
	{
		if(!Globals.usedLoadingScreen)
		{
			LoadSave.LoadAll ();

            immortals = Instantiate(immortalsPrefab);
        }
		
		Init ();
    }

	//called on Start and after leaving the game, goes to menu
	public void Init()
	{
		
		allScreenFader.Go(false, 1.0f, 1.0f, null);
		
		EquipmentManager.instance.Init ();
		TreasureManager.instance.Init ();
		Player.instance.Init ();
		ShopManager.instance.Init ();
		SoundManager.instance.Init ();
		LocalQuestManager.instance.Init();
		
		SelectDungeon.instance.Init ();
		MainMenu.instance.Init ();
		MainMenu.instance.Show ();
		
		// selectedChar is one-based, so character 1 uses menuAreas[0].
		Globals.actualMenuArea = 
			MainMenu.instance.menuAreas[Globals.playerStats.selectedChar - 1];
	}

	public delegate void EventMessageClosed();

	public void CheckEventsAndStartGame(Location _location)
	{

	}

	//start the game (called from select dungeon page)
	public void StartGame(int _dungeonNumber)
	{
		// Disabling stops Update, so Escape no longer quits during a run; ContinueFinishingGame
		// enables it again.
		enabled = false;

		LoadSave.SaveSelectedCharacter (true);
		
		Globals.actualMenuArea = 
			MainMenu.instance.menuAreas[Globals.playerStats.selectedChar - 1];
		
		Globals.actualDungeon = _dungeonNumber;
		
		MainMenu.instance.Hide ();

		// The dungeon is entered only in ContinueStartingGame, once this fade calls back.
		gameFader.Go(true, 1.0f, 0.5f, new ScreenFadeFinished(ContinueStartingGame));
	}

	//continue starting game, called after fader finished
	public void ContinueStartingGame()
	{
		InGameMenu.instance.ToggleInGameMenu (true);
		
		AreaManager.instance.EnterDungeon ();

		// Clears fight state left from a previous run, such as a pending game over.
		FightManager.instance.Reset ();
	}

	//leave the game
	public void FinishGame()
	{
		
		gameFader.Go(true, 1.0f, 0.5f, new ScreenFadeFinished(ContinueFinishingGame));
	}

	//continue finishing game
	public void ContinueFinishingGame()
	{
		
		InGameMenu.instance.ToggleInGameMenu (false);
		
		AreaManager.instance.Deactivate ();

		gameFader.Go(false, 1.0f, 0.5f, null);
		
		enabled = true;

		MainMenu.instance.Show ();
	}
	
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Input blocking is handled by the full-screen fader.
	/// </summary>
	public void DisableInput()
	{
		allScreenFader.BlockInput();
	}

	public void EnableInput()
	{
		allScreenFader.UnblockInput();
	}

	public void OpenFacebook()
	{
		Application.OpenURL("https://www.facebook.com/rennolix.games");
	}
	
	public void OpenTwitter()
	{
		Application.OpenURL("https://twitter.com/RennolixGames");
	}

	public void OpenGooglePlay()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Rennolix");
	}
}
