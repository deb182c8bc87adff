/*
 * Inspector data for one monster type: its prefab, sprite, strength and HP coefficients, spawn
 * weight, first dungeon and attack animation.
 */
using UnityEngine;

[System.Serializable]
public class Monster : MonoBehaviour 
{
	public GameObject monsterPrefab;
	public Sprite monsterSprite;
	public string monsterName;
	public int monsterIndex = 1;
	public int minDungeon = 1;
	public float strCoef = 1;
	public float hpCoef = 1;
	public int weight = 100;

	public Animator animator;
	public string attackAnimationName;

	public bool assigned;

	public bool boss;
}
