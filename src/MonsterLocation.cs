/*
 * Holds the combat state of one monster on a map location and keeps its on-screen display in step
 * with it. InitForGame picks a monster from the current area, places it, and derives its strength,
 * HP and initiative from the location's row and column. ShowMonster then reveals it. WasHit runs a
 * coroutine that applies one hit and updates the HP text, and once HP reaches zero
 * FinishAttackOnMonster calls Die, which drops a key or treasure, updates the kill counters and
 * notifies quests. Setting poisoned or stunnedFor rebuilds the red status label, so redText must
 * be assigned before either setter runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MonsterLocation : MonoBehaviour {
	public Location location;
	public Text monsterStrengthText;
	public Text monsterHPText;
	public Text redText;
	public Image SEImage;
	public GameObject statsRoot;

	public Animation monsterStatsAnim;

	private Monster _monster;
	public Monster monster {
		get { return _monster; }
		set { _monster = value; }
	}

	private bool _boss;
	public bool boss {
		get { return _boss; }
		set { _boss = value; }
	}

	private int _monsterStrength;
	public int monsterStrength {
		get { return _monsterStrength; }
		set { _monsterStrength = value; }
	}

	private int _monsterHP;
	public int monsterHP {
		get { return _monsterHP; }
		set { _monsterHP = value; }
	}

	private int _monsterInitialHP;
	public int monsterInitialHP {
		get { return _monsterInitialHP; }
		set { _monsterInitialHP = value; }
	}

	private int _monsterInitiative;
	public int monsterInitiative {
		get { return _monsterInitiative; }
		set { _monsterInitiative = value; }
	}

	private int _hitCount;
	public int hitCount {
		get { return _hitCount; }
		set { _hitCount = value; }
	}

	private bool _holdsKey;
	public bool holdsKey {
		get { return _holdsKey; }
		set { _holdsKey = value; }
	}

	private bool _fighting;
	public bool fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}

	private int _stunnedForTimes;
	/// <summary>
	/// The setter rebuilds the status label. The label shows this value minus one, so a value of 1
	/// shows no stun line.
	/// </summary>
	public int stunnedFor {
		get { return _stunnedForTimes; }
		set { _stunnedForTimes = value; SetRedText(); }
	}

	private bool _poisoned;
	public bool poisoned {
		get { return _poisoned; }
		set { _poisoned = value; SetRedText(); }
	}

	/// <summary>
	/// Builds the status label from a poison line and a stun line, and hides it when neither
	/// applies. For example, poisoned true with stunnedFor 3 gives "poisoned", a line break, then
	/// "stunned 2".
	/// </summary>
	void SetRedText () {
		bool show = false;
		redText.text = string.Empty;

		if (poisoned) {
			show = true;

			if (_poisoned)
				redText.text = "poisoned";
		}


		if (stunnedFor > 1) {
			show = true;
			
			// The line break is added only when the poison line is already present.
			if (redText.text != string.Empty)
				redText.text = redText.text + "\n";

			redText.text = redText.text + string.Format("{0} {1}", "stunned", (_stunnedForTimes-1).ToString());
		}

		redText.gameObject.SetActive(show);
	}

	/// <summary>
	/// Position and stats come from the _location argument, not the location field. The dungeon and
	/// boss flags steer which monster FindMonsterByWeight returns.
	/// </summary>
	public void InitForGame(Location _location, bool _dungeon, bool _boss) {
		holdsKey = false;

		boss = _boss;

		monster = Globals.actualMenuArea.area.FindMonsterByWeight(_dungeon, _boss);
		// Places the monster half a unit below the location's centre.
		monster.transform.position = new Vector3(_location.transform.position.x, _location.transform.position.y - 0.5f, _location.transform.position.z);
		monster.assigned = true;
		
		monsterStrength = Calculations.EnemyStrength(monster, _location.row, _location.column, _boss);
		monsterHP = Calculations.EnemyHP(monster, _location.row, _location.column, _boss);
		monsterInitiative = Calculations.EnemyInitiative(monster, _location.row, _location.column, _boss);
		
		// Keeps the starting HP, which WasHitCoroutine uses for percentage-based hits.
		monsterInitialHP = monsterHP;
		// Fills in the stat texts without animating them and without forcing statsRoot visible.
		RefreshStats(false, false);
		// These setters run SetRedText, which empties and hides the status label.
		stunnedFor = 0;
		poisoned = false;
		hitCount = 0;
	}

	/// <summary>
	/// Rewinding and resetting the scale makes each play start from normal size. _show can only
	/// switch statsRoot on, never off.
	/// </summary>
	public void RefreshStats(bool _withAnimation, bool _show) {
		if (_show && !statsRoot.activeSelf)
			statsRoot.SetActive(true);

		monsterStrengthText.text = Helpers.NumberToString(monsterStrength);
		monsterHPText.text = Helpers.NumberToString(monsterHP);

		monsterStatsAnim.Rewind();
		monsterStatsAnim.gameObject.transform.localScale = Vector3.one;
		
		if (_withAnimation)
			monsterStatsAnim.Play();
	}

	/// <summary>
	/// Hides the stats, status label and special-encounter image but leaves this object active. It
	/// drops the monster reference.
	/// </summary>
	public void Reset() {
		statsRoot.SetActive(false);
		redText.gameObject.SetActive(false);
		SEImage.gameObject.SetActive(false);
		gameObject.SetActive(true);
		monster = null;
		holdsKey = false;
		stunnedFor = 0;
		poisoned = false;
	}

	/// <summary>
	/// Flips the monster by the sign of its x scale so that it faces positive in column 0 and
	/// negative in any other column. For example, a scale.x of 1 in column 2 becomes -1.
	/// </summary>
	public void ShowMonster() {
		statsRoot.SetActive(true);
		gameObject.SetActive(true);
		
		Vector3 scale = monster.transform.localScale;
		if (location.column == 0) {
			if (scale.x < 0)
				scale.x = -scale.x;
		}
		else {
			if (scale.x > 0)
				scale.x = -scale.x;
		}

		monster.transform.localScale = scale;
		
		monster.gameObject.SetActive(true);
		// Restarts the idle state on layer 0 from normalized time 0.
		monster.animator.Play("idle", 0, 0.0f);

		// Locks the surrounding locations while the monster is shown. Die unlocks them again.
		MonstersManager.instance.LockUnlockLocationsAround(location, true);
	}

	/// <summary>
	/// With no monster present, this clears fighting and calls the callback at once, so the
	/// caller's flow still continues.
	/// </summary>
	public void WasHit(bool _playerAttacks, FightManager.FinishedAttack _callback, bool _useArtefacts = true, int _percentOfMonsterHP = 0) {
		if (monster != null)
			StartCoroutine(WasHitCoroutine(_playerAttacks, _callback, _useArtefacts, _percentOfMonsterHP));
		else {
			fighting = false;
			if (_callback != null)
				_callback();
		}
	}

	/// <summary>
	/// The steps run in this order: artefact checks before the hit, damage calculation, player
	/// animation, HP reduction and display, artefact checks after the hit, a pause, death
	/// artefacts, FinishAttackOnMonster, and finally the callback.
	/// </summary>
	private IEnumerator WasHitCoroutine(bool _playerAttacks, FightManager.FinishedAttack _callback, bool _useArtefacts, int _percentOfMonsterHP) {
		if (_playerAttacks)
			FightManager.instance.fighting = true;
		
		string infoText = string.Empty;
		if (_useArtefacts) {
			ArtefactsManager.instance.CheckArtefactsBeforePlayersAttack(this);
		}

		int strength = 0;
		if (!_useArtefacts)
			strength = Mathf.RoundToInt(monsterInitialHP * (_percentOfMonsterHP / 100.0f));
		else
			strength = Calculations.PlayerHitStrength();

		// Damage is at least 1. For example, 3 percent of 10 HP rounds to 0 and becomes 1.
		if (strength < 1) strength = 1;

		// The full strength is counted even when it exceeds the monster's remaining HP.
		Globals.playerStats.totalDamageDealt += strength;

		if (_playerAttacks) {
			// selectedChar is one-based, so 1 is subtracted to index the animators.
			Player.instance.playerAnimators[Globals.playerStats.selectedChar - 1].Play("Attack1H");
			yield return new WaitForSeconds(0.3f);
			Player.instance.playerAnimators[Globals.playerStats.selectedChar - 1].Play("Stand");
		}

		SoundManager.instance.PlaySoundHit();
		monsterHP -= strength;

		// HP is clamped at zero. The hurt trigger fires only when the monster survives the hit.
		if (monsterHP <= 0)
			monsterHP = 0;
		else if (monster != null && monster.animator != null)
			monster.animator.SetTrigger("hurt1");

		MonstersManager.instance.ShowHitInfo(location, strength, infoText, true, MonstersManager.instance.hitColor, true);
		++hitCount;

		monsterHPText.text = Helpers.NumberToString(monsterHP);

		if (_useArtefacts)
			ArtefactsManager.instance.CheckArtefactsAfterPlayersAttack(this);
		
		if (_playerAttacks)
			yield return new WaitForSeconds(0.25f);

		if (monsterHP <= 0 && _useArtefacts)
			ArtefactsManager.instance.CheckArtefactsAfterMonsterDies(this);

		// Calls Die when HP is zero, before the callback runs.
		FinishAttackOnMonster();

		if (_callback != null)
			_callback();
	}

	private void ShowBones() {
		// Picks a random bones sprite. Random.Range with ints excludes the upper bound, so the
		// index stays within the array.
		location.locationFgrImage.sprite = ObjectLinks.instance.bonesSprites[Random.Range(0, ObjectLinks.instance.bonesSprites.Length)];
		location.locationFgrImage.enabled = true;
	}

	/// <summary>
	/// Moves the shared encounter characters to this location. For a well or fountain, SEImage
	/// keeps its previous sprite if the encounter supplies none. Stats are hidden afterwards in
	/// every case.
	/// </summary>
	public void ShowSpecialEncounter(SpecialEncounter _specialEncounter) {
		switch (_specialEncounter.type) {
		case SpecialEncounterType.specialOffer:
			MonstersManager.instance.specialOfferCharacter.transform.position = location.transform.position;
			MonstersManager.instance.specialOfferCharacter.SetActive(true);
			break;
		case SpecialEncounterType.wizard:
			MonstersManager.instance.wizardCharacter.transform.position = location.transform.position;
			MonstersManager.instance.wizardCharacter.SetActive(true);
			break;
		case SpecialEncounterType.well:
			if (_specialEncounter.specialEncounterSprite != null) {
				SEImage.sprite = _specialEncounter.specialEncounterSprite;
			}
			SEImage.gameObject.SetActive(true);
			break;
		case SpecialEncounterType.fountain:
			if (_specialEncounter.specialEncounterSprite != null) {
				SEImage.sprite = _specialEncounter.specialEncounterSprite;
			}
			SEImage.gameObject.SetActive(true);
			break;
		case SpecialEncounterType.quest:
			MonstersManager.instance.questCharacter.transform.position = location.transform.position;
			MonstersManager.instance.questCharacter.SetActive(true);
			break;
		case SpecialEncounterType.teleport2floors:
			SpecialEncountersManager.instance.ShowSETeleport(location, _specialEncounter);
			break;
		case SpecialEncounterType.teleportToBottom:
			SpecialEncountersManager.instance.ShowSETeleport(location, _specialEncounter);
			break;
		}
		statsRoot.SetActive(false);
		gameObject.SetActive(true);
	}

	public void ShowSpriteWatchAd() {
		Vector3 position = location.transform.position;
		// Uses the same half-unit downward offset that InitForGame gives monsters.
		position.y -= 0.5f;
		MonstersManager.instance.spriteWatchAdCharacter.transform.position = position;
		MonstersManager.instance.spriteWatchAdCharacter.SetActive(true);
		statsRoot.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// The animator, key flag and monster are copied into locals before location.Clear(false) runs,
	/// and they are read from these copies afterwards.
	/// </summary>
	public void Die() {
		if (monster != null) {
			ParticlesManager.instance.PlayParticle(ParticlesManager.instance.monsterDeathPS, transform.position);

			Animator _animator = monster.animator;
			MonstersManager.instance.LockUnlockLocationsAround(location, false);

			bool _boss = boss;
			bool _holdsKey = holdsKey;
			bool showBones = false;

			Monster deadMonster = monster;

			++Globals.monstersKilled;
			++Globals.playerStats.totalMonstersKilled;

			fighting = false;
			FightManager.instance.fighting = false;

			location.Clear(false);

			if (_holdsKey) {	// key is released when monster is dying; it has priority over treasure
				location.contains = Location.Contains.key;
				location.CreateKey();
				showBones = true;
			}
			else if (Calculations.MonsterDiedShowTreasure(deadMonster)) {
				location.contains = Location.Contains.treasure;
				location.CreateTreasure(false, false, deadMonster.boss);
				showBones = true;
			}

			// Only non-boss kills count down monstersInDungeon. When the count reaches zero, a
			// gold reward message is shown.
			if (!boss) {
				--AreaManager.instance.monstersInDungeon;

				if (AreaManager.instance.monstersInDungeon == 0) {
					int goldAmount = Calculations.GetTreasureAmount(ObjectLinks.instance.goldManyTreasure);
					ObjectLinks.instance.dungeonMessage.Show("You found and defeated all monsters!", goldAmount, ObjectLinks.instance.goldManyTreasure.treasureSprite, true);
				}
			}

			LocalQuestManager.instance.EvaluateQuests(deadMonster.monsterIndex, null, 1);
			
			// When a key or treasure was dropped, the location is disabled and shown again after
			// 0.5.
			if (showBones)
			{
				location.EnableLocation(false);
				location.ShowLocation(0.5f, false);
			}
			// Bones are set on the location's foreground image whether or not anything was
			// dropped.
			ShowBones();

			if (_animator != null) {
				// The dead trigger goes to the animator captured before the location was cleared.
				_animator.SetTrigger("dead");
			}
		}
	}

	public void FinishAttackOnMonster() {
		if (monsterHP <= 0)
			Die();
	}

	/// <summary>
	/// Stats are visible exactly when the shadow is not. The monster's own object is activated
	/// either way, so a monster must be assigned.
	/// </summary>
	public void ShowMonstersShadow(bool _show) {
		statsRoot.SetActive(!_show);
		gameObject.SetActive(_show);
		monster.gameObject.SetActive(true);
	}
}
