/*
 * Drives the in-game HUD. It slides its panels in or out together, shows a brief floor caption,
 * switches bar and background sprites between normal and endless dungeons, and lights warning
 * badges for equipment upgrades and claimable quests. It keeps a static instance set in Awake and
 * reads dungeon state from Globals, so Refresh has to be called again after the floor or dungeon
 * mode changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class InGameMenu : MonoBehaviour
{
	public static InGameMenu instance;

	public MenuMoveTo inGameStats;
	public MenuMoveTo gameInfoPanel;

	public MenuMoveTo bottomBgr;
	public MenuMoveTo topBgr;

	public FadeScaleMove dungeonFloorInfo;
	public Image dungeonInfo;
	public GameObject characterIcon;
	public Button backButton;
	public GameObject questsInGame;

	public GameObject topBgrImage;
	public GameObject floorText;
	public GameObject floorDivision;

	[Header("Background")]
	public Image dungBgr;
	[Header("Background")]
	public Image progressBar;
	[Header("Background")]
	public Image closeCross;
	[Header("Background")]
	public Image upperBgr;


	public Sprite bgrNormal;
	public Sprite bgrInfinite;
	public Sprite progressNormal;
	public Sprite progressInfinite;
	public Sprite closeNormal;
	public Sprite closeInfinite;
	public Sprite upperBgrNormal;
	public Sprite upperBgrInfinite;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		dungeonFloorInfo.gameObject.SetActive(false);
		// The caption starts hidden, placed 50 units up from its parent's origin.
		dungeonFloorInfo.transform.localPosition = new Vector3(0f, 50f, 0f);
		questsInGame.SetActive(false);
	}

	public void ShowDungeonFloorInfo()
	{
		StartCoroutine(ShowFloorInfoCoroutine());
	}

	public void Refresh()
	{
		// Endless runs hide the progress fill and floor texts and use the endless sprites instead.
		if (Globals.infiniteDungeon)
		{
			dungeonInfo.enabled = false;
			floorText.SetActive(false);
			floorDivision.SetActive(false);
			upperBgr.sprite = upperBgrInfinite;
		}
		else
		{
			// Progress is the share of floorsInDungeon reached, so floor 3 of 10 fills the bar to 0.3.
			dungeonInfo.fillAmount = Globals.actualDungeonFloor / (float)Globals.floorsInDungeon;
			dungeonInfo.color = Color.white;
			dungeonInfo.enabled = true;
			floorText.SetActive(true);
			floorDivision.SetActive(true);
			upperBgr.sprite = upperBgrNormal;
		}

		if (!Globals.infiniteDungeon)
		{
			dungBgr.sprite = bgrNormal;
			progressBar.sprite = progressNormal;
			closeCross.sprite = closeNormal;
		}
		else
		{
			dungBgr.sprite = bgrInfinite;
			progressBar.sprite = progressInfinite;
			closeCross.sprite = closeInfinite;
		}
	}

	IEnumerator ShowFloorInfoCoroutine()
	{
		// The caption text is set before the 0.3 s wait, then the caption is shown for about a
		// second and sent out again.
		dungeonFloorInfo.gameObject.GetComponent<Text>().text = "Floor " + Globals.actualDungeonFloor.ToString();
		yield return new WaitForSeconds(0.3f);
		dungeonFloorInfo.Go(true, Vector2.zero, null);
		yield return new WaitForSeconds(1.0f);
		dungeonFloorInfo.Go(false, Vector2.zero, null);
	}

	public void ToggleInGameMenu(bool _show)
	{
		inGameStats.Go(_show);
		gameInfoPanel.Go(_show);

		questsInGame.SetActive(_show);

		bottomBgr.Go(_show);
		topBgr.Go(_show);
		topBgrImage.SetActive(_show);
	}

	public void RefreshButtonsStatus()
	{
		bool equipmentUpgradeAvailable = false;
		// Only pieces the player has levelled above zero are checked, matched to
		// EquipmentManager.equipment by the same index i. The search stops at the first piece that
		// can be upgraded.
		for (int i = 0; i < Globals.playerStats.equipmentLevels.Length; ++i)
		{
			if (Globals.playerStats.equipmentLevels[i] > 0)
			{
				if (EquipmentManager.instance.equipment[i].CanBeUpgraded(true))
				{
					equipmentUpgradeAvailable = true;
					break;
				}
			}
		}

		ObjectLinks.instance.equipmentWarning.SetActive(equipmentUpgradeAvailable);
		ObjectLinks.instance.questsWarning.SetActive(QuestsManager.instance.ExistsClaimableQuest());
	}

}
