/*
 * Plain data for one city: its index, its artefact, three message texts and its sprites.
 */
using UnityEngine;
/// <summary>
/// City.
/// </summary>
public class City : MonoBehaviour 
{
	public int index;
	public Artefact artefakt;
	public string messageEntering;
	public string messageLeaving;
	public string messageClaimed;

	public Sprite citySprite;
	public Sprite bossMonster;
	public Sprite messageSprite;

}
