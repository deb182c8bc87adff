/*
 * Shows pop-up messages one at a time from a queue. Show pushes the text, the amount, the gold
 * flag and the sprite onto four parallel queues. GoShow takes one entry from each queue, so the
 * queues must stay in step. If no message is up, Show starts one at once. HideMessageCoroutine
 * grants the gold after 0.05 s when the flag is set and hides the message after 2 s. It then shows
 * the next entry after 0.75 s, or sets ready so the next Show starts immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonMessage : MonoBehaviour {
	public MenuWindow window;
	public Image rewardImage;
	public Text messageText, rewardText;
	public ParticleController rewardEffect;
	public MenuMoveTo messageMoveScript;
	private Queue textsQueue = new Queue(15);
	private Queue rewardGoldQueue = new Queue(15);
	private Queue doReward = new Queue(15);
	private Queue rewardSprites = new Queue(15);
	/// <summary>
	/// False from GoShow until the queue runs empty. Later Show calls only enqueue while it is
	/// false, and the coroutine picks their entries up.
	/// </summary>
	private bool ready = true;
	bool rewardGold;
	int rewardAmount;
	private Vector2 origMessageOnPos;

	void Awake(){
		origMessageOnPos = messageMoveScript.onScreenPos;
	}

	public void Show(string _text, int _rewardAmount, Sprite _rewardSprite, bool _rewardGold){
		textsQueue.Enqueue(_text);
		// rewardGoldQueue holds the amount and doReward holds the gold flag. GoShow dequeues them
		// in that same pairing.
		rewardGoldQueue.Enqueue(_rewardAmount);
		doReward.Enqueue(_rewardGold);
		rewardSprites.Enqueue(_rewardSprite);
		if (ready){
			GoShow();
		}
	}

	private void GoShow(){
		ready = false;
		rewardAmount = (int) rewardGoldQueue.Dequeue();
		rewardGold = (bool) doReward.Dequeue();
		rewardText.text = Helpers.NumberToString(rewardAmount);
		messageText.text = (string)textsQueue.Dequeue();
		rewardImage.sprite = (Sprite)rewardSprites.Dequeue();
		// The reward image and text stay hidden until the coroutine grants the gold. Messages
		// without gold never show them.
		rewardImage.enabled = false;
		rewardText.enabled = false;
		Vector2 goPos = origMessageOnPos;
		if (!rewardGold){
			// Messages without a gold reward sit 40 units higher in y than the position stored in
			// Awake. Each call starts again from that stored position, so the offset never builds
			// up.
			goPos.y += 40;
		}
		messageMoveScript.onScreenPos = goPos;
		window.Show();
		StartCoroutine(HideMessageCoroutine());
	}

	public void Hide(){
		window.Hide();
	}

	private IEnumerator HideMessageCoroutine(){
		yield return new WaitForSeconds(0.05f);
		if (rewardGold){
			RewardsManager.instance.RewardGold(rewardAmount);
			rewardImage.enabled = true;
			rewardText.enabled = true;
			SoundManager.instance.PlaySoundPickGold();
			rewardEffect.PlayPS(rewardImage.transform.position);
		}
		yield return new WaitForSeconds(2f);
		rewardImage.enabled = false;
		rewardText.enabled = false;
		window.Hide();
		if (textsQueue.Count > 0){
			yield return new WaitForSeconds(0.75f);
			GoShow();
		}else{
			ready = true;		
		}
	}

	public void TESTmessage(){
		Show("You found and defeated all monsters!", -1, null, false);
	}
}
