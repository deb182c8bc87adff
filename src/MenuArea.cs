/*
 * Holds an area's index, its Area reference and its name as inspector data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuArea : MonoBehaviour {

	public int					index;
	public Area					area;
	public string				areaName;

    void Start()
    {
    }

}
