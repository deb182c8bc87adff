/*
 * Tracks whether this location's item holder is taken; Reset frees it, hides its monster stats and
 * rewinds their animation.
 */
using UnityEngine;
using UnityEngine.UI;


public class LocationItems : MonoBehaviour
{
	public Text						monsterStrengthText;
	public Text						monsterHPText;
	public Text						redText;

	public GameObject				statsRoot;

    public Animation                monsterStatsAnim;

    public Image					SEImage;

	bool		   	                _assigned = false;

	// getters
	//
    public bool assigned
	{
		get { return this._assigned; }
		set { this._assigned = value; }
	}

	//
	// reset
	//
	public void Reset()
	{
		assigned = false;
        statsRoot.SetActive(false);
        monsterStatsAnim.Rewind();
    }
}
