/*
 * Drives the detail popup for an inventory slot, with one window for equipment and one for
 * artefacts. ShowItemDetail stores the slot, fills the matching window from player stats and opens
 * it at the slot's position. The refresh methods cache the material or gold cost, and the upgrade
 * methods spend that cached cost. An upgrade locks the buttons, pays, saves statistics and plays
 * an effect; a coroutine then unlocks close after half a second and redraws once the particles
 * stop. HideItemDetail refreshes the slot and related panels and closes the window that matches
 * the slot's contents, so ShowItemDetail must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemDetail : MonoBehaviour {

    /// <summary>
    /// Static handle set in Awake; if more than one ItemDetail wakes in a scene, the last one is
    /// kept.
    /// </summary>
    public static ItemDetail instance;

    public MenuWindow                   itemDetail;
    public MenuWindow                   artefactDetail;

    public Image                        equipImage;
    public Image                        materialImage;
    public Image                        gemImage;
    public Image                        goldImage;

    public Text							equipName;
    public Text							equipLevelText;
    public Text                         equipClassText;
    public Text                         materialText;
    public Text                         gemText;
    public Text							goldText;

    public Button						upgradeButton;
    public Button						closeButton;
    public Button						equipButton;

    public Text							upgradeButtonText;
    public Text							equippedText;
    public Text							powerText;
    public Text                         bonusToArtefacts;

    public ParticleController			upgradeEffect;

    public FadeScaleMove				itemDetailWindow;
    public FadeScaleMove				artefactDetailWindow;

    public GameObject					faderEquipment;
    public GameObject					faderArtefact;
    public Sprite						star;
    public Sprite						starBgr;
    /// <summary>
    /// Star icons filled by Refresh in index order; a star gets the full sprite while its index is
    /// at most the upgrade count.
    /// </summary>
    public Image[]						stars;


    [Header ("Artefact")]
    public Image						artefactImage;
    [Header ("Artefact")]
    public Image                        goldUpgradeImage;
    public Text							artefactName;
    public Text							artefactDescription;
    public Text							artefactEquipText;
    public Text							artefactRequiredGold;
    public Text                         maxxedText;
    public Text                         artefactLevelText;
    public Button                       artefactEquipButton;
    public Button						artefactUpgradeButton;
    public Button						artefactCloseButton;
    public ParticleController			artefactUpgradeEffect;

    public Animation					itemUpgradeAnim;

    /// <summary>
    /// Colour strings placed into rich-text color tags: green when the player owns enough material,
    /// red when not.
    /// </summary>
    readonly public string              colorRed = "#FF0000";
    readonly public string              colorGreen = "#00FF00";

    /// <summary>
    /// Costs cached for the last item shown; UpgradeEquipment and UpgradeArtefact spend these
    /// stored values rather than recalculating them.
    /// </summary>
    int									requiredMaterial;
    int									requiredGold;

    /// <summary>
    /// The slot on display; every refresh, upgrade and hide reads its equipment or artefact, so
    /// ShowItemDetail must set it first.
    /// </summary>
    InventorySlot						slot;

    private void Awake()
    {
        instance = this;
    }

    //
    // SHOW ITEM DETAIL
    //
    public void ShowItemDetail(InventorySlot _slot)
    {
        slot = _slot;

        // Only equipment and artefact contents open a window; any other value stores the slot and
        // shows nothing.
        switch(slot.contains)
        {
            case InventoryManager.ShownAgenda.equipment:
                // The contents are filled before Go is called, so the window opens already showing
                // the current level, cost and button states.
                Refresh();
                RefreshEquipStatus();
                // The window is moved onto the slot before Go, which is given a fixed offset of 60
                // on y.
                itemDetailWindow.transform.position = slot.transform.position;
                itemDetailWindow.Go(true, new Vector3(0,60,0));
                faderEquipment.SetActive(true);
                break;
            case InventoryManager.ShownAgenda.artefact:
                RefreshArtefactDetail(slot.artefact);
                RefreshArtefactEquipStatus(slot.artefactSlotForSelection);
                artefactDetailWindow.transform.position = slot.transform.position;
                artefactDetailWindow.Go(true, new Vector3(0, 60, 0));
                faderArtefact.SetActive(true);
                break;
        }
    }

    private void Refresh()
    {
        // A slot without equipment leaves every field as it was.
        if (slot.equipment != null)
        {
            // Equipment indices start at 1, so index 1 reads element 0; levels are stored from 0
            // and displayed as level + 1 below.
            int level = Globals.playerStats.equipmentLevels[slot.equipment.index - 1];
            bool canBeUpgraded = true;

            // stars
            int soFarUpgraded = 0;
            // From level 50 the count is pinned at 50, which fills every star up to index 50;
            // below that the level wraps by Globals.maxEquipStars.
            if (level >= 50)
            {
                soFarUpgraded = 50;
            }
            else
            {
                soFarUpgraded = level % Globals.maxEquipStars;
            }

            // Stars up to and including the count get the full sprite, so a count of 2 fills three
            // stars and a count of 0 still fills one.
            for (int i = 0; i < stars.Length; i++)
            {
                if (i <= soFarUpgraded)
                {
                    stars[i].sprite = star;
                }
                else
                {
                    stars[i].sprite = starBgr;
                }
            }

            equipImage.sprite = slot.equipment.equipmentSprite;
            materialImage.sprite = slot.equipment.material.treasureSprite;
            gemImage.sprite = slot.equipment.gem.treasureSprite;

            // Cached for UpgradeEquipment, which deducts exactly this amount.
            requiredMaterial = Calculations.EquipUpgradeRequiredMaterial(slot.equipment, level);
            // Owned materials are stored per material index, which is 1-based like equipment.
            int material = Globals.playerStats.materials[slot.equipment.material.index - 1];
            string col = colorGreen;

            // The colour only reflects whether owned material covers the cost; e.g. 30 owned
            // against 40 required shows 40 in red followed by (30).
            if (material < requiredMaterial)
            {
                canBeUpgraded = false;
                col = colorRed;
            }
            materialText.text = string.Format("Required: <color={0}>{1}</color> ({2})", col, Helpers.NumberToString(requiredMaterial), Helpers.NumberToString(material));

            equipLevelText.text = string.Format("Level: <color=#FF5>{0}</color>", Helpers.NumberToString(level + 1));
            equipClassText.text = string.Format("Class: <color=#FF5>{0}</color>", Helpers.NumberToString(slot.equipment.equipClass));

            // The upgrade button follows the equipment's own CanBeUpgraded result.
            canBeUpgraded = slot.equipment.CanBeUpgraded();

            equipName.text = slot.equipment.description;
            upgradeButton.interactable = canBeUpgraded;

            int power = EquipmentManager.instance.EquipmentPower(slot.equipment);

            // Weapons show their power as a strength bonus; every other type shows it as hit
            // points.
            if (slot.equipment.equipmentType == Equipment.EquipmentType.weapon)
            {
                powerText.text = string.Format("STR bonus: <color=#FF5>+{0}</color>", Helpers.NumberToString(power));
            }
            else
            {
                powerText.text = string.Format("HP bonus: <color=#FF5>+{0}</color>", Helpers.NumberToString(power));
            }


            // bonus to artefacts
            if (slot.equipment.weaponAddonToArtefact > 0f)
            {
                // Only equipment with a positive weaponAddonToArtefact shows a spells bonus; the
                // else branch hides the line so a previous item's value does not linger.
                bonusToArtefacts.text = string.Format("Spells bonus: <color=#FF5>+{0}</color>", Helpers.NumberToString(EquipmentManager.instance.BonusToArtefacts(slot.equipment)));
                bonusToArtefacts.gameObject.SetActive(true);
            }
            else
            {
                bonusToArtefacts.gameObject.SetActive(false);
            }
        }
    }

    // ARTEFACTS
    public void RefreshArtefactDetail(Artefact _artefact)
    {
        // Cached for UpgradeArtefact, which deducts it.
        requiredGold = Calculations.ArtefactUpgradeRequiredGold(_artefact);
        artefactImage.sprite = _artefact.artefaktSprite;
        artefactName.text = _artefact.artefactName;
        // Artefact levels are shown as stored, without the +1 used for equipment.
        artefactLevelText.text = string.Format("Level: <color=#FF5>{0}</color>", Helpers.NumberToString(_artefact.level));
        artefactDescription.text = Helpers.ArtefactDescription(_artefact);

        bool canBeUpgraded = ArtefactsManager.instance.CanArtefactBeUpgraded(_artefact);

        // maxxed?
        if (_artefact.level >= Globals.maxArtefactLevel)
        {
            // At or above Globals.maxArtefactLevel, the cost is blanked, the gold icon is hidden
            // and upgrading is blocked, whatever CanArtefactBeUpgraded returned.
            artefactRequiredGold.text = string.Empty;
            artefactUpgradeButton.interactable = false;
            goldUpgradeImage.enabled = false;
            maxxedText.gameObject.SetActive(true);
        }
        else
        {
            goldUpgradeImage.enabled = true;
            maxxedText.gameObject.SetActive(false);
            // Below the cap, the button follows ArtefactsManager's check.
            artefactUpgradeButton.interactable = canBeUpgraded;
            artefactRequiredGold.text = Helpers.NumberToString(Calculations.ArtefactUpgradeRequiredGold(_artefact));
        }


    }

    //
    // UPGRADE
    //
    public void UpgradeEquipment()
    {
        // anti cheat
        closeButton.interactable = false;
        // All three buttons stay locked until UpgradeCoroutine runs: close returns after half a
        // second, while upgrade and equip come back only when the effect ends and the refreshes
        // recompute them, so a second tap cannot spend the cost twice.
        upgradeButton.interactable = false;
        equipButton.interactable = false;

        // The negative amount deducts requiredMaterial as cached by the last Refresh.
        RewardsManager.instance.RewardMaterials(slot.equipment.material, -requiredMaterial);
        RewardsManager.instance.RewardEquipment(slot.equipment);

        // statistics
        Globals.playerStats.totalUpgradesPerformed++;
        // Statistics are saved right after the counter changes.
        LoadSave.SaveStatistics();

        upgradeEffect.PlayPS(equipImage.transform.position);
        SoundManager.instance.PlaySoundUpgrade();

        // StartCoroutine runs only up to the first wait, so the redraw after the effect happens
        // frames later, after the artefact loop below.
        StartCoroutine(UpgradeCoroutine());

        // is the equipment an artefact booster?
        if (slot.equipment.weaponAddonToArtefact > 0f)
        {
            // refresh all the artefacts
            for (int i = 0; i < EquipmentManager.instance.artefacts.Length; i++)
            {
                // Artefacts draw a bonus from this equipment, so each artefact in EquipmentManager
                // is refreshed after the upgrade.
                EquipmentManager.instance.artefacts[i].Refresh();
            }
        }

    }

    public void UpgradeArtefact()
    {
        // The same locking as UpgradeEquipment: UpgradeArtefactCoroutine restores close after half
        // a second, and its refreshes restore equip and upgrade.
        artefactEquipButton.interactable = false;
        artefactUpgradeButton.interactable = false;
        artefactCloseButton.interactable = false;
        // Deducts the gold cached by the last RefreshArtefactDetail.
        RewardsManager.instance.RewardGold(-requiredGold);

        // The level is raised in the 1-based stats array and saved under "Artefacts" with the
        // index and new value, then the artefact's own Refresh is called before the window is
        // redrawn.
        Globals.playerStats.artefacts[slot.artefact.index - 1]++;
        LoadSave.SaveBytesArray(Globals.playerStats.artefacts, "Artefacts", slot.artefact.index, Globals.playerStats.artefacts[slot.artefact.index - 1]);
        slot.artefact.Refresh();

        // statistics
        Globals.playerStats.totalUpgradesPerformed++;
        LoadSave.SaveStatistics();

        artefactUpgradeEffect.PlayPS(artefactImage.transform.position);
        SoundManager.instance.PlaySoundUpgrade();
        StartCoroutine(UpgradeArtefactCoroutine());
    }

    IEnumerator UpgradeCoroutine()
    {
        // Close comes back after half a second, even while the effect is still playing.
        yield return new WaitForSeconds(0.5f);
        closeButton.interactable = true;

        // Polls once per frame until the upgrade particle system stops, then redraws with the new
        // level and cost.
        while(upgradeEffect.ps.isPlaying)
        {
            yield return null;
        }
        Refresh();
        RefreshEquipStatus();
    }

    IEnumerator UpgradeArtefactCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        artefactCloseButton.interactable = true;

        while (artefactUpgradeEffect.ps.isPlaying)
        {
            yield return null;
        }

        // Redraws the new level, cost and equip state, then updates the valuables display that the
        // gold payment changed.
        RefreshArtefactDetail(slot.artefact);
        RefreshArtefactEquipStatus(slot.artefactSlotForSelection);

        CharacterInfo.instance.RefreshValuables();
    }

    //
    // HIDE ITEM DETAIL
    //
    public void HideItemDetail()
    {
        // The upgrade effect is stopped so it does not keep playing after the window closes.
        upgradeEffect.StopPS();

        // anti cheat, refresh
        slot.Refresh(slot.contains, 
                        slot.treasure, 
                        slot.equipment, 
                        slot.artefact,
                        0,
                        -1,
                        -1,
                        -1, 
                        slot.artefactSlotForSelection);

        // After the slot redraws, the equipped markers and character panel are updated, so an
        // equip or upgrade done in the window shows in them too.
        InventoryManager.instance.RefreshEquippedStates();
        CharacterInfo.instance.Refresh();


        // Closes the window that matches what was opened; Go receives the slot's local position
        // and no callback.
        switch (slot.contains)
        {
            case InventoryManager.ShownAgenda.equipment:
                itemDetailWindow.Go(false, slot.transform.localPosition, null);
                faderEquipment.SetActive(false);
                break;
            case InventoryManager.ShownAgenda.artefact:
                artefactDetailWindow.Go(false, slot.transform.localPosition, null);
                faderArtefact.SetActive(false);
                break;
        }

        Player.instance.RefreshCharacters(false);
    }

    //
    // EQUIP
    //
    void RefreshEquipStatus()
    {

        // Equipping is offered only while the shown equipment is not already equipped.
        bool equipped = EquipmentManager.instance.IsEquipped(slot.equipment);

        if (equipped)
        {
            equipButton.interactable = false;
            equippedText.text = "Equipped";
        }
        else
        {
            equipButton.interactable = true;
            equippedText.text = "Equip";
        }

    }

    void RefreshArtefactEquipStatus(ArtefactSlot _artefactSlot)
    {
        // A null ArtefactSlot means the artefact was opened without a slot to fill, so the button
        // reads OK and stays usable; otherwise it offers Equip unless the artefact is already
        // equipped.
        if (_artefactSlot == null)
        {
            artefactEquipButton.interactable = true;
            artefactEquipText.text = "OK";
        }
        else
        {
            bool equipped = EquipmentManager.instance.IsArtefactEquipped(slot.artefact);

            if (equipped)
            {
                artefactEquipButton.interactable = false;
                artefactEquipText.text = "Equipped";
            }
            else
            {
                artefactEquipButton.interactable = true;
                artefactEquipText.text = "Equip";
            }
        }
    }
}
