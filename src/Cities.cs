/*
 * Keeps the scene's City components and exposes the last one to awake through a static field.
 */
using UnityEngine;

/// <summary>
/// Cities.
/// </summary>
public class Cities : MonoBehaviour 
{
	public static Cities instance;

	public City[] cities;

	void Awake()
	{
		instance = this;
	}

	void Start ()
	{	
	}

	public void ShowCityMessage (bool _entering)
	{
	}
}
