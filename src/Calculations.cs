/*
 * Static formulas that turn the current dungeon and floor in Globals, the saved player stats and
 * per-object coefficients into game numbers: enemy stats, bomb damage, treasure and chest amounts,
 * upgrade costs, star ratings, shop bonuses and artefact values. Most combat values share one
 * curve, a base of dungeon times a constant, grown by 5% per floor, plus a smoothing constant,
 * then rolled in a band around it. The class keeps no state, so results depend on Globals and the
 * manager singletons being set before each call.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Calculations {

	// definitions of functions to calculate stats & formulas

	public static int EnemyHP(Monster _monster, int _areaRow, int _areaColumn, bool _boss)
	{
		// HP rolls between 75% and 125% of the curve value times hpCoef; the area and boss
		// arguments are not read. Example: dungeon 2, floor 4 and hpCoef 1 give base 7.6 and 7.6 +
		// 1.52 + 2.5 = 11.62, so the roll lies in 8.715 to 14.525 and rounds to 9 through 15.
		float _orig = 3.8f;
		float _multiplierByDungeonAndFloor = 0.05f;
		float _smooth = 2.5f;

		float _baseEnemyHP = Globals.actualDungeon * _orig;
		float _hp = _baseEnemyHP + _baseEnemyHP * Globals.actualDungeonFloor * _multiplierByDungeonAndFloor + _smooth;

		return Mathf.RoundToInt(UnityEngine.Random.Range(_hp * 0.75f * _monster.hpCoef, _hp * 1.25f * _monster.hpCoef));
	}

	/// <summary>
	/// Uses the same curve as EnemyHP with a lower base and a smaller smoothing constant for
	/// dungeons 1 and 2. Rolls under 1 return 1, so every monster hits for at least 1. Example:
	/// dungeon 1, floor 0 and strCoef 1 give 1.45, rolled in 1.0875 to 1.8125, so 1 or 2.
	/// </summary>
	public static int EnemyStrength(Monster _monster, int _areaRow, int _areaColumn, bool _boss)
	{
		// should be sligthly lower than players strength to simulate balance

        
		float _orig = 0.9f;
		float _multiplierByDungeonAndFloor = 0.05f;
		float _smooth = 1.09f;

		if (Globals.actualDungeon == 1)
			_smooth = 0.55f;
		if (Globals.actualDungeon == 2)
			_smooth = 0.85f;

		
		float _baseEnemyStrength = Globals.actualDungeon * _orig;
		
		float _strength = _baseEnemyStrength + _baseEnemyStrength * Globals.actualDungeonFloor * _multiplierByDungeonAndFloor + _smooth;

		_strength = UnityEngine.Random.Range(_strength * 0.75f * _monster.strCoef, _strength * 1.25f * _monster.strCoef);

		if (_strength < 1f)
			return 1;
		return Mathf.RoundToInt(_strength);
	}

	/// <summary>
	/// Dungeon 3, floor 2 gives 7.5 + 0.75 + 3 = 11.25, rolled in 9.5625 to 14.625, so 10 to 15.
	/// </summary>
	public static int BombPower()
	{
		float _orig = 2.5f;
		float _multiplierByDungeonAndFloor = 0.05f;
		float _smooth = 3f;


		float _baseEnemyStrength = Globals.actualDungeon * _orig;

		float _strength = _baseEnemyStrength + _baseEnemyStrength * Globals.actualDungeonFloor * _multiplierByDungeonAndFloor + _smooth;

		return Mathf.RoundToInt(UnityEngine.Random.Range(_strength * 0.85f, _strength * 1.3f));
	}

	/// <summary>
	/// Dungeon 3 rolls 0.54 to 1.26 and is floored at 1, so it is always 1; dungeon 10 rolls 1.8 to
	/// 4.2, so 2 to 4.
	/// </summary>
	public static int EnemyInitiative(Monster _monster, int _areaRow, int _areaColumn, bool _boss)
	{
		int _orig = Globals.actualDungeon;

		float _normalizer = 0.3f * _orig;

		float _initiative = UnityEngine.Random.Range(_normalizer * 0.6f, _normalizer * 1.4f);

		if (_initiative < 1f)
			_initiative = 1f;

		return Mathf.RoundToInt(_initiative);
	}

	/// <summary>
	/// The integer Range excludes its maximum, so this is a 0 or 1 coin flip and ignores the
	/// location.
	/// </summary>
	public static bool PlayerAttacksFirst(MonsterLocation _monsterLocation)
	{
		if (UnityEngine.Random.Range(0, 2) == 1) // initiative is not calculated yet
			return true;
		return false;
	}

	public static int MonsterHitStrength(int _strength)
	{
		return _strength;
	}

	public static int PlayerHitStrength()
	{
		return Globals.actualPlayersStrength;
	}

	/// <summary>
	/// Coefficients below 1 are raised to 1, so gems use 1 to 1.2, strength uses 1 for every
	/// dungeon below 7, and other types pay basicAmount. The flat +3 is added after rounding.
	/// Example: gold in dungeon 2 with basicAmount 10 gives 27 to 33, then 30 to 36.
	/// </summary>
	public static int GetTreasureAmount(Treasure _treasure)
	{
		float _coefficient = 1f;
		int _orig = Globals.actualDungeon;

		float _doubleGoldCoefficient = 1f;
		int _addBonusSmoothAmount = 0;
		float _timeLimitedEventAmount = 1f;

		switch (_treasure.treasureType)
		{
			case Treasure.TreasureType.gold:
				_addBonusSmoothAmount = 3;
				if (Globals.infiniteDungeon)
					_timeLimitedEventAmount = 1f + Globals.actualDungeonFloor * 0.075f;
				_coefficient = _orig * UnityEngine.Random.Range(1.35f, 1.65f);
				if (Globals.playerStats.doubleGold)
					_doubleGoldCoefficient = 2f;
				break;
			case Treasure.TreasureType.gems:
				_coefficient = UnityEngine.Random.Range(0.6f, 1.2f);
				break;
			case Treasure.TreasureType.strength:
				_coefficient = _orig / 10f * UnityEngine.Random.Range(0.8f, 1.5f);
				break;
			case Treasure.TreasureType.health:
				_addBonusSmoothAmount = 3;
				_coefficient = _orig * UnityEngine.Random.Range(0.85f, 1.35f);
				break;
		}

		if (_coefficient < 1)
			_coefficient = 1;

		return Mathf.RoundToInt(_treasure.basicAmount * _coefficient * _doubleGoldCoefficient * _timeLimitedEventAmount) + _addBonusSmoothAmount;
	}

	/// <summary>
	/// Characters are 1-based, so index 1 reads level[0]. Level 4 needs (12 + 5) × 3 = 51.
	/// </summary>
	public static int ExperienceForNextLevel(int _characterIndex)
	{
        int _newExp = ((int)Globals.playerStats.level[_characterIndex - 1] * 3 + 5) * 3;
		return _newExp;
	}

	public static int GainPerLevelInitiative(int _character, int _level)
	{
		return 1;
	}

	public static int GainPerLevelHP(int _character, int _level)
	{
		return Player.instance.equipCharacters[_character - 1].HPperLevel;
	}

	/// <summary>
	/// Counts how many of the levels from _level up to _level + _byHowMuch - 1 are multiples of
	/// STRraiseEachXthLevel. Example: level 5, byHowMuch 3 and X = 3 check 5, 6 and 7, which
	/// returns 1.
	/// </summary>
	public static int GainPerLevelStrength(int _character, int _level, int _byHowMuch)
	{
		int _num = 0;
		int _arrNum = _level;
		for (int i = 0; i < _byHowMuch; i++)
		{
			if (_arrNum % Player.instance.equipCharacters[_character - 1].STRraiseEachXthLevel == 0)
				_num++;
			_arrNum++;
		}
		return _num;
	}

	/// <summary>
	/// Bosses always drop treasure; other monsters drop it 19% of the time.
	/// </summary>
	public static bool MonsterDiedShowTreasure(Monster _monster)
	{
		if (_monster.boss)
			return true;

		if (UnityEngine.Random.value < 0.19f)
			return true;

		return false;
	}

	/// <summary>
	/// The tenfold multiplier applies to an unfinished dungeon or the daily reward, and the daily
	/// reward is priced as the next unfinished dungeon. Example: unfinished dungeon 3 gives
	/// Range(90, 210), so 90 to 209, then +13 gives 103 to 222.
	/// </summary>
	public static int GoldFromChest(Treasure _goldTreasure)
	{
		int _multiplierWhenNeverReached = 1;
		if (Globals.actualDungeon > (int)Globals.playerStats.finishedDungeon || TreasureManager.instance.dailyReward)
			_multiplierWhenNeverReached = 10;

		int _dungeon = Globals.actualDungeon;
		if (TreasureManager.instance.dailyReward)
			_dungeon = (int)Globals.playerStats.finishedDungeon + 1;

		// gold coefficient
		int doubleGoldCoefficient = 1;
		if (Globals.playerStats.doubleGold)
			doubleGoldCoefficient = 2;

		return (UnityEngine.Random.Range(_dungeon * 3 * _multiplierWhenNeverReached, _dungeon * 7 * _multiplierWhenNeverReached) + 13) * doubleGoldCoefficient;
	}

	public static int MaterialFromChest(Treasure _material)
	{
		int _multiplierWhenNeverReached = 1;
		if (Globals.actualDungeon > (int)Globals.playerStats.finishedDungeon || TreasureManager.instance.dailyReward)
			_multiplierWhenNeverReached = UnityEngine.Random.Range(3, 6); // 3-5 while not completed

		return _multiplierWhenNeverReached;
	}

	/// <summary>
	/// The result is 1, or 5 to 9 under the same test as GoldFromChest. About 5% of rolls are then
	/// multiplied by 5.
	/// </summary>
	public static int GemsFromChest(Treasure _gem)
	{
		int _multiplierWhenNeverReached = 1;
		if (Globals.actualDungeon > (int)Globals.playerStats.finishedDungeon || TreasureManager.instance.dailyReward)
			_multiplierWhenNeverReached = UnityEngine.Random.Range(5, 10); // 5-9 while not completed

		if (UnityEngine.Random.value > 0.95f)
			_multiplierWhenNeverReached *= 5;

		return _multiplierWhenNeverReached;
	}

	public static bool FoundEquipment()
	{
		return true;
	}

	public static int EquipUpgradeRequiredGems(Equipment _equipment, int _level)
	{
		return 0;
	}

	/// <summary>
	/// Level 3 costs 4 × 0.25 + 6 = 7.
	/// </summary>
	public static int EquipUpgradeRequiredMaterial(Equipment _equipment, int _level)
	{
		return Mathf.RoundToInt(((_level + 1) * 0.25f) + 6f);
	}

	public static int EquipUpgradeRequiredGold(Equipment _equipment, int _level)
	{
		return 0;
	}

	public static int CharacterUpgradePrice(int _newLevel)
	{
		return 100 * _newLevel;
	}

	public static int EvaluateNumberOfStars(int _monstersKilled, int _monstersTotal)
	{
		// don't know the total ==> one star
		if (_monstersTotal == 0)
			_monstersTotal = 1;

		// one star up to 60%
		// two stars from 60% to 85%
		// three stars above 85%

        int _percents = _monstersKilled * 100 / _monstersTotal;

        // Integer division truncates the percentage: 5 of 9 is 55% and one star, 7 of 9 is 77% and
        // two stars, and 8 of 9 is 88% and three.
        if (_percents < 60)
            return 1;

        if (_percents < 85)
            return 2;

        return 3;
	}

	public static int GoldForInap1()
	{
		return 10;
	}

	/// <summary>
	/// Integer math truncates: 4 finished dungeons and 1000 gold give 200, while small packs drop
	/// to 0, which ShopSlot shows as no bonus.
	/// </summary>
	public static int BonusForGoldInaps(int _quantity)
	{
        return (int)Globals.playerStats.finishedDungeon * _quantity * 5 / 100;
	}

    /// <summary>
    /// Dungeon 6 gives 1000 + 300 = 1300.
    /// </summary>
    public static int WatchAdInGameGold()
    {
        int _divider = 50;

        int _result = 1000 + Globals.actualDungeon * _divider;

        return _result;
    }

	public static int BonusForGemsInaps(int _quantity)
	{
		return 0;
	}

	/// <summary>
	/// The chance starts at 10 percent. The stored level is reduced by one and capped at max - 1.
	/// Above 0, it adds maxProbab times the curve clamped below 1, so the total stays under 10 +
	/// maxProbab.
	/// </summary>
	public static float ArtefactProbability(Artefact _artefact)
	{
        float _result = 10f;

        if (_artefact != null)
        {
            int _levelOfArtefact = Globals.playerStats.artefacts[_artefact.index - 1] - 1;

            if (_levelOfArtefact >= Globals.maxArtefactLevel)
                _levelOfArtefact = Globals.maxArtefactLevel - 1;

            if (_levelOfArtefact > 0)
            {
                float _evalCoef = _levelOfArtefact / (float)Globals.maxArtefactLevel;
                _result = 10f + (_artefact.maxProbab * Mathf.Clamp(ArtefactsManager.instance.upgradeCurve.Evaluate(_evalCoef), 0f, 0.99999f));
            }
        }
        return _result;
	}

	/// <summary>
	/// The level, capped at maxArtefactLevel, adds level × strengthUpgradeCoef, truncated and kept
	/// at least 1. For weaponBonus artefacts, the wearer's weapon and shield bonuses are also
	/// added.
	/// </summary>
	public static int ArtefactStrength(Artefact _artefact)
	{
		int _result = _artefact.defaultStrength;

		if (_artefact != null)
		{
			int _levelOfArtefact = Globals.playerStats.artefacts[_artefact.index - 1];
			if (_levelOfArtefact > Globals.maxArtefactLevel)
				_levelOfArtefact = Globals.maxArtefactLevel;

			if (_levelOfArtefact > 0)
			{
				_result += (int)(_levelOfArtefact * _artefact.strengthUpgradeCoef);
				if (_result < 1)
					_result = 1;
			}

            int _characterWithArtefact = GetCharacterWithArtefact(_artefact);

            // add if got bonus due to weapon or shield
            if (_artefact.weaponBonus && _characterWithArtefact != -1)
            {
                // Equipped weapon and shield values are 1-based indices into the equipment list.
                int _weaponIndex = Globals.playerStats.equippedWeapon[_characterWithArtefact];
                Equipment _weaponEquip = EquipmentManager.instance.equipment[_weaponIndex - 1];
                if (_weaponEquip != null)
                {
                    if (_weaponEquip.weaponAddonToArtefact > 0f)
                    {
                        int _bonus = EquipmentManager.instance.BonusToArtefacts(_weaponEquip);
                        _result += _bonus;
                    }
                }

                int _shieldIndex = Globals.playerStats.equippedShield[_characterWithArtefact];
                Equipment _shieldEquip = EquipmentManager.instance.equipment[_shieldIndex - 1];
                if (_shieldEquip != null)
                {
                    if (_shieldEquip.weaponAddonToArtefact > 0f)
                    {
                        int _bonus = EquipmentManager.instance.BonusToArtefacts(_shieldEquip);
                        _result += _bonus;
                    }
                }
            }
            
		}

		return _result;
	}

    /// <summary>
    /// Checks slot arrays 1 to 4 in order and returns the first matching 0-based character, or -1
    /// if none match.
    /// </summary>
    public static int GetCharacterWithArtefact(Artefact _artefact)
    {
        for (int _character = 0; _character < Globals.playerStats.equippedArtefact1.Length; _character++)
        {
            if (_artefact.index == Globals.playerStats.equippedArtefact1[_character])
                return _character;
        }
        for (int _character = 0; _character < Globals.playerStats.equippedArtefact2.Length; _character++)
        {
            if (_artefact.index == Globals.playerStats.equippedArtefact2[_character])
                return _character;
        }
        for (int _character = 0; _character < Globals.playerStats.equippedArtefact3.Length; _character++)
        {
            if (_artefact.index == Globals.playerStats.equippedArtefact3[_character])
                return _character;
        }
        for (int _character = 0; _character < Globals.playerStats.equippedArtefact4.Length; _character++)
        {
            if (_artefact.index == Globals.playerStats.equippedArtefact4[_character])
                return _character;
        }
        return -1;
    }

	/// <summary>
	/// Base 200 at stored level 3 costs 200 + 2 × 100 = 400.
	/// </summary>
	public static int ArtefactUpgradeRequiredGold(Artefact _artefact)
	{
		int _basePrice = _artefact.upgradeBasePrice;
		int _result = _basePrice;

		if (_artefact != null)
		{
			int _levelOfArtefact = Globals.playerStats.artefacts[_artefact.index - 1] - 1;
			_result = _basePrice + (_levelOfArtefact * 100);
		}

		return _result;
	}

	/// <summary>
	/// Dungeon 7 gives 3; dungeon 3 gives 1, which is raised to 2.
	/// </summary>
	public static int Shield()
	{
		int _divider = 2;

		int _result = Globals.actualDungeon / _divider;

		if (_result < 2)
			_result = 2;

		return _result;
	}
}
