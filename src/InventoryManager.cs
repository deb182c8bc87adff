/*
 * Fills one pooled grid of inventory slots with treasures, equipment or artefacts and sizes the
 * scroll content to fit. Start creates the pool once. Each Show method resets the shared count,
 * row and column cursors and places items three per row; equipment is split into labelled
 * categories whose labels push the following rows down. ShowInventoryAgenda clears the previous
 * tab and remembers the new one for the next ShowInventory, and ArtefactInSlot resolves what a
 * character has equipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour 
{
	public static InventoryManager instance;

	public GameObject slotPrefab;
	public MenuWindow menuWindow;
	public RectTransform content;
	
	public Text titleText;

	public Sprite starSprite;
	
	public Sprite normalFrame;
	public Sprite equippedFrame;
	public Sprite emptySlotSprite;
	
	public static float rowHeight = 100f;

	InventorySlot[] slots;

	public Text[] categoryLabels;

	ShownAgenda _shownAgenda = ShownAgenda.equipment;
    
	/// <summary>
	/// Placement cursors shared by the Show methods: count is the next free slot, row and column
	/// the grid cell; each Show method resets them before filling.
	/// </summary>
	int count = 0;
	int row = 0;
	int column = 0;

	public Button equipmentButton;
	public Button artefactsButton;
	public Button resourcesButton;

	int categoryOffset = 0;

	public enum ShownAgenda
	{
		treasure,
		equipment,
		artefact
	}
    
	int lastShown = 1;

	public ShownAgenda shownAgenda
	{
		get{return _shownAgenda;}
		set{_shownAgenda = value;}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		//create slots based on max number of slots needed
		int _eLength = EquipmentManager.instance.equipment.Length;
		// The pool is sized for the larger of the equipment list and the two treasure lists
		// combined, since treasures fill gems then materials into one grid.
		int _tLength = TreasureManager.instance.gems.Length + TreasureManager.instance.materials.Length;
		
		int _count = _eLength > _tLength? _eLength: _tLength;
		
		slots = new InventorySlot[_count];
		
		for (int i = 0; i < _count; i++) 
		{
			GameObject _inventorySlot = Instantiate(slotPrefab, Vector3.zero, Quaternion.identity, content);
			
			slots[i] = _inventorySlot.GetComponent<InventorySlot>();
			
			slots[i].Init(i);
		}
	}

	public void ShowInventory()
	{
		ShowInventoryAgenda (lastShown);

		menuWindow.Show (0.1f);
	}

	public void ShowInventoryAgenda(int _type)
	{
		lastShown = _type;

		HideCategoryLabels ();
	
		ResetSlots ();

		SetButtonsState (true);

		// A value matching no case leaves all slots reset and no tab filled.
		switch((InventoryAgenda)_type)
		{
			case InventoryAgenda.Treasures:
			{
				shownAgenda = ShownAgenda.treasure;
				ShowTreasures(true);
				break;
			}
			case InventoryAgenda.Equipment:
			{
				shownAgenda = ShownAgenda.equipment;
				ShowEquipment(true);
				break;
			}
			case InventoryAgenda.Artefats:
			{
				shownAgenda = ShownAgenda.artefact;
				ShowArtefacts(true, null);
				break;
			}
		}
	}

	public void ResetSlots()
	{
		for (int i = 0; i < slots.Length; i++) 
		{
			slots[i].Reset ();
		}
	}
	
	void ReorganizeScrollView(int _rows, int _categoryOffset)
	{
		//_rows NOT zero based, rows + 1 because the last is not full sized
		Vector2 _size = content.sizeDelta;
		// For example, row 1 and offset 0 give (1+1) × 100 + (0+1) × 20 + 10 = 230, and the view
		// is scrolled back to the top.
		_size.y = (_rows + 1) * rowHeight + 
			((_categoryOffset + 1) * 20f + 10f); 
		content.sizeDelta = _size;
		
		content.anchoredPosition = Vector2.zero;
	}
	
	public void HideInventory()
	{
		InGameMenu.instance.RefreshButtonsStatus ();

		menuWindow.Hide (0f);
	}

	public void ShowTreasures(bool _openWindow = false)
	{
		titleText.text = "Inventory";

		count = 0;
		row = 0;
		column = 0;

		categoryOffset = 0;

		for (int i = 0; i < TreasureManager.instance.gems.Length; i++) 
		{
			if(Globals.playerStats.gems[i] > 0)
			{
				// The wrap is checked before placing, so the fourth item lands at row 1, column 0.
				if(column > 2)
				{
					column = 0;
					row++;
				}

				Treasure _treasure = TreasureManager.instance.gems[i];
			
				slots[count].Refresh(ShownAgenda.treasure, _treasure, null, null, 
					Globals.playerStats.gems[_treasure.index - 1], row, column, categoryOffset + 1, null);
			
				count++;
				column++;	
			}
		}
		
		// Materials continue the same grid after the gems, without resetting row or column.
		for (int i = 0; i < TreasureManager.instance.materials.Length; i++) 
		{
			if(Globals.playerStats.materials[i] > 0)
			{
				if(column > 2)
				{
					column = 0;
					row++;
				}

				Treasure _treasure = TreasureManager.instance.materials[i];
				
				slots[count].Refresh(ShownAgenda.treasure, _treasure, null, null, 
					Globals.playerStats.materials[_treasure.index - 1], row, column, categoryOffset + 1, null);
				
				count++;
				column++;
			}
		}
		
		ReorganizeScrollView (row, categoryOffset);
	}

	public void ShowEquipment(bool _openWindow = false)
	{
		titleText.text = "Inventory";

		count = 0;
		row = 0;
		column = 0;

		categoryOffset = 0;

		CreateCategory(Equipment.EquipmentType.weapon, "Weapons");
		CreateCategory(Equipment.EquipmentType.shield, "Shields");
		CreateCategory(Equipment.EquipmentType.helmet, "Helmets");
		CreateCategory(Equipment.EquipmentType.armor, "Armors");
		CreateCategory(Equipment.EquipmentType.pants, "Pants");
		CreateCategory(Equipment.EquipmentType.boots, "Boots");

		// Each shown category leaves one extra row and offset behind it, and this undoes the last
		// one. With 4 weapons and 2 shields the cursors end at row 3 and offset 2, trimmed to 2
		// and 1, giving a height of 3 × 100 + 2 × 20 + 10 = 350.
		row--;
		categoryOffset--;

		ReorganizeScrollView (row, categoryOffset);

		RefreshEquippedStates ();
	}

	void CreateCategory(Equipment.EquipmentType _type, string _label)
	{
		//check that at least one exists
		if(EquipmentManager.instance.EquipmentTypeCount(_type) > 0)
		{
			// The label and the grid advance whenever EquipmentTypeCount reports any items; items
			// themselves are shown only when their saved level is above zero.
			if(EquipmentManager.instance.equipment.Length > 0)
			{
				// categoryOffset doubles as the label index, so categoryLabels needs one entry per
				// category that can be shown.
				SetCategoryLabel(categoryOffset, _label, row, categoryOffset);
				
				for (int j = 0; j < EquipmentManager.instance.equipment.Length; j++) 
				{
					if(EquipmentManager.instance.equipment[j].equipmentType == _type)
					{
						int _itemLevel = Globals.playerStats.equipmentLevels[EquipmentManager.instance.equipment[j].index - 1];

						if(_itemLevel > 0)
						{
							if(column > 2)
							{
								column = 0;
								row++;
							}

							slots[count].Refresh(ShownAgenda.equipment, 
								null, EquipmentManager.instance.equipment[j], null, 
								_itemLevel, row, column, categoryOffset + 1, null);

							count++;
							column++;
						}
					}
				}
				
				column = 0;
				row++;
				categoryOffset++;
			}
		}
	}
     
	public void HideCategoryLabels()
	{
		foreach(Text _text in categoryLabels)
		{
			_text.gameObject.SetActive(false);
		}
	}
     
	void SetCategoryLabel(int _index, string _text, int _row, int _categoryOffset)
	{
		categoryLabels[_index].text = _text;
		
		// Labels sit 90 units below the row top, plus 20 per earlier category; row 2 with offset 1
		// gives y = -200 - 90 - 20 = -310.
		Vector2 _posOnScreen = new Vector2(40f, -_row * rowHeight - 90f - _categoryOffset * 20f);
		categoryLabels[_index].gameObject.GetComponent<RectTransform>().anchoredPosition = _posOnScreen;
		
		categoryLabels[_index].gameObject.SetActive(true);
	}

	public void RefreshEquippedStates()
	{
		// Treats the first inactive slot as the end of the filled ones, since the Show methods
		// fill slots from index 0 upward.
		for (int i = 0; i < slots.Length; i++) 
		{
			//only refresh used slots
			if(slots[i].gameObject.activeSelf == false)
				break;


			if(slots[i].equipment != null)
			{
				slots[i].RefreshEquippedStatus();
			}
			
			if(slots[i].artefact != null)
			{
				slots[i].RefreshArtefactEquippedStatus();
			}
		}
		
	}
	
	public void ShowArtefacts(bool _openWindow, ArtefactSlot _slotForSelection)
	{
		titleText.text = "Artefacts";

		shownAgenda = ShownAgenda.artefact;

		count = 0;
		row = 0;
		column = 0;

		categoryOffset = 0;//artefacts tab don't have categories

		for (int i = 0; i < EquipmentManager.instance.artefacts.Length; i++) 
		{
			// Unlike the other tabs, every artefact takes a cell, owned or not, so the wrap runs
			// before the ownership check and unowned ones get the empty sprite.
			if(column > 2)
			{
				column = 0;
				row++;
			}

			if(Globals.playerStats.artefacts[EquipmentManager.instance.artefacts[i].index - 1] > 0)
			{
				slots[count].Refresh(ShownAgenda.artefact, null, null, 
					EquipmentManager.instance.artefacts[i], -1, row, column, 
					categoryOffset + 1, _slotForSelection);
			}
			else
			{
				slots[count].ShowEmpty2(row, column, categoryOffset + 1, emptySlotSprite);
			}

			count++;
			column++;
		}

		ReorganizeScrollView (row, categoryOffset);

		RefreshEquippedStates ();

		// With a slot to fill, the window opens in selection mode with the tab buttons disabled;
		// ShowInventoryAgenda re-enables them.
		if(_slotForSelection != null && _openWindow)
		{
			SetButtonsState(false);

			menuWindow.Show(0f);
		}
	}

	public Artefact ArtefactInSlot(int _slotIndex)
	{
		// Slot numbers 1 to 4 pick the selected character's saved artefact index, and any other
		// number keeps 0 and returns null. Stored indices are one-based, and a locked artefact
		// also returns null.
		int _equippedArtefactIndex = 0;
		
		switch(_slotIndex)
		{
			case 1:	_equippedArtefactIndex = Globals.playerStats.equippedArtefact1[Globals.playerStats.selectedChar - 1];break;
			case 2:	_equippedArtefactIndex = Globals.playerStats.equippedArtefact2[Globals.playerStats.selectedChar - 1];break;
			case 3:	_equippedArtefactIndex = Globals.playerStats.equippedArtefact3[Globals.playerStats.selectedChar - 1];break;
			case 4:	_equippedArtefactIndex = Globals.playerStats.equippedArtefact4[Globals.playerStats.selectedChar - 1];break;
		}
		
		Artefact _artefact = null;
		
		if(_equippedArtefactIndex > 0)
		{
			_artefact = EquipmentManager.instance.artefacts[_equippedArtefactIndex - 1];
		}
		
		if(_artefact != null)
		{
			if(!_artefact.unlocked)
			{
				_artefact = null;
			}
		}
		
		return _artefact;
	}

	void SetButtonsState(bool _state)
	{
		equipmentButton.interactable = _state;
		artefactsButton.interactable = _state;
		resourcesButton.interactable = _state;
	}
}
