/*
 * Shows a teleport encounter window. On confirmation, it sets the dungeon floor according to the
 * encounter's type and calls AreaManager.NextDungeonFloor; on cancel, it closes the window without
 * teleporting.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEncounterTeleport : MonoBehaviour 
{
	public MenuWindow menuWindow;
	public Image teleportImage;
	public Text teleportText;
	
	private SpecialEncounter encounter;	
	private Location location;
	
	public void Show(Location _location, SpecialEncounter _encounter)
	{
		encounter = _encounter;
		SoundManager.instance.PlayUITapSound();
		location = _location;

		teleportImage.sprite = _encounter.specialEncounterSprite;
		teleportText.text = _encounter.description;
		menuWindow.Show();
	}
	
	public void TeleportPlayer()
	{
		menuWindow.Hide();
		switch (encounter.type)
		{
			case SpecialEncounterType.teleport2floors:
				Globals.actualDungeonFloor++;
				// Clamps to the last floor index: with 10 floors, floor 9 becomes 10 and is set
				// back to 9.
				if (Globals.actualDungeonFloor >= Globals.floorsInDungeon)
				{
					Globals.actualDungeonFloor = Globals.floorsInDungeon - 1;
				}
				AreaManager.instance.NextDungeonFloor();
				break;
			case SpecialEncounterType.teleportToBottom:
				Globals.actualDungeonFloor = Globals.floorsInDungeon - 1;
				AreaManager.instance.NextDungeonFloor();
				break;
		}
	}
	
	public void Hide()
	{
		// Cancelling, unlike teleporting, stops the shared teleport animation and resets the
		// location's trigger.
		SpecialEncountersManager.instance.teleportAnimation.Stop();
		location.SetEventTrigger(false, 0.1f);
		menuWindow.Hide();
	}
}
