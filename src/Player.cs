/*
 * Runs the combat state of the selected character: HP, strength, initiative, experience, and timed
 * effects such as invincibility, two rage levels and two shield sources. Per-character arrays are
 * read at Globals.playerStats.selectedChar minus one, so selectedChar is 1-based. InitForGame
 * resets the effect counters, then rebuilds the run values from saved stats plus equipment power.
 * WasHit and HitPlayer both end in the FinishWasHit coroutine, which applies damage, plays
 * feedback, runs artefact checks and finally invokes the callback. GainExperience and
 * IncreaseLevel change and save the persistent stats, apply the same gains to the running values,
 * and may unlock artefacts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Player : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other code reaches whichever Player woke last.
	/// </summary>
	public static Player instance;


	public GameObject[] playerCharacters;
	public Animator[] playerAnimators;

	public EquipCharacter[] equipCharacters;

	public RectTransform playerRT;
	public RectTransform hitInfoRT;
	public HitInfo hitInfo;
	public ParticleController levelUpPS;
	public ParticleController ragePS;
	public ParticleController shieldPS;
	public FadeMove levelUpText;
	public ArtefactSlot[] artefactSlots;
	public TweenColor criticalLowHP;
	public RectTransform criticalLowHPRT;
	public TransformShake cameraShake;
	public Text invincibleText;
	public ParticleController invinciblePS;
	public Image shieldIcon;
	public Text shieldText;

	/// <summary>
	/// Set by WasHit and read later by FinishWasHit to choose between the invincible and blocked
	/// labels.
	/// </summary>
	private bool isInvincible;
	/// <summary>
	/// The full HP at the start of a run or a revive. The low-HP checks divide by it.
	/// </summary>
	private int initialHP;
	
	public enum LifeState
	{
		live,
		dead
	}
	
	
	public LifeState lifeState
	{
		get{ return _lifeState; }
		set{ _lifeState = value;}
	}
	private LifeState _lifeState;

	/// <summary>
	/// Counts hits that do no damage. The particle and label start only when the count goes from 0
	/// to positive, and stop only when it goes from positive to 0 or below. Setting 3 and then 2
	/// therefore only updates the text.
	/// </summary>
	public int invincibleFor
	{
		get{ return _invincibleFor; }
		set
		{ 
			if (_invincibleFor == 0 && value > 0)
			{
				invinciblePS.PlayPS(invinciblePS.transform.position);
				invincibleText.enabled = true;
			}
			else if (_invincibleFor > 0 && value <= 0)
			{
				invinciblePS.StopPS();
				invincibleText.enabled = false;
			}
			if (value > 0)
			{
				invincibleText.text = string.Format("invincible {0}x", value.ToString());
			}
			_invincibleFor = value;
		}
	}
	private int _invincibleFor;

	public int HP
	{
		get{ return _HP; }
		set{_HP = value;}
	}
	private int _HP;

	public int strength
	{
		get{ return _strength; }
		set{ _strength = value; }
	}
	private int _strength;

	public int initiative
	{
		get{ return _initiative; }
		set{ _initiative = value; }
	}
	private int _initiative;
	public int expForNextLevel
	{
		get{ return _expForNextLevel; }
		set{ _expForNextLevel = value; }
	}
	private int _expForNextLevel;


	public int reviveCount
	{
		get{ return _reviveCount; }
		set{ _reviveCount = value; }
	}
	private int _reviveCount;

	public int revivedByArtefact
	{
		get{ return _revivedByArtefact; }
		set{ _revivedByArtefact = value; }
	}
	private int _revivedByArtefact;


	public bool attackBlocked
	{
		get{ return _attackBlocked; }
		set{ _attackBlocked = value; }
	}
	private bool _attackBlocked;


	/// <summary>
	/// Going from 0 to a positive value adds half the current strength, rounded; for example, 15
	/// adds 8 (7.5 rounds to even). Going to 0 or below removes the stored amount, not half of the
	/// new strength. The second branch also runs when the counter is already 0, as in InitForGame,
	/// where it removes 0 and restores the eye colour.
	/// </summary>
	public int rage1
	{
		get{ return _rage1; }
		set
		{
			if (_rage1 == 0 && value > 0)
			{
				equipCharacters[Globals.playerStats.selectedChar - 1].SetBodypartColor (CharacterBodyPart.eyesOnly, true, Color.red);
				ragePS.PlayPS(ragePS.transform.position);
				_rage1AddedStrength = Mathf.RoundToInt(strength * 0.5f);
				RewardsManager.instance.RewardStrength (_rage1AddedStrength);
			}
			else if (_rage1 >= 0 && value <= 0)
			{
				RewardsManager.instance.RewardStrength (-_rage1AddedStrength);
				_rage1AddedStrength = 0;
				equipCharacters[Globals.playerStats.selectedChar - 1].SetBodypartColor (CharacterBodyPart.eyesOnly, false, Color.red);
				ragePS.StopPS();
			}
			_rage1 = value;
		}
	}
	private int _rage1;
	/// <summary>
	/// The strength added when rage1 started, kept so that exactly that amount is taken back.
	/// </summary>
	private int _rage1AddedStrength;

	/// <summary>
	/// Works like rage1 but tints the whole body and adds three quarters of the strength; for
	/// example, 15 * 0.75 = 11.25 rounds to 11. Both rages share ragePS, so ending either one stops
	/// the particle.
	/// </summary>
	public int rage2
	{
		get{ return _rage2; }
		set
		{
			if (_rage2 == 0 && value > 0)
			{
				equipCharacters[Globals.playerStats.selectedChar - 1].SetBodypartColor (CharacterBodyPart.wholeBody, true, Color.red);
				ragePS.PlayPS(ragePS.transform.position);
				_rage2AddedStrength = Mathf.RoundToInt(strength * 0.75f);
				RewardsManager.instance.RewardStrength (_rage2AddedStrength);
			}
			else if (_rage2 >= 0 && value <= 0)
			{
				RewardsManager.instance.RewardStrength (-_rage2AddedStrength);
				_rage2AddedStrength = 0;
				equipCharacters[Globals.playerStats.selectedChar - 1].SetBodypartColor (CharacterBodyPart.wholeBody, false, Color.red);
				ragePS.StopPS();
			}
			_rage2 = value;
		}
	}
	private int _rage2;
	private int _rage2AddedStrength;


	/// <summary>
	/// When the counter starts, the reduction from Calculations.Shield() is taken once; when it
	/// ends, the reduction is cleared. WasHit subtracts it from each monster hit while the counter
	/// is positive.
	/// </summary>
	public int shield1
	{
		get{ return _shield1; }
		set
		{
			if (_shield1 == 0 && value > 0)
			{
				_shield1Added = Calculations.Shield();
				SetShield ();
			}
			else if (_shield1 >= 0 && value <= 0)
			{
				_shield1Added = 0;
				SetShield ();
			}
			_shield1 = value;
		}
	}
	private int _shield1;
	private int _shield1Added;

	/// <summary>
	/// Only the end of this shield has side effects here. SetArtefactShield and CheckShieldUnderHP
	/// start it and write the reduction themselves.
	/// </summary>
	public int artefactShield
	{
		get{ return _artefactShield; }
		set
		{
			if (_artefactShield >= 0 && value <= 0)
			{
				_artefactShieldAdded = 0;
				SetShield ();
			}
			_artefactShield = value;
		}
	}
	private int _artefactShield;
	private int _artefactShieldAdded;

	/// <summary>
	/// Gives a shield worth the artefact's strength that lasts three damaging hits. It is added
	/// only when no artefact shield is running, so an active one is neither refreshed nor stacked.
	/// </summary>
	public void SetArtefactShield (Artefact _artefact)
	{
		if (artefactShield == 0)
		{
			artefactShield = 3;
			_artefactShieldAdded = _artefact.strength;
			SetShield ();
		}
	}

	/// <summary>
	/// Below 25% of the starting HP, for example 24 of 100, the artefact gives a shield whose
	/// counter is so large it never runs out. At or above 25% that shield is removed; a three-hit
	/// shield of SetArtefactShield keeps its hits. This writes the backing fields directly, so the
	/// property side effects are skipped.
	/// </summary>
	public void CheckShieldUnderHP ()
	{
		Artefact artefact = ArtefactsManager.instance.DoIHaveArtefact (ArtefactPower.p23_shield_when_under);
		if (artefact != null)
		{
			if (((float)HP / initialHP) < 0.25f)
			{
				_artefactShieldAdded = artefact.strength;
				_artefactShield = 20000;
			}
			else if (_artefactShield > 3)
			{
				_artefactShieldAdded = 0;
				_artefactShield = 0;
			}
			SetShield ();
		}
	}

	/// <summary>
	/// Shows the combined reduction of both shield sources. The icon, text and particle switch only
	/// when shown-ness changes, while the number is rewritten on every call.
	/// </summary>
	public void SetShield ()
	{
		int shieldAmount = _artefactShieldAdded + _shield1Added;
		if (shieldAmount > 0)
		{
			if (!shieldIcon.enabled)
			{
				shieldIcon.enabled = true;
				shieldText.enabled = true;
				shieldPS.PlayPS (shieldPS.transform.position);
			}
			shieldText.text = Helpers.NumberToString (shieldAmount);
		}
		else
		{
			if (shieldIcon.enabled)
			{
				shieldIcon.enabled = false;
				shieldText.enabled = false;
				shieldPS.StopPS ();
			}
		}
	}
	

	
	void Awake ()
	{
		instance = this;
	}
	
	
	/// <summary>
	/// Resets the run, hides the low-HP overlay, deactivates every character object and then
	/// re-dresses all preview characters.
	/// </summary>
	public void Init ()
	{
		InitForGame(false, null);
		criticalLowHP.gameObject.SetActive (false);
		for (int i = 0; i < playerCharacters.Length; i++) 
		{
			playerCharacters[i].SetActive(false);
		}
		RefreshCharacters (true);
	}


	/// <summary>
	/// With _all, every preview slot is dressed by its own index; otherwise only the selected
	/// character's slot is.
	/// </summary>
	public void RefreshCharacters (bool _all)
	{
		if (_all)
		{
			for (int i = 0; i < equipCharacters.Length; i++) 
			{
				equipCharacters[i].Refresh(i);
			}
		}
		else
		{
			int index = Globals.playerStats.selectedChar - 1;
			equipCharacters[index].Refresh(index);
		}
	}
	 

	public void RefreshImages ()
	{
		// A live character is scaled and moved onto playerRT. A dead one plays its Die animation
		// instead.
		if (lifeState == LifeState.live) 
		{
			playerCharacters[Globals.playerStats.selectedChar - 1].transform.localScale = new Vector3 (0.7f, 0.7f, 1);
			playerCharacters[Globals.playerStats.selectedChar - 1].transform.position = playerRT.transform.position;
		} 
		else
		{
			playerAnimators[Globals.playerStats.selectedChar - 1].Play ("Die");
		}
	}



	
	/// <summary>
	/// The effect counters are zeroed first, so their setters stop the effects and take back rage
	/// strength before anything is recomputed. On a revive, strength and initiative keep their
	/// current values and the artefact slots are not refreshed. initialHP is always the full value.
	/// A revive sets HP to the artefact's strength as a percentage of it, for example 40 of 120
	/// gives 48, or to half of it without an artefact.
	/// </summary>
	public void InitForGame (bool _reviving, Artefact _revivingArtefact)
	{
		invincibleFor = 0;
		rage1 = 0;
		rage2 = 0;
		shield1 = 0;
		artefactShield = 0;
		ragePS.StopPS ();
		shieldPS.StopPS ();

		if (_reviving)
		{
			playerAnimators[Globals.playerStats.selectedChar - 1].Rebind();
			// Each revive is counted and the statistics are saved at once.
			Globals.playerStats.totalRevived ++;
			LoadSave.SaveStatistics (true);
		}
		lifeState = LifeState.live;

		RefreshImages();

		if (!_reviving)
		{
			RefreshArtefactSlots();
		}

		int weaponsPower = EquipmentManager.instance.WeaponsPower ();
		int armorsPower = EquipmentManager.instance.ArmorPowerTotal ();

		if (!_reviving)
		{
			// Strength is the saved base plus the weapons' power, so bonuses from earlier rage
			// effects are not carried in.
			initiative = (int)Globals.playerStats.initiative[Globals.playerStats.selectedChar - 1];
			strength = (int)Globals.playerStats.strength[Globals.playerStats.selectedChar - 1] + weaponsPower;
		}

		initialHP = (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] + armorsPower;
		if (!_reviving)
		{
			HP = (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] + armorsPower;
		}
		else
		{
			if (_revivingArtefact != null)
			{
				float per = _revivingArtefact.strength;
				HP = Mathf.RoundToInt(((int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] + armorsPower) * (per * 0.01f));
			}
			else
			{
				HP = Mathf.RoundToInt(((int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] + armorsPower) * 0.5f);
			}
		}
			

		expForNextLevel = Calculations.ExperienceForNextLevel (Globals.playerStats.selectedChar);


		RewardsManager.instance.RefreshAll (false);
	}


	public void ReviveByArtefact (Artefact _artefact)
	{
		InitForGame (true, _artefact);
		levelUpPS.PlayPS (levelUpPS.transform.position);
	}


	public void RefreshArtefactSlots ()
	{
		for (int i = 0; i < artefactSlots.Length; i++) 
		{
			artefactSlots[i].Refresh(true);
		}
	}
	



	/// <summary>
	/// attackBlocked is reset before the artefacts run, because they may set it. An invincibility
	/// charge is used before blocking is considered, and both paths show a no-damage result.
	/// Otherwise both shield reductions apply and the damage is at least 1; for example, a hit of 5
	/// with shields of 3 and 4 deals 1.
	/// </summary>
	public void WasHit (MonsterLocation _monsterLocation, FightManager.FinishedAttack _callback)
	{
		attackBlocked = false;

		ArtefactsManager.instance.CheckArtefactsBeforePlayersBeingHit (_monsterLocation);

		isInvincible = false;
		if (invincibleFor > 0)
		{
			isInvincible = true;
			Player.instance.invincibleFor--;
			StartCoroutine(FinishWasHit(_monsterLocation, _callback, true, true, 0));
		}
		else if (attackBlocked)
		{
			StartCoroutine(FinishWasHit(_monsterLocation, _callback, true, true, 0));
		}
		else
		{
			int monsterHitStrength = Calculations.MonsterHitStrength (_monsterLocation.monsterStrength);

			if (shield1 > 0)
			{
				monsterHitStrength -= _shield1Added;
			}

			if (artefactShield > 0)
			{
				monsterHitStrength -= _artefactShieldAdded;
			}


			if (monsterHitStrength < 1)
			{
				monsterHitStrength = 1;
			}
			HitPlayer (monsterHitStrength, _callback, true, _monsterLocation);

			// The artefact shield counter drops once per damaging hit, including the one it just
			// reduced. When it reaches 0, its setter clears the reduction. The under-HP shield is
			// counted down the same way.
			if (artefactShield > 0)
			{
				artefactShield --;
			}


		}
	}

	/// <summary>
	/// Deals damage directly, skipping invincibility, blocking and shields. Without a monster
	/// location, no monster animation or after-hit artefact checks run.
	/// </summary>
	public void HitPlayer (int _strength, FightManager.FinishedAttack _callback, bool _withSound = true, MonsterLocation _monsterLocation = null)
	{
		StartCoroutine(FinishWasHit(_monsterLocation, _callback, false, _withSound, _strength));
	}

	/// <summary>
	/// Both paths of WasHit end here. _callback runs only after the 0.3 s monster wait and, for a
	/// damaging hit, the 0.5 s hurt animation.
	/// </summary>
	IEnumerator FinishWasHit (MonsterLocation _monsterLocation, FightManager.FinishedAttack _callback, bool _blocked, bool _withSound, int _strength)
	{
		if (_monsterLocation != null && _monsterLocation.monster != null)
		{
			_monsterLocation.monster.animator.Play (_monsterLocation.monster.attackAnimationName);
			yield return new WaitForSeconds(0.3f);
		}

		
		if (!_blocked)
		{
			// HP is clamped at 0; for example, HP 3 hit for 5 becomes 0, not -2. Death is not
			// triggered here.
			if (HP - _strength < 0)
			{
				HP = 0;
			}
			else
			{
				HP -= _strength;
			}
			RewardsManager.instance.RefreshHP (true);
			hitInfo.Go (hitInfoRT, _strength, string.Empty, true, MonstersManager.instance.hitColor, true);
			cameraShake.Go();
			// Below a quarter of initialHP, for example 29 of 120, the overlay appears at a random
			// rotation. DisableCriticalLowHP hides it when the tween ends.
			if (((float)HP / initialHP) < 0.25f)
			{
				criticalLowHP.gameObject.SetActive(true);
				criticalLowHPRT.Rotate (new Vector3 (0, 0, Random.Range (0f, 360f)));
				criticalLowHP.Go (false, DisableCriticalLowHP);
			}
			if (_withSound)
			{
				SoundManager.instance.PlaySoundHit();
			}

			playerAnimators[Globals.playerStats.selectedChar - 1].Play ("Shot");
			yield return new WaitForSeconds(0.5f);
			playerAnimators[Globals.playerStats.selectedChar - 1].Play ("Stand");

			if (_monsterLocation != null && _monsterLocation.monster != null)
			{
				ArtefactsManager.instance.CheckArtefactsAfterPlayersBeingHit (_monsterLocation);
			}

			// Runs after each damaging hit, so the under-HP artefact shield switches on or off
			// with the new HP.
			CheckShieldUnderHP ();

		}
		else
		{
			if (isInvincible)
			{
				hitInfo.Go (hitInfoRT, 0, "     invincible", true, Color.white, false);
			}
			else
			{
				hitInfo.Go (hitInfoRT, 0, "     blocked", true, Color.white, false);
			}
			
			SoundManager.instance.PlaySoundBlock();
		}


		if (_callback != null)
		{
			_callback.Invoke();
		}
	}

	public void DisableCriticalLowHP ()
	{
		criticalLowHP.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only marks the player dead and plays the Die animation through RefreshImages. Reviving goes
	/// through InitForGame.
	/// </summary>
	public void Die ()
	{
		SoundManager.instance.PlaySoundPlayerDied();
		lifeState = LifeState.dead;
		RefreshImages ();
	}
	


	
	
	/// <summary>
	/// At most one level is gained per call, and the rest carries over. For example, 95 exp plus 10
	/// with 100 needed leaves 5 and gains one level.
	/// </summary>
	public void GainExperience (int _hitCount)
	{
		Globals.playerStats.exp[Globals.playerStats.selectedChar - 1] = (int)Globals.playerStats.exp[Globals.playerStats.selectedChar - 1] + _hitCount;
		
		if ((int)Globals.playerStats.exp[Globals.playerStats.selectedChar - 1] >= expForNextLevel)
		{
			IncreaseLevel (true, 1);
			// The old threshold is subtracted before the next one is computed for the new level.
			Globals.playerStats.exp[Globals.playerStats.selectedChar - 1] = (int)Globals.playerStats.exp[Globals.playerStats.selectedChar - 1] - expForNextLevel;
			
			expForNextLevel = Calculations.ExperienceForNextLevel (Globals.playerStats.selectedChar);
			
		}	


		LoadSave.SaveExp (Globals.playerStats.selectedChar, true);
		RewardsManager.instance.RefreshExp ();
	}
	

	/// <summary>
	/// The new level is saved first, so the per-level gain calculations see it. The gains are then
	/// added to the saved stats, and only their differences are applied to the running HP, strength
	/// and initiative, so damage taken and rage bonuses are kept. The initiative and HP gains are
	/// multiplied by _byHowMuch, while the strength calculation takes it as an argument.
	/// </summary>
	public void IncreaseLevel (bool _effects, int _byHowMuch = 1)
	{
		Globals.playerStats.level[Globals.playerStats.selectedChar - 1] = (int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1] + _byHowMuch;
		LoadSave.SaveLevel (Globals.playerStats.selectedChar, true);

		int oldInitiative = (int)Globals.playerStats.initiative[Globals.playerStats.selectedChar - 1];
		int oldStrength = (int)Globals.playerStats.strength[Globals.playerStats.selectedChar - 1];
		int oldHP = (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1];


		Globals.playerStats.initiative[Globals.playerStats.selectedChar - 1] = (int)Globals.playerStats.initiative[Globals.playerStats.selectedChar - 1] + (Calculations.GainPerLevelInitiative (Globals.playerStats.selectedChar, (int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1]) * _byHowMuch);
		Globals.playerStats.strength[Globals.playerStats.selectedChar - 1] = (int)Globals.playerStats.strength[Globals.playerStats.selectedChar - 1] + (Calculations.GainPerLevelStrength (Globals.playerStats.selectedChar, (int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1], _byHowMuch));
		Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] = (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] + (Calculations.GainPerLevelHP (Globals.playerStats.selectedChar, (int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1]) * _byHowMuch);

		LoadSave.SaveInitiative (Globals.playerStats.selectedChar, true);
		LoadSave.SaveHP (Globals.playerStats.selectedChar, true);
		LoadSave.SaveStrength (Globals.playerStats.selectedChar, true);

		HP += (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1] - oldHP;
		strength += (int)Globals.playerStats.strength[Globals.playerStats.selectedChar - 1] - oldStrength;
		initiative += (int)Globals.playerStats.initiative[Globals.playerStats.selectedChar - 1] - oldInitiative;

		SoundManager.instance.PlaySoundLevelUp ();

		if (_effects)
		{
			RewardsManager.instance.RefreshAll (true);
			levelUpPS.PlayPS (levelUpPS.transform.position);
			levelUpText.Go(true);
		}


		// Tries every slot without stopping early, so several artefacts can unlock on one
		// level-up; the slot UI and the equipped-artefact flags (which gate the per-turn
		// cool-down) refresh once.
		bool artefactAdded = false;

		if (CheckArtefactInSlot (Globals.playerStats.equippedArtefact1[Globals.playerStats.selectedChar - 1], 1))
		{
			if (!artefactAdded)
			{
				artefactAdded = true;
			}
		}
		if (CheckArtefactInSlot (Globals.playerStats.equippedArtefact2[Globals.playerStats.selectedChar - 1], 2))
		{
			if (!artefactAdded)
			{
				artefactAdded = true;
			}
		}
		if (CheckArtefactInSlot (Globals.playerStats.equippedArtefact3[Globals.playerStats.selectedChar - 1], 3))
		{
			if (!artefactAdded)
			{
				artefactAdded = true;
			}
		}
		if (CheckArtefactInSlot (Globals.playerStats.equippedArtefact4[Globals.playerStats.selectedChar - 1], 4))
		{
			if (!artefactAdded)
			{
				artefactAdded = true;
			}
		}

		if (artefactAdded)
		{
			RefreshArtefactSlots (); 
			ArtefactsManager.instance.RefreshArtefactsStates ();
		}

	}



	/// <summary>
	/// Unlocks the artefact equipped in a slot once the character's level reaches that slot's
	/// unlock level and the artefact is still at 0. Artefact index 20 starts at 50 instead of 1.
	/// The new value is saved and the artefact's cached values are refreshed.
	/// </summary>
	private bool CheckArtefactInSlot (int _artefactIndex, int _slotIndex)
	{
		bool added = false;
		int level = (int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1];

		if (Globals.playerStats.artefacts[_artefactIndex - 1] == 0 && level >= Globals.artefactUnlockedLevels[_slotIndex - 1])
		{
			byte add = 1;
			if (_artefactIndex == 20)
			{
				add = 50;
			}
			Globals.playerStats.artefacts[_artefactIndex - 1] = add;
			LoadSave.SaveBytesArray (Globals.playerStats.artefacts, "Artefacts", _artefactIndex, add, true, false);
			EquipmentManager.instance.artefacts[_artefactIndex - 1].Refresh ();
			added = true;
		}

		return added;
	}

	/// <summary>
	/// Animates the selected character.
	/// </summary>
	public void PlayAnimation (string _animName)
	{
		playerAnimators[Globals.playerStats.selectedChar - 1].Play (_animName);
	}
	
	
}
