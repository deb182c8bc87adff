/*
 * Runs a timed reward chest inside a sliding menu panel. Evaluate works out the time left as
 * lastTreasureGeneration plus Globals.hoursForFullTreasures hours, minus now. While that span is
 * positive, the chest is locked and shows a countdown. Update keeps recomputing the span and
 * unlocks the chest once it reaches zero. PickReward saves a new generation time and hands off to
 * TreasureManager. TreasureManager calls FinishHidingChest after its chest window closes, and that
 * call starts the next countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyReward : MonoBehaviour {
	public static DailyReward instance;
	public MenuMoveTo moveScript;
	public Image chestIcon, counterImage;
	public RectTransformFloat floatScript;
	public Animation chestAnim;
	public Text counterText;
	public Button chestButton;

	TimeSpan actualTime;
	TimeSpan lastActualTime; // kvůli refershi aktuálního času v objektu jen v určitou dobu a ne v každé update
	/// <summary>
	/// Interval length in seconds, recomputed on every Evaluate. For example, 4 hours gives 14400.
	/// </summary>
	int dailyRewardIntervalInSeconds;

	void Awake(){
		instance = this;
	}

	private void Evaluate(){
		chestIcon.enabled = true;
		dailyRewardIntervalInSeconds = Globals.hoursForFullTreasures * 3600; // každé 4 hodiny
		lastActualTime = actualTime = (Globals.playerStats.lastTreasureGeneration.AddSeconds(dailyRewardIntervalInSeconds) - DateTime.Now);
		if (actualTime.TotalSeconds > 0){
			LockUnlock(true);
		}
		// Update is enabled even when no time is left, so on the next frame it reaches
		// LockUnlock(false), plays the chest animation and then disables itself.
		enabled = true;
	}

	public void Show(){
		moveScript.Go(true);
		ResetAnim();
		Evaluate();
	}

	public void Hide(){
		moveScript.Go(false);
		floatScript.Resett();
		enabled = false;
		ResetAnim();
	}

	void Update (){
		actualTime = (Globals.playerStats.lastTreasureGeneration.AddSeconds(dailyRewardIntervalInSeconds)) - System.DateTime.Now;
		if (actualTime.TotalSeconds <= 0){
			LockUnlock(false);
		}
		if (lastActualTime.TotalSeconds != actualTime.TotalSeconds){
			Refresh();
			lastActualTime = actualTime;
		}
	}

	private void LockUnlock(bool _lock){
		// Locking keeps Update running for the countdown; unlocking stops it, because nothing is
		// left to count.
		enabled = _lock;
		floatScript.gameObject.SetActive(_lock);
		chestButton.interactable = !_lock;
		counterText.enabled = _lock;
		counterImage.enabled = _lock;
		if (_lock){
			ResetAnim();
			floatScript.PlayEffect();
		}else{
			chestAnim.Play();
			floatScript.Resett();
		}
	}

	private void Refresh(){
		// Only the Hours component is printed, so whole days are not shown. A span of 3 h 5 min
		// 9.4 s prints as "3:05:09".
		counterText.text = string.Format("{0:0}:{1:00}:{2:00}", actualTime.Hours, actualTime.Minutes, actualTime.Seconds);
	}

	public void PickReward(){
		// The save runs before the chest sequence starts, so Evaluate in FinishHidingChest already
		// sees a full interval remaining.
		LoadSave.SaveLastTreasureGeneration();
		ResetAnim();
		counterText.enabled = false;
		counterImage.enabled = false;
		chestIcon.enabled = false;
		TreasureManager.instance.PickDailyRewardChest();
	}

	public void FinishHidingChest(){
		Evaluate();
		CharacterInfo.instance.Refresh();
	}

	private void ResetAnim(){
		chestAnim.Stop();
		chestAnim.Rewind();
		chestIcon.transform.localScale = Vector3.one;
	}
}
