/*
 * Component that only holds a single sprite assigned in the inspector.
 */
using UnityEngine;

public class xSpecialLocation : MonoBehaviour {
	public Sprite sprite;
}
