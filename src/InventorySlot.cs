/*
 * Shows one cell of the inventory grid holding a treasure, an equipment piece, an artefact or
 * nothing. Init places the cell in a three-column grid by its index and hides it. Refresh fills
 * the cell for the shown agenda and can move it into a category block. The RefreshEquipped methods
 * later update the frame and upgrade warning, and ShowItemDetail hands the slot to ItemDetail. The
 * item references are kept so those later checks can reach the shown item, and only the one
 * matching contains is meant to be read.
 */
using UnityEngine;
using UnityEngine.UI;


public class InventorySlot : MonoBehaviour
{
	public int slotIndex;
	public Image frameImage;
	public Image slotImage;
	public Text slotName;
	public Text slotAmount;
	public Text unlockedInfoText;
	public RectTransform rt;
	public Button detailButton;
	public Image starsImage;
	public Image notAvailableImage;
	public GameObject warning;

	Treasure __treasure;
	public Treasure treasure
	{
		get { return __treasure; }
		set { __treasure = value; }
	}

	Equipment __equipment;
	public Equipment equipment
	{
		get { return __equipment; }
		set { __equipment = value; }
	}

	Artefact __artefact;
	public Artefact artefact
	{
		get { return __artefact; }
		set { __artefact = value; }
	}

	InventoryManager.ShownAgenda _contains;
	public InventoryManager.ShownAgenda contains
	{
		get { return _contains; }
		set { _contains = value; }
	}

	int row;

	/// <summary>
	/// Keeps the artefact slot passed to Refresh so that code reading the slot later can use it.
	/// </summary>
	ArtefactSlot _artefactSlotForSelection;
	public ArtefactSlot artefactSlotForSelection
	{
		get { return _artefactSlotForSelection; }
		set	{ _artefactSlotForSelection = value; }
	}

