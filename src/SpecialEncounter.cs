/*
 * Data component: an encounter's kind, sprite and description text.
 */
using UnityEngine;

public class SpecialEncounter : MonoBehaviour 
{
	public SpecialEncounterType type;
	
	public Sprite specialEncounterSprite;
	
	public string description;
}
