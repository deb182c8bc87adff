/*
 * Runs the chest-opening sequence for dungeon chests and the daily reward chest, and loads the
 * saved gem and material counts. PickChest shows the chest window. After the opening effect,
 * ChestOpened sets the first reward step in chestTapped and may grant an equipment upgrade. Each
 * call to TapOpenedChest grants one reward per step: step 0 is a gem, step 1 a material and step 2
 * gold. Any later step closes the window, after which HideChest either leaves the dungeon or calls
 * DailyReward.FinishHidingChest. The buttons are disabled while effects play and re-enabled 0.3 s
 * after each reward effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureManager : MonoBehaviour {
	public delegate void ChestFinishedOpening();
	public static TreasureManager instance;

	#region ON INSPECTOR
	public Treasure[] gems;
	public Treasure[] materials;
	public Treasure goldTreasure;
	public Treasure goldSingle;
	public MenuWindow dungeonExitMenu;
	public Transform treasurePrefabsRoot;
	public GameObject treasurePrefab;
	public Sprite openedChestSprite;
	public ParticleController openedChestPS;

	[Header("Chest")]
	public MenuWindow chestPickingWindow;
	public RectTransform chestRT;
	public Image chestPickingImage;
	public Button chestPickingButton, allScreenButton;
	public FadeScaleMove chestPickingEffect, chestContent;
	public Animation chestTapAnim;
	public ParticleController chestRewardPS;
	public FadeScale equipmentRewardEffect;
	public Text equipmentRewardText;
	public Image rewardImage;
	public FadeMove treasureAmount;
	public Text treasureAmountText;
	#endregion

	public Treasure dailyRewardTreasure;

	/// <summary>
	/// The array that ExistTreasureIndex searches. Init points it at gems and then at materials
	/// before each matching LoadIndexedArray call.
	/// </summary>
	private Treasure[] arrayForLoading;
	/// <summary>
	/// True for the daily reward chest and false for a dungeon chest. It decides the reward steps,
	/// the gold multiplier and what HideChest does.
	/// </summary>
	private bool _dailyReward;

	/// <summary>
	/// The next reward step for TapOpenedChest: 0 for a gem, 1 for a material, 2 for gold, and 3 or
	/// higher to close.
	/// </summary>
	private int chestTapped = 0;
	public bool dailyReward{ get{return _dailyReward;} set{_dailyReward = value;}}

	private List<RectTransformFloat> treasurePrefabsList = new List<RectTransformFloat>();

	public readonly string keyGems = "Gems";
	public readonly string keyMaterials = "Materials";

	void Awake(){
		instance = this;
	}

	public void Init(){
		rewardImage.enabled = false;
		// This must be set first, because LoadIndexedArray receives ExistTreasureIndex, which
		// reads this field.
		arrayForLoading = gems;
		LoadSave.LoadIndexedArray(FindHighestIndex(gems), ExistTreasureIndex, out Globals.playerStats.gems, keyGems);
		arrayForLoading = materials;
		LoadSave.LoadIndexedArray(FindHighestIndex(materials), ExistTreasureIndex, out Globals.playerStats.materials, keyMaterials);

		// Builds a fixed pool of 15 treasure objects that GetTreasurePrefab hands out.
		for (int i = 0; i < 15; i++){
			RectTransformFloat goRTF = Instantiate(treasurePrefab, treasurePrefabsRoot).GetComponent<RectTransformFloat>();
			treasurePrefabsList.Add(goRTF);
		}
		ResetTreasurePrefabs();
	}

	public void ResetTreasurePrefabs(){
		foreach (RectTransformFloat goRTF in treasurePrefabsList){
			goRTF.assigned = false;
			goRTF.Resett();
			goRTF.gameObject.SetActive(false);
		}
	}

	public RectTransformFloat GetTreasurePrefab(){
		RectTransformFloat freePrefab = null;
		foreach (RectTransformFloat goRTF in treasurePrefabsList){
			// A pool entry is free only when it is inactive and not marked assigned. If all 15 are
			// in use, the method returns null.
			if (!goRTF.gameObject.activeSelf && !goRTF.assigned){
				freePrefab = goRTF;
				break;
			}
		}
		return freePrefab;
	}

	public int FindHighestIndex(Treasure[] _aArray){
		// Starting at 0 means an empty array, or one with only negative indices, yields 0.
		int highestIndex = 0;
		for (int i = 0; i < _aArray.Length; i++){
			if (_aArray[i].index > highestIndex){
				highestIndex = _aArray[i].index;
			}
		}
		return highestIndex;
	}

	public bool ExistTreasureIndex(int _index){
		bool exist = false;
		for (int i = 0; i < arrayForLoading.Length; i++){
			if (arrayForLoading[i].index == _index){
				exist = true;
				break;
			}
		}
		return exist;
	}

	public void PickChest(Location _location, Treasure _treasure, Vector3 _startingPosition){
		treasureAmountText.text = string.Empty;
		chestPickingButton.interactable = false;
		allScreenButton.interactable = false;
		chestPickingImage.sprite = _treasure.treasureSprite;
		// A null location marks the daily reward chest, which is placed at the given starting
		// position instead.
		if (_location != null){
			dailyReward = false;
			chestRT.position = _location.transform.position;
		}else{
			chestRT.position = _startingPosition;
			dailyReward = true;
		}
		chestPickingWindow.Show();
		SoundManager.instance.PlaySoundPickChest();
		// ChestOpened runs once the opening effect finishes.
		chestPickingEffect.Go(true, Vector2.zero, ChestOpened);
	}

	public void PickDailyRewardChest(){
		PickChest(null, dailyRewardTreasure, dailyRewardTreasure.transform.position);
	}

	public void ChestOpened(){
		chestPickingButton.interactable = true;
		allScreenButton.interactable = true;
		// A dungeon chest always starts at step 0. A daily chest skips the gem step whenever
		// Random.value is above 0.25, so about three times in four.
		if (dailyReward && Random.value > 0.25f){
			chestTapped = 1;
		}else{
			chestTapped = 0;
		}
		// The equipment reward: one of the selected character's equipped pieces goes up a level.
		if (Calculations.FoundEquipment()){
			byte[][] equipped = {Globals.playerStats.equippedWeapon, Globals.playerStats.equippedShield, Globals.playerStats.equippedHelmet, Globals.playerStats.equippedArmor};
			// Picks one of the four equipped slots, then reads the selected character's entry,
			// which is stored at selectedChar - 1. The equipment list is 0-based, so that entry
			// minus one is the index. For example, with selectedChar 2 and a shield entry of 5,
			// the result is equipment[4].
			Equipment equipment = EquipmentManager.instance.equipment[equipped[Random.Range(0, 4)][Globals.playerStats.selectedChar - 1] - 1];
			ClaimRewardEquipment(equipment);
			equipmentRewardText.text = equipment.description;
			equipmentRewardEffect.Go(true, null);
		}
	}

	public void TapOpenedChest(){
		if (!rewardImage.enabled){
			rewardImage.enabled = true;
		}
		switch (chestTapped){
		case 0:
			chestPickingImage.sprite = openedChestSprite;
			if (equipmentRewardEffect.gameObject.activeSelf){
				equipmentRewardEffect.Go(false, null);
			}
			ClaimRewardGem();
			SoundManager.instance.PlaySoundPickTreasure();
			if (dailyReward && Random.value > 0.25f){
				chestTapped++;
			}
			chestContent.Go(true, new Vector2(0, 150), ClaimRewardEffect);
			ShowChestTapEffect();
			break;
		case 1:
			chestPickingImage.sprite = openedChestSprite;
			if (equipmentRewardEffect.gameObject.activeSelf){
				equipmentRewardEffect.Go(false, null);
			}
			ShowChestTapEffect();
			SoundManager.instance.PlaySoundPickTreasure();
			ClaimRewardMaterial();
			chestContent.Go(true, new Vector2(0, 150), ClaimRewardEffect);
			break;
		case 2:
			ShowChestTapEffect();
			SoundManager.instance.PlaySoundPickGold();
			ClaimRewardGold();
			chestContent.Go(true, new Vector2(0, 150), ClaimRewardEffect);
			break;
		default:
			if (!dailyReward){
				// Finish info is saved only for dungeon chests.
				AreaManager.instance.SaveFinishInfo();
			}
			chestPickingButton.interactable = false;
			allScreenButton.interactable = false;
			chestContent.gameObject.SetActive(false);
			chestPickingEffect.Go(false, Vector2.zero, HideChest);
			break;
		}
		// Runs for every step, including the closing one. Both buttons are already disabled at
		// that point.
		chestTapped++;
	}

	public void ClaimRewardGold(){
		rewardImage.sprite = goldTreasure.treasureSprite;
		int rewardQuantity = 1;
		if (dailyReward){
			// The integer Random.Range excludes its upper bound. If GoldFromChest returns 100, a
			// daily chest gives 200 or 300 and a dungeon chest gives 400, 500 or 600.
			rewardQuantity = Calculations.GoldFromChest(goldTreasure) * Random.Range(2, 4);
		}else{
			rewardQuantity = Calculations.GoldFromChest(goldTreasure) * Random.Range(4, 7);
		}
		treasureAmountText.text = Helpers.NumberToString(rewardQuantity);
		treasureAmount.Go(true);
		RewardsManager.instance.RewardGold(rewardQuantity);
	}

	public void ClaimRewardMaterial(){
		Treasure treasure = null;
		// The quantity is computed before the material is chosen. The material is then picked by
		// weight from the current menu area's materials.
		int rewardQuantity = Calculations.MaterialFromChest(treasure);
		treasure = Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.materialsInArea);
		rewardImage.sprite = treasure.treasureSprite;
		treasureAmountText.text = Helpers.NumberToString(rewardQuantity);
		treasureAmount.Go(true);
		LocalQuestManager.instance.EvaluateQuests(-1, treasure, rewardQuantity); // -1 == daily or treasure from chest
		RewardsManager.instance.RewardMaterials( treasure, rewardQuantity);
	}

	public void ClaimRewardGem(){
		Treasure treasure = null;
		int rewardQuantity = Calculations.GemsFromChest(treasure);
		// Weighting runs on the selected character's menu area, while the list of candidate gems
		// comes from Globals.actualMenuArea.
		Area area = MainMenu.instance.menuAreas[Globals.playerStats.selectedChar - 1].area;
		treasure = area.FindTreasureByWeight(Globals.actualMenuArea.area.gemsInArea);
		rewardImage.sprite = treasure.treasureSprite;
		treasureAmountText.text = Helpers.NumberToString(rewardQuantity);
		treasureAmount.Go(true);
		LocalQuestManager.instance.EvaluateQuests(-1, treasure, rewardQuantity); // -1 == daily or treasure from chest
		RewardsManager.instance.RewardGems(treasure, rewardQuantity);
	}

	public void ClaimRewardEquipment(Equipment _equipment){
		rewardImage.sprite = _equipment.equipmentSprite;
		RewardsManager.instance.RewardEquipment(_equipment);
	}

	public void ClaimRewardEffect(){
		chestRewardPS.PlayPS(chestContent.transform.position);
		StartCoroutine(ClaimRewardCoroutine());
	}

	private IEnumerator ClaimRewardCoroutine(){
		// Taps stay blocked for 0.3 s after the reward effect starts.
		yield return new WaitForSeconds(0.3f);
		chestPickingButton.interactable = true;
		allScreenButton.interactable = true;
	}

	private void ShowChestTapEffect(){
		// A particle effect still playing from the previous tap is stopped so the effect can start
		// again.
		if (chestRewardPS.ps.isPlaying){
			chestRewardPS.StopPS();
		}
		chestTapAnim.Rewind();
		chestTapAnim.Play();
		chestPickingButton.interactable = false;
		allScreenButton.interactable = false;
	}

	private void HideChest(){
		chestPickingWindow.Hide(0.1f);
		if (!dailyReward){
			AreaManager.instance.LeaveDungeon();
		}else{
			DailyReward.instance.FinishHidingChest();
		}
	}

	/// <summary>
	/// Scans in order and returns the first entry with a matching index. Returns null when no entry
	/// matches or the array is empty.
	/// </summary>
	public Treasure FindTreasureByIndex(Treasure[] _array, int _index){
		int i = 0;
		Treasure result = null;
		while (result == null && i < _array.Length){
			if (_index == _array[i].index){
				result = _array[i];
			}
			i++;
		}
		return result;
	}
}
