/*
 * Component that only holds a sprite array assigned in the inspector.
 */
using UnityEngine;

public class xLocationDefinition : MonoBehaviour {
	public Sprite[]	sprites;
}
