/*
 * Applies the effects of the up to four artefacts equipped by the selected character during
 * combat, turns and taps on the dungeon. Game code calls the public Check... hooks at fixed
 * moments of a fight, and each hook calls FireArtefactsWithPower for one or more powers. That
 * method looks up the equipped artefact in each slot, rolls its probability and sends it to a
 * Fire... method that changes player or monster stats and starts sounds, hit text or bolt effects.
 * Bolt effects are drawn by Update, which runs only while the component is enabled and switches
 * itself off after 15 frames. Tap-fired artefacts go through PrepareClickableArtefact, and the
 * fireball and instant-death kinds then wait for FireClickableArtefact with the chosen monster.
 */
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ArtefactsManager : MonoBehaviour
{   
	/// <summary>
	/// Which bolt effect Update triggers each frame; Update resets it to EffectType.nothing when
	/// its frame count runs out.
	/// </summary>
	public EffectType currentlyPlaying { get { return _currentlyPlaying; } set { _currentlyPlaying = value; } }

	// POISONOUS
	public bool poisonArtefactEquipped { get { return _poisonArtefactEquipped; } set { _poisonArtefactEquipped = value; } }
	private EffectType	_currentlyPlaying;
	private bool		_poisonArtefactEquipped;

	// CLICKABLE
	public bool 		clickableArtefactEquipped { get { return _clickableArtefactEquipped; } set { _clickableArtefactEquipped = value; } }
	private bool 		_clickableArtefactEquipped;

	// COUNT DOWN
	public bool 		countDownArtefactEquipped { get { return _countDownArtefactEquipped; } set { _countDownArtefactEquipped = value; } }
	private bool 		_countDownArtefactEquipped;

    // STUN
    public bool stunArtefactEquipped { get { return _stunArtefactEquipped; } set { _stunArtefactEquipped = value; } } 
	private bool _stunArtefactEquipped;

    // NEWLY APPEARED
    public bool         hitNewlyAppearedEquipped { get { return _hitNewlyAppearedEquipped; } set { _hitNewlyAppearedEquipped = value; } }
    private bool        _hitNewlyAppearedEquipped;

    // SEEING EYE
    public bool seeingEyeEquipped { get { return _seeingEyeEquipped; } set { _seeingEyeEquipped = value; } }
    private bool _seeingEyeEquipped;
    /// <summary>
    /// Frames left for the current bolt effect; OnEnable sets it to 15 and Update counts it down to
    /// 0.
    /// </summary>
    private int count;

    // - - - - - - 
    public static ArtefactsManager instance;

    /// <summary>
    /// Not read in this class; exposed for other code through the shared instance.
    /// </summary>
    public AnimationCurve       upgradeCurve;
    public LightningBoltScript  lightningEffect;
    public LightningBoltScript  lightningEffect2;
    public LightningBoltScript  lightningEffect3;
    public LightningBoltScript  fireballEffect;
    public Text                 selectMonsterText;
    /// <summary>
    /// FireLokisSpell starts it with the dead monster's transform and the first strength icon as
    /// its two end points.
    /// </summary>
    public LokisSpell           lokisSpell;

	public Artefact				artefactReadyToFire { get { return _artefactReadyToFire; } set { _artefactReadyToFire = value; } }
	public ArtefactSlot			tappedArtefactSlot { get { return _tappedArtefactSlot;  }set { _tappedArtefactSlot = value; } }
    public int                  seeingEyeCountDown { get { return _seeingEyeCountDown; } set { _seeingEyeCountDown = value; } }

    /// <summary>
    /// Any change from 0 to a positive value rewards that much strength, and any change to zero or
    /// below from a non-negative value rewards minus the old amount. Example: 0 to 5 calls
    /// RewardStrength(5), then 5 to 0 calls RewardStrength(-5). A change from 3 to 5 only stores 5
    /// and calls nothing.
    /// </summary>
    public int                  addedStrengthToPlayer { get { return _addedStrengthToPlayer; } set { if ((_addedStrengthToPlayer == 0) && (value>0)) { RewardsManager.instance.RewardStrength(value); } else if ((_addedStrengthToPlayer>=0)&&(value <= 0)) { RewardsManager.instance.RewardStrength(-_addedStrengthToPlayer); } _addedStrengthToPlayer = value; } }
    private int                 _addedStrengthToPlayer;

	private Artefact 		_artefactReadyToFire;
	private ArtefactSlot	_tappedArtefactSlot;

    private int             _seeingEyeCountDown;

	/// <summary>
	/// Reused on every FireArtefactsWithPower call; entry i holds the artefact in slot i+1 when it
	/// has the requested power, else null.
	/// </summary>
	private Artefact[]  	artefactsToFire = new Artefact[4];

    /// <summary>
    /// Set by FireThorsHammer and read by Update, so Update triggers a lightning bolt only for
    /// monsters that were actually hit.
    /// </summary>
    private MonsterLocation hitMonster1;
    private MonsterLocation hitMonster2;
    private MonsterLocation hitMonster3;

	void Awake ()
	{
		// Only the most recently awakened component is reachable through instance.
		instance = this;
	}

	/// <summary>
	/// Rebuilds the equipped flags from the four inventory slots, which ActionsPerTurn uses to
	/// decide whether to run its per-slot work. All flags are cleared first, so a flag set for an
	/// artefact that has since been removed does not stay set.
	/// </summary>
	public void RefreshArtefactsStates()
	{
		poisonArtefactEquipped = false;
		clickableArtefactEquipped = false;
        countDownArtefactEquipped = false;
        stunArtefactEquipped = false;
        hitNewlyAppearedEquipped = false;
        seeingEyeEquipped = false;

        for (int i = 0; i < 4; i++)
		{
			Artefact	tArtefact = InventoryManager.instance.ArtefactInSlot(i + 1);

			if (tArtefact != null) 
			{
				if (tArtefact.artefactPower == ArtefactPower.p4_poison) { poisonArtefactEquipped = true; }
				if (tArtefact.triggeredByPlayer) { clickableArtefactEquipped = true; }
				if (tArtefact.countDown) { countDownArtefactEquipped = true; }
                if (tArtefact.artefactPower == ArtefactPower.p7_stun) { stunArtefactEquipped = true; }
                if (tArtefact.artefactPower == ArtefactPower.p18_massStun) { stunArtefactEquipped = true; }
                if (tArtefact.artefactPower == ArtefactPower.p11_hitNewlyAppearedMonsters) { hitNewlyAppearedEquipped = true;  }
                if (tArtefact.artefactPower == ArtefactPower.p11_hitNewlyAppearedMonsters) { seeingEyeEquipped = true;  }
            }
		}

        // Setting zero here goes through the setter, so any strength added earlier is taken back
        // from the player.
        addedStrengthToPlayer = 0;
    }


	/// <summary>
	/// Called before the player's hit. Critical strike goes first, so a Thor's Hammer that fires in
	/// the same call uses strength already multiplied by the critical.
	/// </summary>
	public void			CheckArtefactsBeforePlayersAttack(MonsterLocation _monster)
	{
        FireArtefactsWithPower(ArtefactPower.p1_criticalStrike, _monster);
        FireArtefactsWithPower(ArtefactPower.p2_reduceEnemySTR, _monster);
        FireArtefactsWithPower(ArtefactPower.p17_shield, _monster);
        FireArtefactsWithPower(ArtefactPower.p19_thorsHammer, _monster);
    }
	public void			CheckArtefactsAfterPlayersAttack(MonsterLocation _monster)
	{
        FireArtefactsWithPower(ArtefactPower.p3_healAfterAttack, _monster);
        // Poison, stun and mass stun are tried only on a monster that is neither poisoned nor
        // stunned, so they do not stack. The condition is checked again before each one, so once
        // poison has fired the stun powers are skipped.
        if ((_monster.poisoned==false)&&(_monster.stunnedFor<=0)) { FireArtefactsWithPower(ArtefactPower.p4_poison, _monster); }
        if ((_monster.poisoned == false) && (_monster.stunnedFor <= 0)) { FireArtefactsWithPower(ArtefactPower.p7_stun, _monster); }
        if ((_monster.poisoned == false) && (_monster.stunnedFor <= 0)) { FireArtefactsWithPower(ArtefactPower.p18_massStun, _monster); }
        FireArtefactsWithPower(ArtefactPower.p10_hitMonstersAround, _monster);
    }

	public void			CheckArtefactsAfterPlayersBeingHit(MonsterLocation _monster)
	{
        if (_monster != null)
        {
            FireArtefactsWithPower(ArtefactPower.p5_reflectAttack, _monster); 
            FireArtefactsWithPower(ArtefactPower.p8_doubleHit, _monster);
        }

    }
    public void CheckArtefactsBeforePlayersBeingHit(MonsterLocation _monster)
    {
        if (_monster != null)
        {
            FireArtefactsWithPower(ArtefactPower.p14_block, _monster);
        }
    }

    /// <summary>
    /// Takes the monster slot of the newly shown location; the fired effect gets its location back
    /// through _monster.location.
    /// </summary>
    public void			CheckArtefactsWhenLocationShown(Location _location)
	{
        FireArtefactsWithPower(ArtefactPower.p11_hitNewlyAppearedMonsters, _location.monsterLocation);
    }

    public void CheckArtefactsAfterMonsterDies(MonsterLocation _monsterLocation)
    {
        FireArtefactsWithPower(ArtefactPower.p20_lokisSpell, _monsterLocation);
    }

    public void     CheckArtefactsBeforePlayerDies(MonsterLocation _monsterLocation, OnArtefactFired _callback)
    {
        FireArtefactsWithPower(ArtefactPower.p21_reincarnate, _monsterLocation);
    }

    /// <summary>
    /// Fires every equipped artefact that has _power, one chance roll per slot, so two slots
    /// holding matching artefacts can both fire in the same call. Slots are read from the equipped
    /// arrays for the selected character, whose number starts at 1.
    /// </summary>
    private void	FireArtefactsWithPower(ArtefactPower _power, MonsterLocation _monster)
	{

		artefactsToFire[0] = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact1[Globals.playerStats.selectedChar-1], _power);
		artefactsToFire[1] = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact2[Globals.playerStats.selectedChar-1], _power);
		artefactsToFire[2] = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact3[Globals.playerStats.selectedChar-1], _power);
		artefactsToFire[3] = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact4[Globals.playerStats.selectedChar-1], _power);

		for (int i = 0; i < artefactsToFire.Length; i++)
		{
			if (artefactsToFire [i] != null)
			{
				float      tProbability = artefactsToFire[i].probability;
				// probability is a percentage: at 25 the roll is below 25 about a quarter of the
				// time, and at 0 or less it never fires.
				if (UnityEngine.Random.Range (0f, 100f) < tProbability) 
				{
					// Slot i's feedback effect plays before the power applies, and every power
					// uses that same slot index.
					Player.instance.artefactSlots [i].ArtefactFiredEffect ();
					switch (_power) 
					{
						case ArtefactPower.p1_criticalStrike:
							FireCritical (Player.instance.artefactSlots [i].gameObject, artefactsToFire[i].strength, _monster);
							break;
						case ArtefactPower.p2_reduceEnemySTR:
							FireReduceEnemyStr (artefactsToFire [i].strength, _monster);
							break;
				        case ArtefactPower.p3_healAfterAttack:
					        FireHealAfterAttack (artefactsToFire [i].strength, _monster);
					        break;
				        case ArtefactPower.p4_poison:
					        FirePoison (artefactsToFire [i].strength, _monster);
					        break;
				        case ArtefactPower.p5_reflectAttack:
					        FireReflectAttack (artefactsToFire [i].strength, _monster);
					        break;
						case ArtefactPower.p7_stun:
							FireStunEnemy( _monster);
							break;
                        case ArtefactPower.p8_doubleHit:
                            FireDoubleHit(Player.instance.artefactSlots[i].gameObject, artefactsToFire[i].strength, _monster);
                            break;
                        case ArtefactPower.p10_hitMonstersAround:
                            FireHitMonstersAround(artefactsToFire[i].strength, _monster);
                            break;
                        case ArtefactPower.p11_hitNewlyAppearedMonsters:
                            FireNewlyAppearedMonsters(_monster.location, artefactsToFire[i]);
                            break;
                        case ArtefactPower.p14_block:
                            // Sets a flag on Player; this class does not clear it.
                            Player.instance.attackBlocked = true;
                            break;
                        case ArtefactPower.p17_shield:
                            Player.instance.SetArtefactShield(artefactsToFire[i]);
                            break;
                        case ArtefactPower.p18_massStun:
                            // The 3 is a mode value passed on to AreaManager; ActionsPerTurn
                            // passes 1 and the demoralize artefact passes 2.
                            AreaManager.instance.DoSomethingWithAllEnemies(artefactsToFire[i], 3, _monster);
                            break;
                        case ArtefactPower.p19_thorsHammer:
                            FireThorsHammer(Player.instance.artefactSlots[i].gameObject, artefactsToFire[i].strength, _monster);
                            break;
                        case ArtefactPower.p20_lokisSpell:
                            FireLokisSpell(artefactsToFire[i], _monster);
                            break;
                        case ArtefactPower.p21_reincarnate:
                            Player.instance.ReviveByArtefact(artefactsToFire[i]);
                            break;
                    }
				}
			}
		}
	}

	/// <summary>
	/// 0 means an empty slot and returns null. Otherwise the artefact with that index is returned
	/// only when it exists, is unlocked and has the requested power.
	/// </summary>
	private Artefact DetermineArtefactInSlot(byte _equippedArtefact, ArtefactPower _power)
	{
		Artefact 	tResult = null;
		if (_equippedArtefact > 0) 
		{
			Artefact tArtefact = FindArtefactByIndex(_equippedArtefact);
			if ((tArtefact != null) && (tArtefact.unlocked) && (tArtefact.artefactPower == _power))
			{
				tResult = tArtefact;
			}
		}
		return tResult;
	}

	/// <summary>
	/// Checks slots 1 to 4 in order and returns the first unlocked artefact with the power, or
	/// null.
	/// </summary>
	public Artefact 	DoIHaveArtefact(ArtefactPower _artefactType)
	{
		Artefact tResult = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact1[Globals.playerStats.selectedChar-1], _artefactType);
		if (tResult == null) { tResult = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact2[Globals.playerStats.selectedChar-1], _artefactType); }
		if (tResult == null) { tResult = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact3[Globals.playerStats.selectedChar-1], _artefactType); }
		if (tResult == null) { tResult = DetermineArtefactInSlot (Globals.playerStats.equippedArtefact4[Globals.playerStats.selectedChar-1], _artefactType); }
		return tResult;
	}

	#region Per Round Actions

	/// <summary>
	/// Called once per turn. The artefact work runs only when RefreshArtefactsStates found at least
	/// one relevant artefact, but the rage and shield timers count down every turn either way.
	/// </summary>
	public void 		ActionsPerTurn(bool _fromFight)
	{
		if ((poisonArtefactEquipped == true) || (clickableArtefactEquipped == true) || (stunArtefactEquipped == true) || (seeingEyeEquipped == true) || (countDownArtefactEquipped == true))
        {
			// COUNT DOWN THE REMAINING ROUNDS FOR EACH FIRED ARTEFACT
			for (int i = 0; i < 4; i++)
			{
				Artefact	tArtefact = InventoryManager.instance.ArtefactInSlot(i + 1);

				if (tArtefact != null) 
				{
                    // Tap-fired and count-down artefacts advance their slot's countdown once per
                    // turn.
                    if (tArtefact.triggeredByPlayer || tArtefact.countDown) { Player.instance.artefactSlots[i].CountDown(); }

                    if (tArtefact.artefactPower == ArtefactPower.p4_poison)
                    {
						// Poison deals the artefact's strength to all monsters every turn.
						AreaManager.instance.HitAllMonsters (tArtefact.strength, tArtefact);
                    }

                    if (tArtefact.artefactPower == ArtefactPower.p7_stun)
                    {
                        AreaManager.instance.DoSomethingWithAllEnemies(tArtefact, 1, null);
                    }

                    if (tArtefact.artefactPower == ArtefactPower.p18_massStun)
                    {
                        AreaManager.instance.DoSomethingWithAllEnemies(tArtefact, 1, null);
                    }
				}
			}

            // DECREASE SEEING EYE COUNT DOWN
            if (_seeingEyeCountDown > 0)
            {
                _seeingEyeCountDown--;
                // Enemies are hidden again only on the turn the seeing-eye count goes from 1 to 0,
                // so a count of 0 stays quiet.
                if (_seeingEyeCountDown == 0)
                {
                    AreaManager.instance.ShowHideEnemies(false);
                }
            }
		}

        // DECREASE RAGE BUFF COUNT DOWN
        if (Player.instance.rage1 > 0) { Player.instance.rage1--; }
        if (Player.instance.rage2 > 0) { Player.instance.rage2--; }

        // DECREASE SHIELD COUNT DOWN
        if (Player.instance.shield1 > 0) { Player.instance.shield1--; }
        
        // Strength from Loki's spell lasts until the next turn outside a fight; in a fight it is
        // kept.
        if (!_fromFight) { CheckAddedStrength(); }
    }

    /// <summary>
    /// Setting zero through the setter takes back the strength that was added.
    /// </summary>
    public void CheckAddedStrength()
    {
        if (addedStrengthToPlayer > 0) { addedStrengthToPlayer= 0; }
    }

    #endregion

    #region Firing

    private void FireCritical(GameObject _startPoint, int _strengthCoef, MonsterLocation _monster)
	{
		// Multiplies the shared strength used for this attack. A coefficient of 2 with strength 30
		// gives 60, and later effects in the same attack read 60.
		Globals.actualPlayersStrength = Globals.actualPlayersStrength * _strengthCoef;

		SoundManager.instance.PlaySoundLightningCritical ();

        StartCoroutine(ShowDelayedHitInfo(_monster.location, "    critical", Color.white));
		currentlyPlaying = EffectType.lightning;
		lightningEffect.StartObject = _startPoint;
		lightningEffect.EndObject = _monster.gameObject;
		// Enabling the component runs OnEnable and Update, which draws the bolt for 15 frames.
		this.enabled = true;
	}


	/// <summary>
	/// Lowers the monster's strength by the artefact's strength, never below 1. Example: strength 5
	/// drained by 7 gives 1.
	/// </summary>
	private void FireReduceEnemyStr(int _strength, MonsterLocation _monster)
	{
		int	tActualEnemyStr = _monster.monsterStrength;
		tActualEnemyStr -= _strength;
            if (tActualEnemyStr < 1) { tActualEnemyStr = 1; }

		_monster.monsterStrength = tActualEnemyStr;
		if (_monster.monsterStrength <= 0) { _monster.monsterStrength = 1; }

        // RECACULATE MONSTER'S TOTAL
        _monster.RefreshStats(true, true);

		SoundManager.instance.PlaySoundArtefactFired ();

        StartCoroutine(ShowDelayedHitInfo(_monster.location, "    strength drain", Color.white));
	}

	/// <summary>
	/// Heals a percentage of current HP plus total armor power. Example: HP 80, armor 20, strength
	/// 10 gives round(100 × 0.10) = 10.
	/// </summary>
	private void FireHealAfterAttack(float _strength, MonsterLocation _monster)
	{
		int tHPSum = (int)(Globals.playerStats.HP [Globals.playerStats.selectedChar - 1]);
			int tArmorPower = EquipmentManager.instance.ArmorPowerTotal ();
			
        RewardsManager.instance.RewardHP(Mathf.RoundToInt((tHPSum + tArmorPower) * (_strength/100f)));
		SoundManager.instance.PlaySoundArtefactFired ();
	}

	private void FirePoison(float _strength, MonsterLocation _monster)
	{
		// Only marks the monster; ActionsPerTurn does the poison damage.
		_monster.poisoned = true;
		SoundManager.instance.PlaySoundArtefactFired ();
	}

	private void FireReflectAttack(float _strength, MonsterLocation _monster)
	{
		if (_monster != null) 
		{
            StartCoroutine(FireReflectAttackCoroutine(_strength, _monster));
            StartCoroutine(ShowDelayedHitInfo(_monster.location, "    reflected", Color.white));

        }
	}

    /// <summary>
    /// Strikes the monster back with its own strength times a random 1.1 to 2, given as a
    /// percentage of its initial HP plus 1. Example: strength 10, factor 1.5, initial HP 100 gives
    /// 15 + 1 = 16. The short wait lets the return strike follow the monster's own hit.
    /// </summary>
    private IEnumerator FireReflectAttackCoroutine(float _strength, MonsterLocation _monster)
    {
        float tMin = 1.1f;
        float tMax = 2;

        float tCoefficient = UnityEngine.Random.Range(tMin, tMax);
        float tCoefficientRatio = _monster.monsterStrength * tCoefficient / _monster.monsterInitialHP;

        yield return new WaitForSeconds(0.15f);

        _monster.WasHit(false, _monster.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatio * 100) + 1);

        SoundManager.instance.PlaySoundArtefactFired();
    }

    /// <summary>
    /// Fireball and instant death only store the artefact and slot and ask for a target;
    /// FireClickableArtefact applies them later. The other tap powers act at once, and an unknown
    /// power does nothing.
    /// </summary>
    public void		PrepareClickableArtefact(ArtefactSlot _artefactSlot)
	{
		Artefact	tArtefact = InventoryManager.instance.ArtefactInSlot(_artefactSlot.index);

		if (tArtefact != null)
		{
			switch (tArtefact.artefactPower) 
			{
			case ArtefactPower.p6_fireball:
				ObjectLinks.instance.dungeonMessage.Show("Select target monster",0, null, false);
				artefactReadyToFire = tArtefact;
				tappedArtefactSlot = _artefactSlot;
				break;
			case ArtefactPower.p9_demoralize:
					SoundManager.instance.PlaySoundArtefactFired ();

					AreaManager.instance.DoSomethingWithAllEnemies (tArtefact, 2, null);
				break;
                case ArtefactPower.p12_seeingEye:
                    // The artefact's strength is the number of turns the enemies stay shown;
                    // ActionsPerTurn counts it down.
                    _seeingEyeCountDown = tArtefact.strength;
                    AreaManager.instance.ShowHideEnemies(true);
                SoundManager.instance.PlaySoundArtefactFired ();
                break;
                case ArtefactPower.p15_massAttack:
					AreaManager.instance.HitAllMonsters (0, tArtefact);
					
					break;
                    case ArtefactPower.p16_heal:
                    RewardsManager.instance.RewardHP(tArtefact.strength);

					SoundManager.instance.PlaySoundHealth ();
					break;
				case ArtefactPower.p22_instant_death:
					ObjectLinks.instance.dungeonMessage.Show("Select target monster",0, null, false);
					artefactReadyToFire = tArtefact;
					tappedArtefactSlot = _artefactSlot;
					break;
			}
		}
	}

	/// <summary>
	/// Needs a target set by PrepareClickableArtefact; with none pending it does nothing. It leaves
	/// the pending artefact in place, and LocationClicked clears it.
	/// </summary>
	public void 		FireClickableArtefact(MonsterLocation _monster)
	{
		if (artefactReadyToFire != null) 
		{
			switch (artefactReadyToFire.artefactPower) 
			{
			case ArtefactPower.p6_fireball:
				// Fireball damage as a percentage of initial HP: strength 50 on a 200 HP monster
				// gives 25 + 1 = 26.
				float tCoefficientRatioFireball = (float)(artefactReadyToFire.strength) / _monster.monsterInitialHP;

				currentlyPlaying = EffectType.fireball;
				fireballEffect.StartObject = tappedArtefactSlot.gameObject;
				fireballEffect.EndObject = _monster.gameObject;
				this.enabled = true;

				_monster.WasHit (false, _monster.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatioFireball * 100) + 1);
				break;
			case ArtefactPower.p22_instant_death:
				// Uses the monster's current HP, so the hit amount matches what it has left: 40 of
				// 200 HP gives 20 + 1 = 21.
				float tCoefficientRatioInstDeath = (float)(_monster.monsterHP) / _monster.monsterInitialHP;

				currentlyPlaying = EffectType.fireball;
				fireballEffect.StartObject = tappedArtefactSlot.gameObject;
				fireballEffect.EndObject = _monster.gameObject;
				this.enabled = true;

				_monster.WasHit (false, _monster.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatioInstDeath * 100) + 1);
				break;
			}
		}
	}

	private void FireStunEnemy (MonsterLocation _monster)
	{
		// Stuns for 4; CheckArtefactsAfterPlayersAttack will not stack a new poison or stun while
		// this is above 0.
		_monster.stunnedFor = 4;
		SoundManager.instance.PlaySoundArtefactFired ();
	}

	/// <summary>
	/// Repeats the player's current strength as a second hit: strength 30 on 150 initial HP gives
	/// 20 + 1 = 21.
	/// </summary>
	private void FireDoubleHit (GameObject _startPoint, int _strengthCoef, MonsterLocation _monster)
	{
        float tCoefficientRatio = (float)Globals.actualPlayersStrength / _monster.monsterInitialHP;

        _monster.WasHit(false, _monster.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatio * 100) + 1);
		SoundManager.instance.PlaySoundArtefactFired ();
        StartCoroutine(ShowDelayedHitInfo(_monster.location, "    double strike", Color.white));
    }

    private void FireHitMonstersAround (int _strength, MonsterLocation _monster)
    {
        // The damage is Player.instance.strength, not the artefact's strength.
        AreaManager.instance.HitMonstersAround(_monster.location, Player.instance.strength);
        SoundManager.instance.PlaySoundArtefactFired();
	}

    /// <summary>
    /// Hits the monster at the shown location with the player's strength as a percentage of its
    /// initial HP, then hits the monsters in line with half that percentage, plus 1. When the
    /// location has no monster, only the sound and the hit text happen.
    /// </summary>
    public void FireNewlyAppearedMonsters(Location _location, Artefact _artefact)
    {
        // HIT THIS POSITION
        MonsterLocation tMonster = _location.monsterLocation;

        if (tMonster.monster != null)
        {
            float tCoefficientRatio = (float)Globals.actualPlayersStrength / tMonster.monsterInitialHP;
            tMonster.WasHit(false, tMonster.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatio * 100) + 1);
        
            AreaManager.instance.HitMonstersInLine(_location, _artefact, Mathf.RoundToInt(tCoefficientRatio * 50) + 1);
        }

        SoundManager.instance.PlaySoundArtefactFired();
        StartCoroutine(ShowDelayedHitInfo(tMonster.location, "    shadow strike", Color.white));
    }

    /// <summary>
    /// Hits up to three monsters picked by AreaManager, each with its own bolt. The coefficient is
    /// a percentage of current strength: 50 strength at 150 gives 75, which on 300 initial HP gives
    /// 25 + 1 = 26.
    /// </summary>
    private void FireThorsHammer(GameObject _startPoint, int _strengthCoef, MonsterLocation _monster)
	{
        float tActualPower = Globals.actualPlayersStrength * (_strengthCoef * 0.01f);
        SoundManager.instance.PlaySoundLightningCritical();

		currentlyPlaying = EffectType.thorsHammer;
        AreaManager.instance.GetMonsters(_monster, out hitMonster1, out hitMonster2, out hitMonster3);

        if (hitMonster1 != null)
        {
            lightningEffect.StartObject = _startPoint;
            lightningEffect.EndObject = hitMonster1.gameObject;
       
            float tCoefficientRatio = tActualPower / hitMonster1.monsterInitialHP;
            hitMonster1.WasHit(false, hitMonster1.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatio * 100) + 1);
        }

        if (hitMonster2 != null)
        {
            lightningEffect2.StartObject = _startPoint;
            lightningEffect2.EndObject = hitMonster2.gameObject;

            float tCoefficientRatio = tActualPower / hitMonster2.monsterInitialHP;
            hitMonster2.WasHit(false, hitMonster2.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatio * 100) + 1);
        }

        if (hitMonster3 != null)
        {
            lightningEffect3.StartObject = _startPoint;
            lightningEffect3.EndObject = hitMonster3.gameObject;

            float tCoefficientRatio = tActualPower / hitMonster3.monsterInitialHP;
            hitMonster3.WasHit(false, hitMonster3.FinishAttackOnMonster, false, Mathf.RoundToInt(tCoefficientRatio * 100) + 1);
        }


        this.enabled = true;
	    
	}

    /// <summary>
    /// Runs after a monster dies and does something only while the location still holds a monster.
    /// </summary>
    public void FireLokisSpell(Artefact _artefact, MonsterLocation _monsterLocation)
    {
        if (_monsterLocation.monster!=null)
        {
            lokisSpell.Go(_monsterLocation.transform, ObjectLinks.instance.strengthIconsText[0].transform);

           SoundManager.instance.PlaySoundArtefactFired();
            StartCoroutine(ShowDelayedHitInfo(_monsterLocation.location, "    strength boost", Color.white));
        }
    }
    #endregion

    #region Bolt effect demo script

    /// <summary>
    /// Unity calls this only when the component goes from disabled to enabled, so the 15-frame
    /// count restarts only then. A new effect started while one is still running keeps the
    /// remaining count.
    /// </summary>
    void OnEnable()
    {
        count = 15;
    }

    /// <summary>
    /// Re-triggers the chosen bolt every frame while enabled; when the count reaches 0 the effect
    /// is cleared and the component turns off until a Fire method enables it again.
    /// </summary>
    void Update()
    {
		switch (currentlyPlaying) 
		{
		case EffectType.lightning:
			lightningEffect.Trigger ();
			break;
		case EffectType.fireball:
			fireballEffect.Trigger ();
			break;
        case EffectType.thorsHammer:
            if (hitMonster1 != null) { lightningEffect.Trigger(); }
            if (hitMonster2 != null) { lightningEffect2.Trigger(); }
            if (hitMonster3 != null) { lightningEffect3.Trigger(); }
            break;
        }

		count--;
		if (count == 0) 
		{ 
			currentlyPlaying = EffectType.nothing;
			this.enabled = false;
		}
    }

    #endregion

    /// <summary>
    /// RETURNS THE ARTEFACT WITH THE GIVEN INDEX
    /// </summary>
    public Artefact FindArtefactByIndex(int _index)
    {
        // Linear search of the equipment manager's artefacts that stops at the first match and
        // returns null when no index matches.
        Artefact	tResult = null;
        
		for (int i = 0; ((i < EquipmentManager.instance.artefacts.Length) && (tResult == null)); i++)
		{
			if (EquipmentManager.instance.artefacts [i].index == _index) { tResult = EquipmentManager.instance.artefacts [i];} 
		}
        return tResult;
    }

	/// <summary>
	/// The random 0.1 to 0.75 second delay spreads out several hit texts that start in the same
	/// frame.
	/// </summary>
	private IEnumerator ShowDelayedHitInfo(Location _location, string _text, Color _color)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.75f));

        MonstersManager.instance.ShowHitInfo(_location, 0, _text, false, _color, false);
	}

	/// <summary>
	/// Cancels a pending fireball or instant death and hides the target prompt.
	/// </summary>
	public void LocationClicked()
	{
		selectMonsterText.enabled = false;
		artefactReadyToFire = null;
		tappedArtefactSlot = null;
	}

	/// <summary>
	/// True only with enough gold and a stored level below the maximum; the levels array is read at
	/// index - 1.
	/// </summary>
	public bool CanArtefactBeUpgraded(Artefact _artefact)
	{
		int tGoldNeeded = Calculations.ArtefactUpgradeRequiredGold(_artefact);
		return ((Globals.playerStats.gold >= tGoldNeeded) && (Globals.playerStats.artefacts[_artefact.index-1] < Globals.maxArtefactLevel));
	}
}
