/*
 * Builds and runs the dungeon board, a fixed 6-by-5 grid of Location tiles. Init creates the tiles
 * once, and PlayDungeon refills them on every floor: it places a start tile, a stairs-or-chest
 * tile and weighted random contents, then picks one monster to hold the key. Each tap goes to
 * EvaluateSelectedLocation, which moves a tile from hidden to enabled to shown and then passes its
 * contents to the fight, treasure, spell or encounter code. Once the key unlocks the stairs, the
 * next tap on them advances a floor through the fader; leaving saves statistics and returns to the
 * main menu. Area-effect methods scan the grid for shown monsters and apply damage, stuns or
 * strength drain, while the grid and per-floor flags live on the single static instance and
 * PlayDungeon resets them each floor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Advertisements;

public class AreaManager : MonoBehaviour
{
    public delegate void onLocationMoveFinish(Location _selectedLocation);

    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken.
    /// </summary>
    public static AreaManager instance = null;

    public GameObject locationPrefab = null;

    public Transform dungeonRoot = null;

    public float gapBetweenTiles = 2.0f;

    public Fader fader = null;

    public Sprite lockSprite = null;

    public Sprite keySprite = null;

    public LocationInfo locationLockedInfo = null;

    public ParticleController unlockStairsPS = null;

    public MenuWindow reviewDialog = null;

    const bool NEW_VERSION = true;

    public SpecialOffer specialOffer = null;
    public SpecialEncounterWizard specialEncounterWizard = null;
    public SpecialEncounterWell specialEncounterWell = null;
    public SpecialEncounterTeleport specialEncounterTeleport = null;

    public Transform locationItemsRoot = null;
    public GameObject locationItemsPrefab = null;
    List<LocationItems> locationItemsList = new List<LocationItems>();

    /// <summary>
    /// Grid size used by Awake to allocate hexaTiles and by every loop and bounds check in this
    /// class; the two must stay in step with the array.
    /// </summary>
    int totalRows = 6;
    int tileColumns = 5;

    /// <summary>
    /// Indexed [row, column]. Init places row totalRows - 1 at the top of the layout and row 0 at
    /// the bottom, so row + 1 is the tile above.
    /// </summary>
    Location[,] hexaTiles = null;

    /// <summary>
    /// Set in Init from the location prefab's height and used there as the vertical step between
    /// rows.
    /// </summary>
    float _tilesSpacingY; 
    public float tilesSpacingY
    {
        get{ return _tilesSpacingY; }
        set{ _tilesSpacingY = value; }
    }

    bool _keyFound;
    /// <summary>
    /// Reset to false by PlayDungeon on every floor; nothing in this class sets it to true.
    /// </summary>
    public bool keyFound
    {
        get{ return _keyFound; }
        set{ _keyFound = value; }
    }

    bool _keyPicked;
    public bool keyPicked
    {
        get{ return _keyPicked; }
        set{ _keyPicked = value; }
    }

    bool _stairsOrChestUnlocked;
    /// <summary>
    /// Set to true only at the end of FinishUnlockingStairsCoroutine; while false, tapping the
    /// shown stairs shows the locked message instead of going down.
    /// </summary>
    public bool stairsOrChestUnlocked
    {
        get{ return _stairsOrChestUnlocked; }
        set{ _stairsOrChestUnlocked = value; }
    }

    Location _stairsOrChestLocation;
    /// <summary>
    /// Set by PlayDungeon to the tile that received stairsOrChest contents; every unlock method
    /// acts on this tile.
    /// </summary>
    public Location stairsOrChestLocation
    {
        get{ return _stairsOrChestLocation; }
        set{ _stairsOrChestLocation = value; }
    }

    int _monstersInDungeon;
    /// <summary>
    /// Counts monsters placed on the current floor only; PlayDungeon zeroes it, while
    /// Globals.monstersTotal keeps growing across floors until EnterDungeon resets it.
    /// </summary>
    public int monstersInDungeon
    {
        get{ return _monstersInDungeon; }
        set{ _monstersInDungeon = value; }
    }

    void Awake()
    {
        instance = this;

        // The array is only allocated here and is filled by Init from Start, so no grid method may
        // run before Start.
        hexaTiles = new Location[totalRows ,tileColumns];
	}

    void Start()
    {        
        Init();
        // Runs after Init so the LocationItems it has just created start from their reset state.
        ResetLocationitems();
    }

    public void ResetLocationitems()
    {
        for(int a =0; a < locationItemsList.Count; a++)
        {
            locationItemsList[a].Reset();
        }
    }

    /// <summary>
    /// Returns the first item that is both inactive and unassigned, scanning in creation order;
    /// returns null when every item is in use.
    /// </summary>
    public LocationItems GetLocationItem()
    {
        LocationItems retval = null;

        foreach(LocationItems loc in locationItemsList)
        {
            if (!loc.gameObject.activeSelf && !loc.assigned)
            {               
               retval = loc;
               break;
            }        
        }

        return retval;
    }

	/// <summary>
	/// Advances a tile one step per call: hidden tiles become enabled, enabled tiles are revealed,
	/// and shown tiles act on what they contain.
	/// </summary>
	public void EvaluateSelectedLocation(Location _selectedLocation)
	{
		switch (_selectedLocation.state) 
		{
		case Location.State.hidden:
			_selectedLocation.EnableLocation (true);
			break;

		case Location.State.enabled:

          // Neighbours are enabled before the tile is shown, so each opened dungeon tile makes its
          // four orthogonal neighbours tappable.
          if(_selectedLocation.isDungeon)
          FindLocationsAround(_selectedLocation);

			_selectedLocation.ShowLocation (0);

                // The start tile is revealed by PlayDungeon rather than by the player, so
                // revealing it does not count as a turn action.
                if (_selectedLocation.contains != Location.Contains.first)
                {
                    ArtefactsManager.instance.ActionsPerTurn(false);

                    if (ArtefactsManager.instance.hitNewlyAppearedEquipped &&
                        _selectedLocation.contains == Location.Contains.monster)
                        ArtefactsManager.instance.CheckArtefactsWhenLocationShown(_selectedLocation);
                }
			break;

		case Location.State.shown:

			switch(_selectedLocation.contains)
			{
			case Location.Contains.nothing:
				break;

			case Location.Contains.first:
				break;

			case Location.Contains.stairsOrChest:
                {
                    // stairsOrChestUnlocked is set only after the key has reached this tile; until
                    // then the message receives a flag telling whether this is the last floor of
                    // the dungeon.
                    if (stairsOrChestUnlocked)
                    {
                        NextDungeonFloor();
                    }
                    else
                    {
                        locationLockedInfo.ShowMessage(_selectedLocation, Globals.actualDungeonFloor == Globals.floorsInDungeon);
                    }
                }
				break;

			case Location.Contains.monster:
				// A turn action is counted only when no fight is running, so taps during a fight
				// do not add actions; StartAttack is called in both cases.
				if (!FightManager.instance.fighting) 
				{					
						ArtefactsManager.instance.ActionsPerTurn (true);
				}			

					FightManager.instance.StartAttack (_selectedLocation);				

				break;

			case Location.Contains.special:
				break;

			case Location.Contains.city:
				break;

			case Location.Contains.treasure:
                // Treasure, spell and key tiles each count as a non-fight turn action.
                ArtefactsManager.instance.ActionsPerTurn(false);
				_selectedLocation.PickTreasure ();
				break;

			case Location.Contains.spell:                                
				ArtefactsManager.instance.ActionsPerTurn (false);
				_selectedLocation.FireSpell ();
				break;

			case Location.Contains.key:
				_selectedLocation.PickKey ();
				ArtefactsManager.instance.ActionsPerTurn (false);
				break;

			case Location.Contains.specialEncounter:
                _selectedLocation.ShowSpecialEncounter();
				break;
         
            case Location.Contains.watchAd:
                ImpWatchAd.instance.Show(_selectedLocation);
                break;
			}

			break;
		}
	}

    /// <summary>
    /// Example: a tile at (2,3) enables (3,3), (2,2), (2,4) and (1,3); coordinates outside the grid
    /// are dropped by EnableLocationAround.
    /// </summary>
    void FindLocationsAround(Location _location)
    {
        int row = _location.row;
        int column = _location.column;

        EnableLocationAround(row + 1, column);
        EnableLocationAround(row       , column - 1);
        EnableLocationAround(row       , column + 1);
        EnableLocationAround(row - 1, column);
    }

    void EnableLocationAround(int row , int column)
    {
        // Out-of-range coordinates are ignored, and only active tiles that are still hidden change
        // state, so enabled or shown tiles are left alone.
        if (row >= 0 && row < totalRows && column >= 0 && column < tileColumns)
        {
            if (hexaTiles[row, column].type == Location.Type.active &&
                hexaTiles[row, column].state == Location.State.hidden)
                hexaTiles[row, column].EnableLocation(true);
        }
    }

    /// <summary>
    /// Resets the run-wide counters and player revive state, refreshes quests and artefacts, and
    /// then builds floor 1 through PlayDungeon.
    /// </summary>
    public void EnterDungeon()
    {
        Globals.actualDungeonFloor = 1;
        Globals.monstersKilled = 0;
        Globals.monstersTotal = 0;
        Player.instance.reviveCount = 0;
        Player.instance.revivedByArtefact = 0;

        GameOverMenu.instance.InitForGame();
        Player.instance.InitForGame(false, null);

        LocalQuestManager.instance.Refresh();

        ArtefactsManager.instance.RefreshArtefactsStates();

        PlayDungeon();
    }

    public void EnterDungeonWithDelay(float _delay)
    {
        StartCoroutine(EnterDungeonCoroutine(_delay));
    }

    /// <summary>
    /// Waits the given number of seconds, then runs EnterDungeon.
    /// </summary>
    IEnumerator EnterDungeonCoroutine(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        EnterDungeon();
    }
       

	/// <summary>
	/// Builds one floor. Managers and flags are reset first and monstersInDungeon is zeroed before
	/// generation counts new monsters, so nothing from the previous floor leaks into this one.
	/// </summary>
	public void PlayDungeon()
	{
        InGameMenu.instance.Refresh();

		MonstersManager.instance.ResetMonsters ();

		TreasureManager.instance.ResetTreasurePrefabs ();

        SpecialEncountersManager.instance.ResetAll();

        ResetLocationitems();

        keyFound = false;
        keyPicked = false;

        stairsOrChestUnlocked = false;
        ObjectLinks.instance.keyHolder.enabled = false;

        monstersInDungeon = 0;

        LocationInfo.alreadyShown = false;

		for (int i = 0; i < totalRows; i++) 
		{
			for (int j = 0; j < tileColumns; j++) 
			{
				// Every tile is made active and cleared, so last floor's contents cannot block
				// generation, which only fills tiles whose contents are nothing.
				hexaTiles [i, j].type = Location.Type.active;
				hexaTiles [i, j].Clear ();
			}
		}			

		// The integer Random.Range excludes its upper bound, so the start row is 1..4 and the
		// start column 1..3; the start tile is never on an edge.
		int randomRow = UnityEngine.Random.Range (1, totalRows - 1);

		int randomColumn = UnityEngine.Random.Range (1, tileColumns - 1);

		hexaTiles [randomRow, randomColumn].contains = Location.Contains.first;

        // The stairs row is drawn from 1..5 and the column from 0..4, each at least 2 away from
        // the start. Both loops start equal and so run at least once, and every start value leaves
        // valid choices. Example: start (3,2) allows rows 1 or 5 and columns 0 or 4.
        int randomRow2 = randomRow;
        while (Mathf.Abs(randomRow2 - randomRow) < 2)
        {
            randomRow2 = UnityEngine.Random.Range(1, totalRows);
        }

        int randomColumn2 = randomColumn;
        while (Mathf.Abs(randomColumn2 - randomColumn) < 2)
        {
            randomColumn2 = UnityEngine.Random.Range(0, tileColumns);
        }       

        hexaTiles[randomRow2, randomColumn2].contains = Location.Contains.stairsOrChest;
        stairsOrChestLocation = hexaTiles[randomRow2, randomColumn2];

		// Fills every row using the current area's weights; the start and stairs tiles keep their
		// contents because only tiles holding nothing are drawn.
		GenerateLocationsTypeDungeon(
			0, 
			totalRows, 
			Globals.actualMenuArea.area.weightNothing,
			Globals.actualMenuArea.area.weightMonster,
			Globals.actualMenuArea.area.weightTreasure,
			Globals.actualMenuArea.area.weightSpecEncounter,
			Globals.actualMenuArea.area.weightSpell,
			true);		

        // Contents are fixed before this loop, so each tile builds its visuals from its final
        // contents.
        for (int a = 0; a < totalRows; a++)
        {
            for (int b = 0; b < tileColumns; b++)
            {
                Location loc = hexaTiles[a, b];

                loc.Generate(Globals.actualMenuArea.area, true);
            }
        }

        // The first call takes the start tile through the hidden branch. The second call runs
        // whichever branch the tile's new state selects, and the enabled branch is the one that
        // opens neighbours and skips the turn action for first contents.
        EvaluateSelectedLocation(hexaTiles[randomRow, randomColumn]);
        EvaluateSelectedLocation(hexaTiles[randomRow, randomColumn]);

        // The roots are reactivated here because DisableAfterAWhile and Deactivate hide them.
        dungeonRoot.gameObject.SetActive(true);
        locationItemsRoot.gameObject.SetActive(true);

        InGameMenu.instance.ShowDungeonFloorInfo();

        fader.Go(false, 1, 0.25f);       
	}

    /// <summary>
    /// Cleans up at once, then starts the fader with FinishExitingDungeon as its callback, so the
    /// menu switch happens at the end of the fade.
    /// </summary>
    public void LeaveDungeon()
    {
        DoStuffWhenLeavingDung();
        fader.Go(true, 1, 0.5f, FinishExitingDungeon);
    }

    /// <summary>
    /// Saves statistics and resets the key holder, fight, location items, treasures and monsters.
    /// </summary>
    public void DoStuffWhenLeavingDung()
    {
        LoadSave.SaveStatistics(true);

        ObjectLinks.instance.keyHolder.enabled = false;
        FightManager.instance.Reset();
        ResetLocationitems();
        TreasureManager.instance.ResetTreasurePrefabs();
        MonstersManager.instance.ResetMonsters();
    }

    public void LeaveDungeonWithDelay(float _delay)
    {
        StartCoroutine(LeaveDungeonCoroutine(_delay));
    }

    IEnumerator LeaveDungeonCoroutine(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        LeaveDungeon();
    }

    /// <summary>
    /// Forces a garbage collection, fades back, hides the board and shows the main menu. For a
    /// player who has not reviewed and has finished at least Dungeon.SSBOARD, Random.value &gt;
    /// 0.85 shows the review dialog about 15% of the time.
    /// </summary>
    void FinishExitingDungeon()
    {
        GC.Collect();

        fader.Go(false, 1, 0.5f);

        InGameMenu.instance.ToggleInGameMenu(false);

        Deactivate();

        MainMenu.instance.Show();
        GameManager.instance.enabled = true;

        if (!Globals.playerStats.reviewed && Globals.playerStats.finishedDungeon >= Dungeon.SSBOARD &&
            UnityEngine.Random.value > 0.85f)
        {
            reviewDialog.Show();
        }
    }      

    /// <summary>
    /// The reviewed flag is stored and saved even when _reward is false; 5000 gold is granted only
    /// when _reward is true.
    /// </summary>
    public void SaveReviewInfo(bool _reward = true)
    {
        Globals.playerStats.reviewed = true;
        LoadSave.SaveReviewed(true);

        if (_reward)
        {
            RewardsManager.instance.RewardGold(5000);
            SoundManager.instance.PlaySoundPickGold();
            CharacterInfo.instance.RefreshValuables();
        }
    }

	public void NextDungeonFloor()
	{		
		// The floor change happens in FinishNextDungeonFloor, which runs as the fader's callback.
		fader.Go (true, 1, 0.25f, FinishNextDungeonFloor);      
	}

    void FinishNextDungeonFloor()
    {   
        // Stops the unlock particles if they are still playing, so they do not carry over to the
        // new floor.
        if (unlockStairsPS.ps.isPlaying)
        {
            unlockStairsPS.StopPS();
        }

        LoadSave.SaveStatistics(true);

        fader.Go(false, 1, 0.25f);        

        // The floor number is raised before PlayDungeon, so the floor info shown there and the
        // last-floor checks see the new floor.
        Globals.actualDungeonFloor++;       

        PlayDungeon();      
    }

	void GenerateLocationsTypeDungeon(
		int startRow, 
		int endRow, 		
		int weightNothing,
		int weightMonster,
		int weightTreasure,
						 int weightSpecialEncounter,
						 int weightSpell,
						 bool _dungeon)
	{
		// Random.Range(0, totalWeight) draws 0..totalWeight-1, and the strict > tests pick
		// treasure, monster, spell and special in that order. Example: nothing 10, monster 5,
		// treasure 3, special 2, spell 1 gives 0..20: 19-20 treasure, 14-18 monster, 13 spell,
		// 11-12 special, 0-10 nothing.
		int totalWeight = weightNothing + weightMonster + weightTreasure + weightSpecialEncounter + weightSpell;

        int specEncountCount = 0;

        // Setting the count to 100 when no rewarded video is ready fails the adCount < 1 test, so
        // no watchAd tile appears; otherwise at most one is placed per floor.
        int adCount = 0;
        if(!Advertisement.IsReady("rewardedVideo"))
        {
            adCount = 100;
        }

		for (int i = startRow; i < endRow; i++) 
		{
			for (int j = 0; j < tileColumns; j++) 
			{
			    hexaTiles[i, j].isDungeon = _dungeon;

				//don't delete the first location
				if (hexaTiles[i, j].type == Location.Type.active &&
					hexaTiles[i, j].contains == Location.Contains.nothing) 
				{
					int weight = UnityEngine.Random.Range (0, totalWeight);

					if (weight > (weightNothing + weightMonster + weightSpecialEncounter + weightSpell)) 
					{
						hexaTiles [i, j].contains = Location.Contains.treasure;
		
					} 
					else if (weight > (weightNothing + weightSpecialEncounter + weightSpell)) 
					{
						hexaTiles [i, j].contains = Location.Contains.monster;
					    hexaTiles[i, j].monsterLocation.InitForGame(hexaTiles[i, j],_dungeon,false);
						monstersInDungeon++;
					    Globals.monstersTotal++;
					} 
					else if (weight > (weightNothing + weightSpecialEncounter)) 
					{
						hexaTiles [i, j].contains = Location.Contains.spell;
					} 
					else if (weight > weightNothing) 
					{
                        // Only the first special-encounter draw on a floor is kept; later ones
                        // leave the tile holding nothing but still raise the count.
                        if (specEncountCount == 0)
                        {
                            hexaTiles[i, j].contains = Location.Contains.specialEncounter;
                        }
                        else
                        {
                            hexaTiles[i, j].contains = Location.Contains.nothing;
                        }

                        specEncountCount++;
					}
                    else if (!Globals.playerStats.watchedAdInGame && UnityEngine.Random.value > 0.989f && adCount < 1)
                    {
                        hexaTiles[i, j].contains = Location.Contains.watchAd;
                        adCount++;
                    }

				}
			}
		}

		// Guarantees at least one monster per floor, because the key must be given to a monster
		// below.
		if (monstersInDungeon == 0) 
		{
			int tryCount = 100;

			do
			{
				tryCount--;

				int randomRow = UnityEngine.Random.Range(startRow,endRow);
				int randomColumn = UnityEngine.Random.Range(0,tileColumns);
				if(hexaTiles[randomRow,randomColumn].type == Location.Type.active)
				{
					// For the first 100 draws only empty active tiles are taken; once tryCount
					// drops below zero, any active tile is accepted whatever it holds.
					if(hexaTiles[randomRow,randomColumn].contains == Location.Contains.nothing ||
				   tryCount < 0)
					{
						hexaTiles[randomRow,randomColumn].contains = Location.Contains.monster;
                        hexaTiles[randomRow, randomColumn].monsterLocation.InitForGame(hexaTiles[randomRow, randomColumn], _dungeon,false);
						monstersInDungeon++;
						Globals.monstersTotal++;
					}
				}

			}while(monstersInDungeon == 0);
			
		}

		//pick the monster that holds the key
		int rnd = UnityEngine.Random.Range(0,monstersInDungeon);

		// Counts down rnd over monster tiles in row-major order, from row 0, column 0 onward.
		// Example: 3 monsters and rnd = 1 give the key to the second monster found, and the method
		// returns at once.
		for (int i = startRow; i < endRow; i++) 
		{
			for (int j = 0; j < tileColumns; j++) 
			{
				if(hexaTiles[i, j].contains == Location.Contains.monster)
				{
					if(rnd == 0)
					{
						hexaTiles[i, j].monsterLocation.holdsKey = true;
						return;
					}
					else
					{
						rnd--;
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates the tiles and their paired LocationItems once; PlayDungeon later reuses them on
	/// every floor.
	/// </summary>
	public void Init()
	{
        Vector2 sizeOfLocation = locationPrefab.GetComponent<RectTransform>().sizeDelta;
        float widthOfTile = sizeOfLocation.x;
        tilesSpacingY = sizeOfLocation.y;

        // Centres the columns on x = 0. Example: width 100 gives hexaDelta 50 and widthOffset
        // -200, so the five columns sit at -200, -100, 0, 100 and 200; the top row starts at y = 5
        // × height.
        float hexaDelta = widthOfTile / 2.0f;

		GameObject goFirst = null;

		Vector3 startingPos = new Vector3 (0f, 0f, 0f);
		float widthOffset = -tileColumns * hexaDelta + hexaDelta;
	    startingPos.x = widthOffset;
	    startingPos.y = (totalRows *tilesSpacingY) - tilesSpacingY;

		// The first row placed at the top is given index totalRows - 1, and j decreases as y moves
		// down.
		int j = totalRows - 1;
		for (int i = 0; i < totalRows; i++) 
		{
		    for (int k = 0; k < tileColumns; k++)
		    {
		        goFirst = Instantiate(locationPrefab, Vector3.zero, Quaternion.identity,
		            dungeonRoot);

		        goFirst.transform.localPosition = startingPos;

		        hexaTiles[j, k] = goFirst.GetComponent<Location>();
                hexaTiles[j, k].isDungeon = true;
                hexaTiles[j, k].row = j;
                hexaTiles[j, k].column = k;

                // Each tile gets its own LocationItems at the same local position, and its monster
                // UI fields are wired to that item's texts and images.
                LocationItems locItems = Instantiate(locationItemsPrefab, locationItemsRoot).GetComponent<LocationItems>();
                locationItemsList.Add(locItems);
                locItems.transform.localPosition = goFirst.transform.localPosition;
                hexaTiles[j, k].locationItems = locItems;
                hexaTiles[j, k].monsterLocation.monsterStrengthText = locItems.monsterStrengthText;
                hexaTiles[j, k].monsterLocation.monsterHPText = locItems.monsterHPText;

                hexaTiles[j, k].monsterLocation.redText = locItems.redText;
                hexaTiles[j, k].monsterLocation.statsRoot = locItems.statsRoot;
                hexaTiles[j, k].monsterLocation.monsterStatsAnim = locItems.monsterStatsAnim;
                hexaTiles[j, k].monsterLocation.SEImage = locItems.SEImage;

                startingPos.x += widthOfTile;
		    }

		    j--;
		    startingPos.x = widthOffset;
		    startingPos.y -= tilesSpacingY;
		}

	    // Hides the board one second after it is built.
	    StartCoroutine(DisableAfterAWhile());	        
	}

	/// <summary>
	/// Hides the board and resets monsters, treasures, location items, the key holder and the
	/// fight; the grid itself keeps its tiles.
	/// </summary>
	public void Deactivate()
	{
		dungeonRoot.gameObject.SetActive (false);
        locationItemsRoot.gameObject.SetActive(false);

		MonstersManager.instance.ResetMonsters ();

		TreasureManager.instance.ResetTreasurePrefabs ();

        ResetLocationitems();

        ObjectLinks.instance.keyHolder.enabled = false;

		FightManager.instance.Reset ();

	}

    //Locking and unlocking of locations on the game
    public void LockLocation(int _row, int _column)
    {
        // Coordinates outside the grid are ignored, so callers can pass neighbours of edge tiles
        // without checking them first.
        if (_row >= 0 && _row < totalRows && _column >= 0 && _column < tileColumns)
        {
            hexaTiles[_row, _column].LockLoc();
        }     
    }

    public void UnLockLocation(int _row, int _column)
    {
        // Same bounds rule as LockLocation.
        if (_row >= 0 && _row < totalRows && _column >= 0 && _column < tileColumns)
        {
            hexaTiles[_row, _column].UnlockLoc();
        }
    }

    /// <summary>
    /// Sends the key to the stairs-or-chest tile. It starts from the given location, which is
    /// cleared, or from the key holder when _location is null, in which case the holder is
    /// disabled.
    /// </summary>
    public void UnlockStairsOrChest(Location _location)
    {
        // The target's trigger stays off while the key moves; FinishUnlockingStairsCoroutine turns
        // it back on.
        stairsOrChestLocation.SetEventTrigger(false);
        MoveTowardsObject picIcon = RewardsManager.instance.FindPickIcon();

        Transform start = ObjectLinks.instance.keyHolder.transform;
        if (_location != null)
        {
            start = _location.transform;
            _location.Clear(false);
        }
        else
        {
            ObjectLinks.instance.keyHolder.enabled = false;
        }        

        SoundManager.instance.PlaySoundPickKey();

        // With a free pick icon, the unlock runs as the icon's callback when it arrives; without
        // one, the finish method is called at once with 1.
        if (picIcon != null)
        {
            // On the last floor of a dungeon that is not infinite the tile is a chest, which is
            // opened directly; otherwise it is stairs.
            if (Globals.actualDungeonFloor == Globals.floorsInDungeon &&
                !Globals.infiniteDungeon)
            {
                picIcon.Go(keySprite,
                    start, 
                    stairsOrChestLocation.transform, 
                    1, 
                    FinishUnlockingChest, 
                    false, 
                    true);
            }
        else
            {
                picIcon.Go(keySprite, 
                    start, 
                    stairsOrChestLocation.transform, 
                    1, 
                    FinishUnlockingStairs, 
                    false,
                    true);
        }
        }    
        else
        {
            if (Globals.actualDungeonFloor == Globals.floorsInDungeon &&
                !Globals.infiniteDungeon)
            {
                FinishUnlockingChest(1);
            }
            else
            {
                FinishUnlockingStairs(1);
            }
        }
    }

    /// <summary>
    /// Plays the unlock particles and door sound at the stairs, then finishes the unlock after a
    /// delay in the coroutine.
    /// </summary>
    public void FinishUnlockingStairs(int _amount)
    {
        unlockStairsPS.PlayPS(stairsOrChestLocation.transform.position);
        SoundManager.instance.PlaySoundDoorOpen();

        StartCoroutine(FinishUnlockingStairsCoroutine());        
    }

    IEnumerator FinishUnlockingStairsCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        // Hides and resets any treasure prefab left on the stairs tile before it gets the
        // unlocked-stairs sprite.
        if (stairsOrChestLocation.locTreasurePrefab != null)
        {
          stairsOrChestLocation.locTreasurePrefab.Resett();
          stairsOrChestLocation.locTreasurePrefab.gameObject.SetActive(false);  
        }

        stairsOrChestLocation.SetLocationSprite(Globals.actualMenuArea.area.stairsDownUnlocked, true, false);
        stairsOrChestLocation.SetEventTrigger(true);
        // Set last, so a tap on the stairs advances a floor only after the sprite and trigger are
        // in place.
        stairsOrChestUnlocked = true;
    }

    public void FinishUnlockingChest(int _amount)
    {        
        // On the final floor the chest is opened as a treasure on the stairs-or-chest tile.
        stairsOrChestLocation.PickTreasure();
    }

    public void SaveFinishInfo()
    {
        // Raises the finished count by one at most per call. Example: actualDungeon 3 and
        // finishedDungeon 2 give 3, and a later call with the same values changes nothing.
        if (Globals.actualDungeon > (int)Globals.playerStats.finishedDungeon)
        {
            Globals.playerStats.finishedDungeon++;
        }

        if (Globals.actualDungeonFloor == Globals.floorsInDungeon)
        {
            LoadSave.SaveFinishedDungeon(true);
        }
    }   

    /// <summary>
    /// Input is off while every shown monster is hit. A null artefact passes _strength unchanged;
    /// poison and mass attack derive the value from the monster's initial HP, and other artefact
    /// powers hit nothing.
    /// </summary>
    public void HitAllMonsters(int _strength, Artefact _artefact)
    {
        GameManager.instance.DisableInput();

        for (int i = 0; i < totalRows; i++)
        {
            for (int j = 0; j < tileColumns; j++)
            {
                if (hexaTiles[i, j].contains == Location.Contains.monster &&
                hexaTiles[i, j].monsterLocation.monster != null &&
                hexaTiles[i, j].state == Location.State.shown)
                {
                    if(_artefact != null)
                    {
                        switch(_artefact.artefactPower)
                        {
                            case ArtefactPower.p4_poison:
                                if(hexaTiles[i,j].monsterLocation.poisoned)
                                {
                                    // Only monsters already poisoned are hit. Example: artefact
                                    // strength 6 against initial HP 40 gives 600 / 40 = 15.
                                    float percentage = (_artefact.strength * 100.0f) / hexaTiles[i, j].monsterLocation.monsterInitialHP;
                                    hexaTiles[i, j].monsterLocation.WasHit(false,hexaTiles[i,j].monsterLocation.FinishAttackOnMonster,false,Mathf.RoundToInt(percentage));
                                }
                                break;

                            case ArtefactPower.p15_massAttack:

                                // Example: strength 6 and initial HP 40 give 0.15, so
                                // RoundToInt(15) + 1 = 16.
                                float percentage15 = ((float)_artefact.strength) / hexaTiles[i, j].monsterLocation.monsterInitialHP;
                                hexaTiles[i, j].monsterLocation.WasHit(false, hexaTiles[i, j].monsterLocation.FinishAttackOnMonster, false, Mathf.RoundToInt(percentage15 * 100) + 1);
                                break;
                        }
                    }
                    else
                    {
                        hexaTiles[i, j].monsterLocation.WasHit(false,hexaTiles[i,j].monsterLocation.FinishAttackOnMonster,false,_strength);
                    }                    
                }
            }
        }

        GameManager.instance.EnableInput();
    }

    public void HitMonstersInLine(Location _location, Artefact _artefact, float _strengthKoef)
    {
        GameManager.instance.DisableInput();

        for (int i = 0; i < totalRows; i++)
        {
            for (int j = 0; j < tileColumns; j++)
            {
                if (hexaTiles[i, j].contains == Location.Contains.monster &&
                    hexaTiles[i, j].monsterLocation.monster != null &&
                    hexaTiles[i, j].state == Location.State.shown)
                {
                    // Hits shown monsters in the same row or column as _location, skipping
                    // _location itself. Example: (2,1) hits the rest of row 2 and of column 1.
                    if(_location.row == i || _location.column == j)
                    {
                        if (_location.row == i && _location.column == j)
                        {
                            continue;
                        }

                        hexaTiles[i, j].monsterLocation.WasHit(false, hexaTiles[i, j].monsterLocation.FinishAttackOnMonster, false, Mathf.RoundToInt(_strengthKoef));
                    }
                }
            }
        }

        GameManager.instance.EnableInput();
    }


    /// <summary>
    /// _type 1 lowers each stun by one turn, 2 drains strength by the artefact's strength, and 3
    /// stuns; other values do nothing.
    /// </summary>
    public void DoSomethingWithAllEnemies(Artefact _artefact, int _type, MonsterLocation _monster)
    {
        for (int i = 0; i < totalRows; i++)
        {
            for (int j = 0; j < tileColumns; j++)
            {
                if (hexaTiles[i, j].contains == Location.Contains.monster &&
                hexaTiles[i, j].monsterLocation.monster != null &&
                hexaTiles[i, j].state == Location.State.shown)
                {
                    switch (_type)
                    {
                        case 1:
                            if (hexaTiles[i, j].monsterLocation.stunnedFor > 0)
                            {
                                hexaTiles[i, j].monsterLocation.stunnedFor--;
                            }
                            break;

                        case 2:
                            // Strength never goes below 1. Example: strength 5 drained by 7 gives
                            // -2, which is clamped to 1.
                            int newStrength = hexaTiles[i,j].monsterLocation.monsterStrength - _artefact.strength;
                            if (newStrength < 1)
                            {
                                newStrength = 1;
                            }
                            hexaTiles[i,j].monsterLocation.monsterStrength = newStrength;

                            hexaTiles[i, j].monsterLocation.RefreshStats(true, true);

                            MonstersManager.instance.ShowHitInfo(hexaTiles[i, j], 0, "    strength drain", false, Color.white);
                           
                            break;

                        case 3:
                            //case stun

                            if (hexaTiles[i, j].monsterLocation.stunnedFor <= 0)
                            {
                                // Only monsters that are not already stunned get 2 turns, so
                                // repeated use does not lengthen an existing stun.
                                hexaTiles[i, j].monsterLocation.stunnedFor = 2;
                                SoundManager.instance.PlaySoundArtefactFired();
                            }

                            break;
                    }
                }
            }
        }

        GameManager.instance.EnableInput();
    }
  

    /// <summary>
    /// Hits shown monsters within 2 rows and 2 columns of _location, excluding _location itself,
    /// using half of _strength; the outer ring takes half as much as the inner ring.
    /// </summary>
    public void HitMonstersAround(Location _location, int _strength)
    {
        int row = _location.row;
        int column = _location.column;
       
        float halfDamage = _strength / 2.0f;

        for (int i = 0; i < totalRows; i++)
        {
            for (int j = 0; j < tileColumns; j++)
            {
                if (hexaTiles[i, j].contains == Location.Contains.monster &&
                hexaTiles[i, j].monsterLocation.monster != null &&
                hexaTiles[i, j].state == Location.State.shown)
                {
                    bool hit = true;

                   if(row == i && column == j)
                   {
                       hit = false;                       
                   }

                   if (Mathf.Abs(row - i) > 2)
                   {
                       hit = false;                       
                   }

                   if (Mathf.Abs(column - j) > 2)
                   {
                       hit = false;
                   }

                   if (hit)
                   {
                       // Example: strength 20 and initial HP 50 give a half of 10. An inner-ring
                       // tile gets 10 / 50 × 100 + 1 = 21; a tile 2 rows or 2 columns away gets 10
                       // / 50 × 50 + 1 = 11.
                       int damage = Mathf.RoundToInt(halfDamage / hexaTiles[i, j].monsterLocation.monsterInitialHP * 100) + 1;

                       if (Mathf.Abs(row - i) == 2 || Mathf.Abs(column - j) == 2)
                       {
                            damage = Mathf.RoundToInt(halfDamage / hexaTiles[i, j].monsterLocation.monsterInitialHP * 50) + 1;
                       }

                       hexaTiles[i, j].monsterLocation.WasHit(false, hexaTiles[i, j].monsterLocation.FinishAttackOnMonster, false, damage);
                   }
                }
            }
        }
    }

    /// <summary>
    /// Toggles the shadow only on monster tiles the player has not yet revealed.
    /// </summary>
    public void ShowHideEnemies(bool _show)
    {
        for (int i = 0; i < totalRows; i++)
        {
            for (int j = 0; j < tileColumns; j++)
            {
                if (hexaTiles[i, j].contains == Location.Contains.monster &&
                hexaTiles[i, j].monsterLocation.monster != null &&
                hexaTiles[i, j].state != Location.State.shown)
                {
                    hexaTiles[i, j].monsterLocation.ShowMonstersShadow(_show);
                }
            }
        }
    }
	       
    /// <summary>
    /// Waits one second, moves the board root to y = -160 and hides both roots until PlayDungeon
    /// shows them again.
    /// </summary>
    IEnumerator DisableAfterAWhile()
    {
        yield return new WaitForSeconds(1.0f);

        dungeonRoot.localPosition = new Vector3(0.0f,-160.0f,0.0f);
        dungeonRoot.gameObject.SetActive(false);
        locationItemsRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns up to three different shown monsters other than _exclude, in the order found;
    /// unfilled outputs stay null.
    /// </summary>
    public void GetMonsters(MonsterLocation _exclude, out MonsterLocation _monster1, out MonsterLocation _monster2, out MonsterLocation _monster3)
    {
        _monster1 = null; _monster2 = null; _monster3 = null;

        bool foundAll = false;
        int randomRow = UnityEngine.Random.Range(0, totalRows);
        int randomColumn = UnityEngine.Random.Range(0, tileColumns);

        int totalTiles = totalRows * tileColumns;
        for(int i = 0; i < totalTiles && !foundAll; i++)
        {
            if (hexaTiles[randomRow, randomColumn].contains == Location.Contains.monster &&
                hexaTiles[randomRow, randomColumn].monsterLocation.monster != null &&
                hexaTiles[randomRow, randomColumn].state == Location.State.shown &&
                 hexaTiles[randomRow, randomColumn].monsterLocation != _exclude)
            {
                if (_monster1 == null)
                {
                    _monster1 = hexaTiles[randomRow, randomColumn].monsterLocation;
                }
                else if (_monster2 == null)
                {
                    _monster2 = hexaTiles[randomRow, randomColumn].monsterLocation;
                }
                else if (_monster3 == null)
                {
                    _monster3 = hexaTiles[randomRow, randomColumn].monsterLocation;
                    foundAll = true;
                }
            }

            // Row and column both step by one and wrap, moving diagonally from a random tile.
            // Because 6 and 5 share no factor, 30 steps visit every tile exactly once.
            randomColumn++;
            if (randomColumn >= tileColumns)
            {
                randomColumn = 0;
            }

            randomRow++;
            if (randomRow >= totalRows)
            {
                randomRow = 0;
            }
        }
    }  
}