	public void Init(int _index)
	{
		// Index 4 gives row 1 and column 4%3 = 1, so x = 0 and y = -rowHeight-60. Indices 0 and 2
		// sit at x = -105 and x = 105.
		row = _index / 3;

		rt.anchoredPosition = new Vector2((_index%3 - 1) * 105f, - (row * InventoryManager.rowHeight) - 60f);
		
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	public void Refresh(InventoryManager.ShownAgenda _contains, Treasure _treasure, Equipment _equipment, Artefact _artefact, int _statValue, int _row, int _column, int _categoryOffset, ArtefactSlot _artefactSlotForSelection)
	{
		artefactSlotForSelection = _artefactSlotForSelection;
		contains = _contains;
		treasure = _treasure;
		equipment = _equipment;
		artefact = _artefact;

		frameImage.sprite = InventoryManager.instance.normalFrame;
		unlockedInfoText.gameObject.SetActive(false);

		// Each case switches on its own parts and switches off the others, because a slot can be
		// reused for a different kind of item between refreshes.
		switch(contains)
		{
		case InventoryManager.ShownAgenda.treasure:
			slotName.text = treasure.treasureName;				
			slotAmount.text = Helpers.NumberToString(_statValue);
			slotName.gameObject.SetActive(true);
			slotAmount.gameObject.SetActive(true);
			notAvailableImage.gameObject.SetActive(false);
			slotImage.enabled = true;
			slotImage.sprite = treasure.treasureSprite;
			detailButton.interactable = false;
			starsImage.gameObject.SetActive(false);
			break;
		case InventoryManager.ShownAgenda.equipment:
			slotName.gameObject.SetActive(false);
			notAvailableImage.gameObject.SetActive(false);
			slotImage.enabled = true;
			slotImage.sprite = equipment.equipmentSprite;
			detailButton.interactable = true;
			// equipment.index counts from 1 while equipmentLevels counts from 0. The shown level
			// is the stored level plus 1, so a stored 0 shows as 1.
			int equLevel = Globals.playerStats.equipmentLevels[equipment.index-1];
			slotAmount.gameObject.SetActive(true);
			slotAmount.text = Helpers.NumberToString(equLevel+1);
			starsImage.gameObject.SetActive(true);
			break;
		case InventoryManager.ShownAgenda.artefact:
			if(artefact.unlocked)
			{
				notAvailableImage.gameObject.SetActive(false);
			}
			else
			{
				unlockedInfoText.gameObject.SetActive(true);
				// The unlock level is looked up by slotIndex, which counts from 1, rather than by
				// the artefact.
				unlockedInfoText.text = string.Format("need lvl.{0}", Globals.artefactUnlockedLevels[slotIndex-1].ToString());
				notAvailableImage.gameObject.SetActive(true);
			}
			slotAmount.gameObject.SetActive(false);
			starsImage.gameObject.SetActive(false);
			slotName.gameObject.SetActive(false);
			slotImage.enabled = artefact.unlocked;
			detailButton.interactable = artefact.unlocked;
			slotImage.sprite = artefact.artefaktSprite;
			// The upgrade warning can only show on an unlocked artefact.
			warning.SetActive(artefact.unlocked && ArtefactsManager.instance.CanArtefactBeUpgraded(artefact));
			break;
		}

		// A category offset of -1 keeps the grid place set by Init. Otherwise each category offset
		// moves the cell 20 units lower; for example, row 2, column 0, offset 1 lands at (-105,
		// -2*rowHeight-80).
		if(_categoryOffset != -1)
		{
			rt.anchoredPosition = new Vector2((_column - 1)*105f, - (_row * InventoryManager.rowHeight) - 60f - _categoryOffset*20f);
		}

		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides every part that shows an item but leaves the frame, position and stored references as
	/// they were.
	/// </summary>
	public void ShowEmpty()
	{
		slotAmount.gameObject.SetActive(false);
		slotName.gameObject.SetActive(false);
		warning.SetActive(false);
		slotImage.enabled = false;
		starsImage.gameObject.SetActive(false);
		detailButton.interactable = false;
	}

	/// <summary>
	/// Like ShowEmpty, but it can also reposition the slot and always activates it. The sprite
	/// argument becomes the frame, and the piece shown on an earlier tab is let go, so neither its
	/// frame nor its upgrade warning stays on the empty slot.
	/// </summary>
	public void ShowEmpty2(int _row, int _column, int _categoryOffset, Sprite _sprite)
	{
		equipment = null;
		frameImage.sprite = _sprite;
		slotAmount.gameObject.SetActive(false);
		slotName.gameObject.SetActive(false);
		warning.SetActive(false);
		slotImage.enabled = false;
		starsImage.gameObject.SetActive(false);
		detailButton.interactable = false;

		if(_categoryOffset != -1)
		{
			rt.anchoredPosition = new Vector2((_column - 1)*105f, - (_row * InventoryManager.rowHeight) - 60f - _categoryOffset*20f);
		}

		gameObject.SetActive(true);
	}

	public void RefreshEquippedStatus()
	{
		// Needs equipment to have been set by Refresh. The frame marks equipped pieces, and the
		// warning follows CanBeUpgraded(true).
		if(EquipmentManager.instance.IsEquipped(equipment))
		{
			frameImage.sprite = InventoryManager.instance.equippedFrame;
		}
		else
		{
			frameImage.sprite = InventoryManager.instance.normalFrame;
		}

		if(equipment.CanBeUpgraded(true))
		{
			warning.SetActive(true);
		}
		else
		{
			warning.SetActive(false);
		}
	}

	public void RefreshArtefactEquippedStatus()
	{
		// Clears any upgrade warning that Refresh set, then picks the frame by whether the
		// artefact is equipped.
		warning.SetActive(false);

		if(EquipmentManager.instance.IsArtefactEquipped(artefact))
		{
			frameImage.sprite = InventoryManager.instance.equippedFrame;
		}
		else
		{
			frameImage.sprite = InventoryManager.instance.normalFrame;
		}
	}

	/// <summary>
	/// Returns the slot to the hidden state with no warning left on for its next use.
	/// </summary>
	public void Reset()
	{
		warning.SetActive(false);
		gameObject.SetActive(false);
	}

	public void ShowItemDetail()
	{
		SoundManager.instance.PlayUITapSound();
		ItemDetail.instance.ShowItemDetail(this);
	}
}
