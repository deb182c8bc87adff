/*
 * Handles two special encounters through a static instance. DrinkFromFountain sets
 * Player.instance.invincibleFor to 3, plays the invincible sound, clears the location's event
 * trigger and queues a dungeon message. ShowSETeleport places the teleport icon at a location and
 * animates it. ResetAll stops and hides that icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEncountersManager : MonoBehaviour {
	public static SpecialEncountersManager instance;
	public RectTransform teleportRoot; 
	public Image teleportIcon;
	public Animation teleportAnimation;

	void Awake(){
		instance = this;
	}

	public void DrinkFromFountain(Location _location){
		Player.instance.invincibleFor = 3;
		SoundManager.instance.PlaySoundInvincible();
		_location.SetEventTrigger(false, 0.1f);
		// An amount of 0 with a false gold flag means DungeonMessage grants no gold and raises the
		// message 40 units.
		ObjectLinks.instance.dungeonMessage.Show("Fruit of the tree of invulnerability", 0, null, false);
	}

	public void ShowSETeleport(Location _location, SpecialEncounter _se){
		teleportIcon.sprite = _se.specialEncounterSprite;
		teleportRoot.transform.position = _location.transform.position;
		teleportRoot.gameObject.SetActive(true);
		teleportAnimation.Play();
	}

	public void ResetAll(){
		teleportAnimation.Stop();
		teleportRoot.gameObject.SetActive(false);
	}
}
