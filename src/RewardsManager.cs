/*
 * Turns collected treasure into player rewards and keeps the on-screen counters in step with them.
 * PickTreasure is the entry point for a picked treasure: it clears the location, rolls an amount
 * and, for gold, strength and health, can hand a Reward method to a free flying icon to call
 * later, otherwise calling it at once. The Reward methods change the shared Globals.playerStats or
 * Player values, write the spent or collected totals, save through LoadSave and then call the
 * matching Refresh method. The Refresh methods only read that state and push formatted text into
 * the ObjectLinks labels.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class RewardsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers must not use it before this component has woken; with several
    /// instances the last one to wake wins.
    /// </summary>
    public static RewardsManager instance;

    /// <summary>
    /// Pool of flying icons; an icon counts as free while its GameObject is inactive.
    /// </summary>
    public MoveTowardsObject[] pickTreasureIcons;

    public ParticleController HealPS;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A positive amount counts as collected; zero or negative counts as spent, and subtracting it
    /// adds its size, so -50 raises totalGoldSpent by 50. Statistics are saved before the balance
    /// changes, then the gold is saved and every gold label is refreshed with animation.
    /// </summary>
    public void RewardGold(int _amount)
    {
        if (_amount > 0)
        {
            Globals.playerStats.totalGoldCollected += _amount;
        }
        else
        {
            Globals.playerStats.totalGoldSpent -= _amount;
        }

        LoadSave.SaveStatistics(true);
        Globals.playerStats.gold += _amount;
        LoadSave.SaveGold(true);
        RefreshGold(true);
    }

    /// <summary>
    /// Same collected or spent bookkeeping as RewardGold. Treasure indices are 1-based, so a
    /// treasure with index 1 lands in gems[0]. The whole array is saved using the highest gem index
    /// and the gem key from TreasureManager. No label is refreshed here.
    /// </summary>
    public void RewardGems(Treasure _treasure, int _amount)
    {
        if (_amount > 0)
        {
            Globals.playerStats.totalRecourcesCollected += _amount;
        }
        else
        {
            Globals.playerStats.totalRecourcesSpent -= _amount;
        }

        LoadSave.SaveStatistics(true);
        Globals.playerStats.gems[_treasure.index - 1] += _amount;
        LoadSave.SaveIndexedArray(TreasureManager.instance.FindHighestIndex(TreasureManager.instance.gems), Globals.playerStats.gems, TreasureManager.instance.keyGems, true);
    }

    /// <summary>
    /// Mirrors RewardGems for the materials array and key, and shares the same resource totals.
    /// </summary>
    public void RewardMaterials(Treasure _treasure, int _amount)
    {
        if (_amount > 0)
        {
            Globals.playerStats.totalRecourcesCollected += _amount;
        }
        else
        {
            Globals.playerStats.totalRecourcesSpent -= _amount;
        }

        LoadSave.SaveStatistics(true);
        Globals.playerStats.materials[_treasure.index - 1] += _amount;
        LoadSave.SaveIndexedArray(TreasureManager.instance.FindHighestIndex(TreasureManager.instance.materials), Globals.playerStats.materials, TreasureManager.instance.keyMaterials, true);
    }

    /// <summary>
    /// Strength is kept only on Player, not in playerStats, and nothing is saved here.
    /// </summary>
    public void RewardStrength(int _amount)
    {
        Player.instance.strength += _amount;
        RefreshStrength(true);
    }

    /// <summary>
    /// Only positive amounts add to totalHPHealed, but any amount is applied to HP. The shield
    /// check runs last, after the HP label has been updated.
    /// </summary>
    public void RewardHP(int _amount)
    {
        if (_amount > 0)
        {
            Globals.playerStats.totalHPHealed += _amount;
        }

        Player.instance.HP += _amount;
        HealPS.PlayPS(HealPS.transform.position);
        SoundManager.instance.PlaySoundHealth();
        RefreshHP(true);
        Player.instance.CheckShieldUnderHP();
    }

    /// <summary>
    /// Raises the equipment level by exactly one whatever was picked; equipment indices are 1-based
    /// like treasures.
    /// </summary>
    public void RewardEquipment(Equipment _equipment)
    {
        Globals.playerStats.equipmentLevels[_equipment.index - 1]++;
        LoadSave.SaveIndexedArray(EquipmentManager.instance.FindHighestIndex(EquipmentManager.instance.equipment), Globals.playerStats.equipmentLevels, "EquipmentLevels", true);
    }

    public void RefreshGold(bool _animate)
    {
        for (int i = 0; i < ObjectLinks.instance.goldIconsText.Length; i++)
        {
            ObjectLinks.instance.goldIconsText[i].SetAnimatedText(Helpers.NumberToString((int)Globals.playerStats.gold), _animate);
        }
    }

    /// <summary>
    /// Label 0 shows current HP. Label 1 shows the selected character's max HP, followed by " + "
    /// and the armor total in green; with armor 0 the suffix stays empty. selectedChar is 1-based.
    /// </summary>
    public void RefreshHP(bool _animate)
    {
        ObjectLinks.instance.HPIconsText[0].SetAnimatedText(Helpers.NumberToString(Player.instance.HP), _animate);
        int power = EquipmentManager.instance.ArmorPowerTotal();
        string content = string.Empty;
        if (power > 0)
        {
            content = string.Format(" + <color=#0F0>{0}</color>", Helpers.NumberToString(power));
        }

        ObjectLinks.instance.HPIconsText[1].SetAnimatedText(string.Format("{0}{1}", Helpers.NumberToString((int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1]), content), _animate);
    }

    public void RefreshStrength(bool _animate)
    {
        for (int i = 0; i < ObjectLinks.instance.strengthIconsText.Length; i++)
        {
            ObjectLinks.instance.strengthIconsText[i].SetAnimatedText(Helpers.NumberToString(Player.instance.strength), _animate);
        }
    }

    public void RefreshInitiative(bool _animate)
    {
        for (int i = 0; i < ObjectLinks.instance.strengthIconsText.Length; i++)
        {
            ObjectLinks.instance.strengthIconsText[i].SetAnimatedText(Helpers.NumberToString(Player.instance.initiative), _animate);
        }
    }

    public void RefreshLevel(bool _animate)
    {
        for (int i = 0; i < ObjectLinks.instance.levelIconsText.Length; i++)
        {
            ObjectLinks.instance.levelIconsText[i].SetAnimatedText(Helpers.NumberToString((int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1]), _animate);
        }
    }

    public void RefreshExp()
    {
        // The cast to float comes before the division so the bar is not rounded to 0 or 1: exp 30
        // of 120 fills 0.25.
        ObjectLinks.instance.expStatText.text = Helpers.NumberToString((int)Globals.playerStats.exp[Globals.playerStats.selectedChar - 1]) + " / " + Helpers.NumberToString(Player.instance.expForNextLevel);
        ObjectLinks.instance.expStatProgressBar.fillAmount = (float)(int)Globals.playerStats.exp[Globals.playerStats.selectedChar - 1] / Player.instance.expForNextLevel;
    }

    public void RefreshAll(bool _animate)
    {
        RefreshGold(_animate);
        RefreshHP(_animate);
        RefreshInitiative(_animate);
        RefreshStrength(_animate);
        RefreshLevel(_animate);
        RefreshExp();
    }

    /// <summary>
    /// Returns the first inactive icon, or null when all are in flight, in which case PickTreasure
    /// applies the reward without an animation.
    /// </summary>
    public MoveTowardsObject FindPickIcon()
    {
        MoveTowardsObject _icon = null;
        for (int i = 0; i < pickTreasureIcons.Length; i++)
        {
            if (!pickTreasureIcons[i].gameObject.activeSelf)
            {
                _icon = pickTreasureIcons[i];
                break;
            }
        }

        return _icon;
    }

    /// <summary>
    /// Has the same int-taking shape as RewardGold, RewardStrength and RewardHP, which PickTreasure
    /// passes as callbacks.
    /// </summary>
    public delegate void TreasureReceive(int _amount);

    public void PickTreasure(Location _location, Treasure _treasure)
    {
        // The location is cleared before the amount is rolled and any reward is granted.
        _location.Clear(false);
        int amount = Calculations.GetTreasureAmount(_treasure);

        MoveTowardsObject moveIcon = instance.FindPickIcon();
        // Floating text is skipped for chests and for single-unit amounts; it is passed the
        // negated amount.
        if (_treasure.treasureType != Treasure.TreasureType.chest && amount != 1)
        {
            MonstersManager.instance.ShowHitInfo(_location, -amount, string.Empty, true, Color.white);
        }

        switch (_treasure.treasureType)
        {
            case Treasure.TreasureType.gold:
                {
                    if (moveIcon != null)
                    {
                        // Gold is not granted now: RewardGold is handed over with the amount, and
                        // the icon calls it later. The same split applies to strength and health
                        // below.
                        moveIcon.Go(_treasure.treasureSprite, _location.transform, ObjectLinks.instance.goldIconsText[0].transform, amount, RewardGold);
                    }
                    else
                    {
                        instance.RewardGold(amount);
                    }

                    break;
                }
            case Treasure.TreasureType.strength:
                {
                    if (moveIcon != null)
                    {
                        moveIcon.Go(_treasure.treasureSprite, _location.transform, ObjectLinks.instance.strengthIconsText[0].transform, amount, RewardStrength);
                    }
                    else
                    {
                        instance.RewardStrength(amount);
                    }

                    break;
                }
            case Treasure.TreasureType.health:
                {
                    if (moveIcon != null)
                    {
                        moveIcon.Go(_treasure.treasureSprite, _location.transform, ObjectLinks.instance.HPIconsText[0].transform, amount, RewardHP);
                    }
                    else
                    {
                        instance.RewardHP(amount);
                    }

                    break;
                }
            case Treasure.TreasureType.gems:
                {
                    if (moveIcon != null)
                    {
                        // For gems and materials the icon gets no callback, so it is visual only.
                        // The reward and the quest update happen at once, whether or not an icon
                        // was free.
                        moveIcon.Go(_treasure.treasureSprite, _location.transform, ObjectLinks.instance.inventoryIcon, amount, null);
                    }

                    RewardGems(_treasure, amount);
                    LocalQuestManager.instance.EvaluateQuests(-1, _treasure, 1);
                    break;
                }
            case Treasure.TreasureType.material:
                {
                    if (moveIcon != null)
                    {
                        moveIcon.Go(_treasure.treasureSprite, _location.transform, ObjectLinks.instance.inventoryIcon, amount, null);
                    }

                    RewardMaterials(_treasure, amount);
                    LocalQuestManager.instance.EvaluateQuests(-1, _treasure, 1);
                    break;
                }
            case Treasure.TreasureType.chest:
                {
                    // Chests ignore the rolled amount and leave everything to TreasureManager.
                    TreasureManager.instance.PickChest(_location, _treasure, Vector3.zero);
                    break;
                }
            case Treasure.TreasureType.crate:
                {
                    // Crates grant nothing; they only play the destroy and location-enable
                    // particles.
                    ParticlesManager.instance.PlayParticle(ParticlesManager.instance.crateDestroyPS, _location.transform.position);
                    ParticlesManager.instance.PlayParticle(ParticlesManager.instance.locationEnablePS, _location.transform.position);
                    break;
                }
        }
    }
}
