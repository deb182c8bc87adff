/*
 * Holds one artefact's inspector settings and its cached probability and strength. unlocked and
 * level read the artefact's saved byte in the player's stats at index minus one, so index is
 * 1-based. Refresh recomputes both cached values through Calculations.
 */
using UnityEngine;

public class Artefact : MonoBehaviour 
{
	public int index;
	public Sprite artefaktSprite;
	public string artefactName;
	public string description;
	public ArtefactPower artefactPower;
	public bool triggeredByPlayer;
	public bool countDown;

	public int maxProbab = 50;
	public int defaultStrength = 2;
	public float strengthUpgradeCoef = 1;
	public int coolDown = 25;

	public int upgradeBasePrice = 200;

	public bool weaponBonus = true;

	public float probability
	{
		get{ return _probability; }
		set{ _probability = value; }
	}
	private float _probability = -1;

	public int strength
	{
		get{ return _strength; }
		set{_strength = value;}
	}
	private int _strength = -1;

	public bool unlocked
	{
		get
		{
			// A saved level of 0 means locked, and any other value means unlocked.
			if (Globals.playerStats.artefacts [index - 1] == 0)
			{
				return false;
			}
			return true;
		}
	}

	public int level
	{
		get{ return Globals.playerStats.artefacts[index - 1]; }
	}

	public void Refresh ()
	{
		// Must run again after the saved level changes, because the getters only return what was
		// last stored.
		probability = Calculations.ArtefactProbability (this);
		strength = Calculations.ArtefactStrength (this);
	}
}
