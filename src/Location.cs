/*
 * Drives one tile of the area grid. Generate picks the tile's sprite and pre-creates its treasure,
 * spell or encounter from its type and contents. EnableLocation and ShowLocation then move the
 * tile from hidden to enabled to shown, revealing pooled treasure prefabs and arming the click
 * trigger. Clicks go through LocationClicked to the area manager, and the pick methods hand
 * rewards on before calling Clear, which returns the pooled prefab. LockLoc and UnlockLoc stack
 * locks over the current state and restore it when the last lock is lifted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Location : MonoBehaviour {

	//classes

	public enum Type {none, leftRightBorderNormal, bottomBorderNormal, upperBorderNormal, leftRightBorderDungeon, bottomBorderDungeon, upperBorderDungeon, nonActive, active};
	public enum Contains {nothing, first, stairsOrChest, treasure, material, monster, special, city, key, specialEncounter, spell, watchAd};
	public enum State {hidden, enabled, shown, locked};

	//links

	public EventTrigger eventTrigger;
	public Image buttonImage;
	public Image locationFgrImage;
	public GameObject lockImage;

	public RectTransform rt;
	public MonsterLocation monsterLocation;

	private Type _type;
	private Contains _contains;
	private State _state;

	private Sprite _locationSprite;
	private Sprite _specialLocationSprite;
	private City _city;
	private Treasure _treasure;
	private Spell _spell;
	private SpecialEncounter _specialEncounter;
	private MoveTowardsObject _treasureMoveTowards;

	private int _index;

	private int _row;
	private int _column;
	private bool _isDungeon;

	/// <summary>
	/// Pooled prefab from TreasureManager that draws this tile's treasure, spell or key. It is
	/// marked assigned while held and handed back by Clear.
	/// </summary>
	private RectTransformFloat _locTreasurePrefab;
	private LocationItems _locationItems;

	/// <summary>
	/// State saved by the first LockLoc and restored when the last lock is removed; Generate resets
	/// it to hidden.
	/// </summary>
	private State lastState = State.hidden;

	/// <summary>
	/// Number of outstanding locks. Only the step from 0 to 1 saves state, and only the step back
	/// to 0 restores it.
	/// </summary>
	private int locksCount = 0;
	/// <summary>
	/// Event trigger's enabled flag captured at the first lock and reapplied on the final unlock.
	/// </summary>
	private bool lastEventTriggerEnabled = false;

	public Type type {get{return _type;}	set {_type = value;}}
	public Contains contains {get{return _contains;}	set {_contains = value;}}
	public State state {get{return _state;}	set {_state = value;}}

	public Sprite locationSprite {get{return _locationSprite;}	set {_locationSprite = value;}}
	public Sprite specialLocationSprite {get{return _specialLocationSprite;}	set {_specialLocationSprite = value;}}
	public City city {get{return _city;}	set {_city = value;}}
	public Treasure treasure {get{return _treasure;}	set {_treasure = value;}}
	public Spell spell {get{return _spell;}	set {_spell = value;}}
	public SpecialEncounter specialEncounter {get{return _specialEncounter;}	set {_specialEncounter = value;}}
	public MoveTowardsObject treasureMoveTowards {get{return _treasureMoveTowards;}	set {_treasureMoveTowards = value;}}

	public int index {get{return _index;}	set {_index = value;}}

	public int row {get{return _row;}	set {_row = value;}}
	public int column {get{return _column;}	set {_column = value;}}
	public bool isDungeon {get{return _isDungeon;}	set {_isDungeon = value;}}

	public RectTransformFloat locTreasurePrefab {get{return _locTreasurePrefab;}	set {_locTreasurePrefab = value;}}
	public LocationItems locationItems {get{return _locationItems;}	set {_locationItems = value;}}

	/// <summary>
	/// Resets state and the saved lock state, then sets sprites by type. Dungeon border tiles take
	/// a sprite from the area's lists, and left/right ones are tinted gray. Types with no case here
	/// (none, normal borders, nonActive) keep whatever sprite they had. For active tiles the inner
	/// switch picks locationSprite and creates contents. The button then shows that sprite directly
	/// outside dungeons; inside dungeons it shows a faded accessible sprite, and locationSprite
	/// waits for ShowLocation.
	/// </summary>
	public void Generate(Area _area, bool _dungeon){

		state = State.hidden;
		lastState = State.hidden;
		lastEventTriggerEnabled = false;

		switch (type){

		case Type.bottomBorderDungeon:

			SetLocationSprite(_area.GetSprite(_area.bottomBorderSpritesDungeon), true, false);

			break;

		case Type.upperBorderDungeon:

			SetLocationSprite(_area.GetSprite(_area.upperBorderSpritesDungeon), true, false);

			break;

		case Type.leftRightBorderDungeon:

			SetLocationSprite(_area.GetSprite(_area.leftRightBorderSpritesDungeon), true, true);

			break;

		case Type.active:

			switch (contains){

			case Contains.first:

				locationSprite = Globals.actualMenuArea.area.stairsUp;

				break;

			case Contains.stairsOrChest:

				// Only on the last floor of a finite dungeon does this tile become a chest; with
				// floorsInDungeon 5 that means actualDungeonFloor 5. On other floors it stays
				// locked stairs down.
				if (Globals.actualDungeonFloor == Globals.floorsInDungeon && !Globals.infiniteDungeon) {
					
					if (_dungeon) {

						locationSprite = _area.GetSprite(_area.basicSpritesDungeon);

					}

					CreateTreasure(true, false, false);

				}
				else {

					if (_dungeon) {

						locationSprite = Globals.actualMenuArea.area.stairsDownLocked;

					}

				}

				break;

			case Contains.monster:

				if (_dungeon) {

					locationSprite = _area.GetSprite(_area.basicSpritesDungeon);

				}

				break;



			case Contains.special:

				// Modulo spreads tiles over the area's special locations: index 7 with 3 specials
				// gives entry 1.
				int _specialLocationIndex = index%Globals.actualMenuArea.area.specialLocations.Length;

				specialLocationSprite = Globals.actualMenuArea.area.specialLocations[_specialLocationIndex].specialLocationSprite;
				locationSprite = specialLocationSprite;

				if (!isDungeon) {

					AreaManager.instance.EvaluateSelectedLocation(this);
					AreaManager.instance.EvaluateSelectedLocation(this);

				}

				break;

			case Contains.city:

				locationSprite = city.citySprite;

				if (!isDungeon) {

					AreaManager.instance.EvaluateSelectedLocation(this);
					AreaManager.instance.EvaluateSelectedLocation(this);

				}

				break;

			case Contains.treasure:

				CreateTreasure(false, true, false);

				if (_dungeon) {
				
					locationSprite = _area.GetSprite(_area.basicSpritesDungeon);
					
				}
				
				break;

			case Contains.spell:

				CreateSpell();

				if (_dungeon) {
					
					locationSprite = _area.GetSprite(_area.basicSpritesDungeon);
					
				}

				break;

			case Contains.specialEncounter:

				CreateSpecialEncounter();

				if (_dungeon) {
					
					locationSprite = _area.GetSprite(_area.basicSpritesDungeon);
					
				}

				break;

			case Contains.watchAd:

				if (_dungeon) {
					
					locationSprite = _area.GetSprite(_area.basicSpritesDungeon);
					
				}

				break;
				
			default:

				if (_dungeon) {

					locationSprite = _area.GetSprite(_area.basicSpritesDungeon);

				}

				break;

			}

			if (_dungeon) {
				
				SetLocationSprite(_area.GetSprite(_area.accessibleSpritesDungeon), true, true);
				
			}
			else {
				
				SetLocationSprite(locationSprite, true, false);
				
			}

			break;

		}

	}

	/// <summary>
	/// Takes a pooled prefab, places it on the tile and picks a treasure. Flags are checked in the
	/// order chest, boss, crate. The prefab is left inactive until ShowLocation. If the pool
	/// returns null, nothing is set and treasure keeps its previous value.
	/// </summary>
	public void CreateTreasure(bool _chest, bool _crate, bool _boss){

		RectTransformFloat _locTreasure = TreasureManager.instance.GetTreasurePrefab();

		if (_locTreasure != null) {

			_locTreasure.assigned = true;
			_locTreasure.transform.position = transform.position;

			locTreasurePrefab = _locTreasure;

			if (_chest) {

				treasure = Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.chestsInArea);
				_locTreasure.image.sprite = treasure.treasureSprite;

			}
			else if (_boss) {
				
				treasure = ObjectLinks.instance.goldManyTreasure;
				_locTreasure.image.sprite = treasure.treasureSprite;
				
			}
			else if (_crate && Random.value > 0.7f) {
				
				// A crate request gives a crate only when the draw exceeds 0.7, about 30% of the
				// time; otherwise it falls through to the ordinary split.
				treasure = ObjectLinks.instance.treasureCrates[Random.Range(0, ObjectLinks.instance.treasureCrates.Length)];
				_locTreasure.image.sprite = treasure.treasureSprite;
				
			}
			else {

				// Each branch makes its own draw. Above 0.3 (70%) gives the gold/health/strength
				// list. Of the remaining 30%, a fresh draw above 0.75 gives gems (7.5% overall)
				// and the rest materials (22.5%).
				if (Random.value > 0.3f) {//gold
					
					treasure = Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.goldHealthStrengthInArea);
					_locTreasure.image.sprite = treasure.treasureSprite;

				}
				else if (Random.value > 0.75f) {//gems
					
					treasure = Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.gemsInArea);
					_locTreasure.image.sprite = treasure.treasureSprite;

				}
				else {//materials
					
					treasure = Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.materialsInArea);
					_locTreasure.image.sprite = treasure.treasureSprite;

				}

			}

		}

	}

	/// <summary>
	/// Unlike CreateTreasure, this activates the prefab and plays its effect at once, using the
	/// area's key sprite.
	/// </summary>
	public void CreateKey(){

		RectTransformFloat _locTreasure = TreasureManager.instance.GetTreasurePrefab();
		
		if (_locTreasure != null) {
			
			locTreasurePrefab = _locTreasure;

			_locTreasure.assigned = true;
			_locTreasure.transform.position = transform.position;
			_locTreasure.image.sprite = AreaManager.instance.keySprite;

			_locTreasure.gameObject.SetActive(true);
			_locTreasure.PlayEffect(false);
			
		}

	}

	/// <summary>
	/// Plays a sound chosen by state and contents, notifies the artefact manager, then lets the
	/// area manager evaluate the click. On a tile that is not enabled, a monster click while an
	/// artefact is ready fires the artefact at monsterLocation and skips evaluation.
	/// </summary>
	public void LocationClicked(){

		bool _evaluate = true;

		if (state == State.enabled) {
			switch (contains) {
			case Contains.specialEncounter:
				switch (specialEncounter.type) {
				case SpecialEncounterType.specialOffer:
					
					SoundManager.instance.PlaySoundHi();
					
					break;
				case SpecialEncounterType.wizard:
					
					SoundManager.instance.PlaySoundWizardCough();
						
					break;
				case SpecialEncounterType.well:
						
					SoundManager.instance.PlaySoundWell();
						
					break;
				case SpecialEncounterType.fountain:
						
					SoundManager.instance.PlaySoundFountain();
						
					break;
				case SpecialEncounterType.quest:
						
					SoundManager.instance.PlaySoundWizardCough();
						
					break;
				}
				break;

			case Contains.watchAd:

				SoundManager.instance.PlayImpSound();

				break;

			default:

				SoundManager.instance.PlaySoundLocationEnable();

				break;
			}
		}
		else {
			
			switch (contains) {

			case Contains.special:

				break;

			case Contains.stairsOrChest:
				
				if (!AreaManager.instance.stairsOrChestUnlocked) {

					SoundManager.instance.PlaySoundLocationLocked();

				}
				else {

					SoundManager.instance.PlaySoundLocationDefault();

				}

				break;

			case Contains.monster:

				if (ArtefactsManager.instance.artefactReadyToFire != null) {
					
					ArtefactsManager.instance.FireClickableArtefact(monsterLocation);
					_evaluate = false;

				}

				break;

			default:

				break;

			}
		}

		// Runs on every click, whether or not evaluation follows.
		ArtefactsManager.instance.LocationClicked();

		if (_evaluate) {

			AreaManager.instance.EvaluateSelectedLocation(this);

		}

	}

	/// <summary>
	/// A null sprite keeps the current image but resets its tint to white, so the faded dungeon
	/// sprite appears at full colour.
	/// </summary>
	public void EnableLocation(bool _enableEventTrigger){

		state = State.enabled;
		SetLocationSprite(null, true, false);

		if (_enableEventTrigger) {
			
			SetEventTrigger(true, 0f);
			
		}

	}

	/// <summary>
	/// Reveals the tile. The trigger is switched off first so each case can rearm it with its own
	/// delay. Enable particles play only for a dungeon tile coming from enabled that is not the
	/// first tile.
	/// </summary>
	public void ShowLocation(float _eventTriggerDelay, bool _showEffect2 = false){

		SetEventTrigger(false, 0f);

		if (state == State.enabled && contains != Contains.first && isDungeon) {

			ParticlesManager.instance.PlayParticle(ParticlesManager.instance.locationEnablePS, transform.position);
			
			if (_showEffect2) {
				
				ParticlesManager.instance.PlayParticle(ParticlesManager.instance.locationEnable2PS, transform.position);

			}

		}

		// Set after the particle check, because that check reads the previous state.
		state = State.shown;

		switch (contains) {

		case Contains.nothing:

			SetLocationSprite(locationSprite, true, false);

			break;

		case Contains.first:

			SetLocationSprite(locationSprite, true, false);

			break;

		case Contains.stairsOrChest:
			
			// A second pooled prefab is taken here for the stairs or chest itself, separate from
			// any chest treasure made in Generate; a tile that holds none keeps it, so it is released
			// with the tile.
			RectTransformFloat _treasure = TreasureManager.instance.GetTreasurePrefab();
			
			if (_treasure != null) {
				
				_treasure.assigned = true;
				_treasure.transform.position = transform.position;

				// A chest prefab created in Generate is kept; otherwise this stairs prefab becomes
				// the tile's owned prefab.
				if (locTreasurePrefab == null) {

					locTreasurePrefab = _treasure;

				}

				if (Globals.actualDungeonFloor == Globals.floorsInDungeon && !Globals.infiniteDungeon) {
						
					if (locTreasurePrefab != null) {
						
						locTreasurePrefab.gameObject.SetActive(true);

						if (treasure.floatAnimation) {

							locTreasurePrefab.PlayEffect(false);

						}
						else if (locTreasurePrefab.enabled) {
							
							locTreasurePrefab.Resett();
							
						}
						
					}

				}

				SetLocationSprite(locationSprite, true, false);
				_treasure.image.gameObject.SetActive(true);
				_treasure.PlayEffect(false);
			
				// If the key was picked earlier, the stairs or chest unlocks at once. Otherwise
				// the trigger is armed so clicks reach LocationClicked.
				if (AreaManager.instance.keyPicked) {
				
					AreaManager.instance.UnlockStairsOrChest(null);
				
				}
				else {
				
					SetEventTrigger(true, 0);
				
				}
				
			}

			break;

		case Contains.monster:

			SetLocationSprite(locationSprite, true, false);

			monsterLocation.ShowMonster();
			// Clicks open after 0.5 s, as on treasure, spell, encounter and ad tiles. The wait
			// only happens if the object is active and the trigger is currently off.
			SetEventTrigger(true, 0.5f);

			break;

		case Contains.special:

			break;

		case Contains.city:

			break;

		case Contains.treasure:

			SetEventTrigger(false, 0f);

			SetLocationSprite(locationSprite, true, false);

			if (locTreasurePrefab != null) {

				locTreasurePrefab.gameObject.SetActive(true);

				if (treasure.floatAnimation) {

					locTreasurePrefab.PlayEffect(false);

				}
				else if (locTreasurePrefab.enabled) {

					locTreasurePrefab.Resett();

				}

			}

			SetEventTrigger(true, 0.5f);

			break;

		case Contains.spell:

			SetEventTrigger(false, 0f);

			SetLocationSprite(locationSprite, true, false);

			if (locTreasurePrefab != null) {

				// A poison cloud goes off as soon as it is revealed, and FireSpell clears the
				// tile, so no trigger is armed.
				if (spell.spellPower == ArtefactPower.malus01_poisonCloud) {

					FireSpell();

				}
				else {

					locTreasurePrefab.gameObject.SetActive(true);
					
					if (spell.floatAnimation) {
						
						locTreasurePrefab.PlayEffect(false);
						
					}

					SetEventTrigger(true, 0.5f);

				}

			}
			
			break;

		case Contains.key:

			// Marks the key as found on reveal; the trigger delay comes from the caller.
			AreaManager.instance.keyFound = true;

			SetLocationSprite(locationSprite, true, false);

			if (locTreasurePrefab != null) {
				
				locTreasurePrefab.gameObject.SetActive(true);
				
				locTreasurePrefab.PlayEffect(false);
				
			}

			SetEventTrigger(true, _eventTriggerDelay);

			break;

		case Contains.specialEncounter:

			monsterLocation.ShowSpecialEncounter(specialEncounter);

			SetLocationSprite(locationSprite, true, false);

			SetEventTrigger(true, 0.5f);

			break;

		case Contains.watchAd:
		
			monsterLocation.ShowSpriteWatchAd();
		
			SetLocationSprite(locationSprite, true, false);
		
			SetEventTrigger(true, 0.5f);
		
			break;
			
		default:

			SetLocationSprite(locationSprite, true, false);

			SetEventTrigger(true, 0);

			break;

		}

	}

	/// <summary>
	/// A null sprite leaves the current sprite. Faded tints gray and otherwise white, so every call
	/// also clears an earlier fade.
	/// </summary>
	public void SetLocationSprite(Sprite _sprite, bool _enable, bool _faded){

		if (_sprite != null) {

			buttonImage.sprite = _sprite;

		}

		buttonImage.enabled = _enable;

		if (_faded) {

			buttonImage.color = Color.gray;

		}
		else {

			buttonImage.color = Color.white;

		}

	}

	/// <summary>
	/// Empties the tile and returns its pooled prefab by clearing assigned and deactivating it.
	/// Passing false keeps the foreground image, as the pick and spell paths do. Type, state and
	/// sprites are left unchanged.
	/// </summary>
	public void Clear(bool _clearFgrImage = true){

		if (_clearFgrImage) {

			locationFgrImage.enabled = false;

		}

		contains = Contains.nothing;
		specialEncounter = null;

		SetEventTrigger(false, 0);

		monsterLocation.Reset();

		lockImage.SetActive(false);
		locksCount = 0;

		if (locTreasurePrefab != null) {

			locTreasurePrefab.assigned = false;
			locTreasurePrefab.gameObject.SetActive(false);
			locTreasurePrefab = null;

		}

	}

	/// <summary>
	/// Locks stack, but only on active tiles that are hidden, enabled or already locked; a shown
	/// tile ignores the call. The first lock saves state and trigger and disables clicks. Two
	/// LockLoc calls need two UnlockLoc calls.
	/// </summary>
	public void LockLoc(){

		if (type == Type.active) {

			if (state == State.hidden || state == State.enabled || state == State.locked) {

				if (locksCount == 0) {
				
					lockImage.SetActive(true);
					
					lastEventTriggerEnabled = eventTrigger.enabled;
					lastState = state;
					
					SetEventTrigger(false, 0);
					state = State.locked;
					
				}

				locksCount ++;

			}

		}
	
	}

	/// <summary>
	/// Restores the saved trigger and state only when the count returns to zero; an unlock at zero
	/// does nothing.
	/// </summary>
	public void UnlockLoc(){

		if (type == Type.active) {
			
			if (locksCount > 0) {
				
				locksCount --;
				
				if (locksCount <= 0) {
					
					lockImage.SetActive(false);
					SetEventTrigger(lastEventTriggerEnabled, 0);
					state = lastState;
					
				}
				
			}
			
		}
		
	}

	/// <summary>
	/// Hands the treasure to RewardsManager, plays a sound by type, then either refills or empties
	/// the tile. The crate flag is read before the reward call.
	/// </summary>
	public void PickTreasure(){

		bool _crate = (treasure.treasureType == Treasure.TreasureType.crate);

		RewardsManager.instance.PickTreasure(this, treasure);

		switch (treasure.treasureType) {
		
		case Treasure.TreasureType.gold:
			
			SoundManager.instance.PlaySoundPickGold();
			
			break;
			
		case Treasure.TreasureType.gems:
			
			SoundManager.instance.PlaySoundPickTreasure();
			
			break;
			
		case Treasure.TreasureType.material:
			
			SoundManager.instance.PlaySoundPickTreasure();
			
			break;
			
		case Treasure.TreasureType.chest:
			
			if (AreaManager.instance.stairsOrChestUnlocked) {
				
				SoundManager.instance.PlaySoundPickChest();
				
			}
			else {
				
				SoundManager.instance.PlaySoundLocationLocked();
				
			}
			
			break;

		case Treasure.TreasureType.health:
			
			SoundManager.instance.PlaySoundPickPotion();
			
			break;
			
		case Treasure.TreasureType.strength:

			SoundManager.instance.PlaySoundPickSomething();

			break;
			
		case Treasure.TreasureType.crate:
			
			SoundManager.instance.PlaySoundPickCrate();
			
			break;
			
		}

		if (_crate) {

			// A crate draw above 0.35 (about 65%) draws from the gold/gems/materials split and
			// reveals the result with a 0.25 s trigger delay.
			if (Random.value > 0.35f) {

				CreateTreasure(false, false, false);
				contains = Contains.treasure;
				ShowLocation(0.25f, false);

			}

		}
		else {

			Clear(false);

		}

	}

	/// <summary>
	/// Sets keyPicked, then routes the key. If the stairs or chest is already shown, it is unlocked
	/// at once. Otherwise a pick icon flies the key sprite to the key holder and calls
	/// FinishPickingKey on arrival, or FinishPickingKey runs directly when no icon is found. The
	/// tile is cleared either way.
	/// </summary>
	public void PickKey(){

		AreaManager.instance.keyPicked = true;

		SoundManager.instance.PlaySoundPickKey();

		MoveTowardsObject _pickIcon = RewardsManager.instance.FindPickIcon();

		if (AreaManager.instance.stairsOrChestLocation.state == State.shown) {

			AreaManager.instance.UnlockStairsOrChest(this);

		}
		else if(_pickIcon != null) {

			_pickIcon.Go(AreaManager.instance.keySprite, transform, ObjectLinks.instance.keyHolder.transform, 1, FinishPickingKey, false, false, 7);
				
		}
		else {

			FinishPickingKey(1);
			
		}

		Clear(false);

	}

	/// <summary>
	/// Shows the key holder only while the stairs or chest is still unrevealed. The check is made
	/// again here because the tile may have been shown during the flight.
	/// </summary>
	public void FinishPickingKey(int _amount){

		if (AreaManager.instance.stairsOrChestLocation.state != State.shown) {

			ObjectLinks.instance.keyHolder.enabled = true;

		}

	}

	/// <summary>
	/// A delay is used only when it is positive, the object is active and the trigger would change;
	/// otherwise the trigger is set at once. raycastTarget follows the requested state immediately,
	/// even when the trigger change waits.
	/// </summary>
	public void SetEventTrigger(bool _state, float _delay = 0f){

		if (_delay > 0 && gameObject.activeInHierarchy && gameObject.activeSelf && eventTrigger.enabled != _state) {

			StartCoroutine(WaitAndSetEventTrigger(_state, _delay));

		}
		else {

			eventTrigger.enabled = _state;

		}

		buttonImage.raycastTarget = _state;

	}

	/// <summary>
	/// Coroutine behind delayed trigger changes; Unity stops it if the object is deactivated before
	/// the wait ends.
	/// </summary>
	public IEnumerator WaitAndSetEventTrigger(bool _state, float _delay){

		yield return new WaitForSeconds(_delay);

		eventTrigger.enabled = _state;

	}

	/// <summary>
	/// A null pick from the area clears the tile so it holds nothing. Otherwise the spell sprite
	/// goes on a pooled prefab that stays inactive until ShowLocation.
	/// </summary>
	public void CreateSpell(){

		spell = Globals.actualMenuArea.area.FindSpellByWeight(Globals.actualMenuArea.area.spellsInArea);

		if (spell == null) {
			
			Clear(false);
			
		}
		else {

			RectTransformFloat _locTreasure = TreasureManager.instance.GetTreasurePrefab();

			if (_locTreasure != null) {

				_locTreasure.assigned = true;
				_locTreasure.transform.position = transform.position;

				locTreasurePrefab = _locTreasure;

				locTreasurePrefab.image.sprite = spell.spellSprite;

			}

		}

	}

	/// <summary>
	/// Plays the spell's sound and a random effect, applies its power, then clears the tile; the
	/// clear happens even when spell is null.
	/// </summary>
	public void FireSpell(){

		if (spell != null) {

			if (spell.sound != null) {

				SoundManager.instance.PlayOtherSound(spell.sound);

			}

			if (spell.effectPS.Length > 0) {
				
				spell.effectPS[Random.Range(0, spell.effectPS.Length)].PlayPS(transform.position);
				
			}

			switch (spell.spellPower){

			case ArtefactPower.p10_hitMonstersAround:

				AreaManager.instance.HitMonstersAround(this, Calculations.BombPower());

				break;

			case ArtefactPower.malus01_poisonCloud:

				// Takes 6–9% of the selected character's HP, with selectedChar counting from 1: HP
				// 200 gives 12 to 18.
				int _poisonAround = Mathf.RoundToInt(Random.Range(0.06f, 0.09f) * Globals.playerStats.HP[Globals.playerStats.selectedChar-1]);

				MonstersManager.instance.ShowHitInfo(this, 0, "    poison trap", false, Color.white, false);

				Player.instance.HitPlayer(_poisonAround, FightManager.instance.FinishAttack, true, null);

				break;

			case ArtefactPower.spell_rage1:

				// Turn counters whose values also appear in the message text, so the two change
				// together.
				Player.instance.rage1 = 10;
				ObjectLinks.instance.dungeonMessage.Show("Zombie rage: strength +50% for 10 turns", 0, null, false);

				break;

			case ArtefactPower.spell_rage2:

				Player.instance.rage2 = 20;
				ObjectLinks.instance.dungeonMessage.Show("Berserk rage: strength +75% for 20 turns", 0, null, false);

				break;

			case ArtefactPower.spell_shield1:

				Player.instance.shield1 = 15;
				int _shieldValue = Calculations.Shield();
				ObjectLinks.instance.dungeonMessage.Show("Frost armor: shield " + Helpers.NumberToString(_shieldValue) + " for 15 turns", 0, null, false);

				break;

			}

		}

		Clear(false);

	}

	/// <summary>
	/// A null encounter clears the tile; a wizard sets the shared wizard discount to 0.55.
	/// </summary>
	public void CreateSpecialEncounter(){

		specialEncounter = Globals.actualMenuArea.area.FindSpecialEncounterByWeight(Globals.actualMenuArea.area.specialEncounterInArea);

		if (specialEncounter == null) {
			
			Clear(false);
			
		}
		else {

			switch (specialEncounter.type){

			case SpecialEncounterType.wizard:

				AreaManager.instance.specialEncounterWizard.discount = 0.55f;

				break;

			}

		}

	}

	/// <summary>
	/// Opens the handler for the encounter type. Both teleport types share one handler, which
	/// receives the encounter. A null encounter does nothing.
	/// </summary>
	public void ShowSpecialEncounter(){

		if (specialEncounter != null) {

			switch (specialEncounter.type){

			case SpecialEncounterType.specialOffer:

				AreaManager.instance.specialOffer.Show(this, monsterLocation);

				break;

			case SpecialEncounterType.wizard:
				
				AreaManager.instance.specialEncounterWizard.Show(this);
				
				break;

			case SpecialEncounterType.well:
				
				AreaManager.instance.specialEncounterWell.Show(this);
				
				break;
	
			case SpecialEncounterType.fountain:
				
				SpecialEncountersManager.instance.DrinkFromFountain(this);
				
				break;

			case SpecialEncounterType.quest:
				
				LocalQuestManager.instance.ShowNewQuest(this, null);
				
				break;

			case SpecialEncounterType.teleport2floors:
				
				AreaManager.instance.specialEncounterTeleport.Show(this, specialEncounter);
				
				break;

			case SpecialEncounterType.teleportToBottom:

				AreaManager.instance.specialEncounterTeleport.Show(this, specialEncounter);

				break;

			}

		}

	}

}
