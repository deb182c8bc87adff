/*
 * Data for one spell: name, sprite, power, sound, particle effects, float-animation flag.
 */
using UnityEngine;

public class Spell : MonoBehaviour 
{
	public string spellName;
	public Sprite spellSprite;
	public ArtefactPower spellPower;
	public AudioClip sound;
	public ParticleController[] effectPS;
	public bool floatAnimation = true;
}
