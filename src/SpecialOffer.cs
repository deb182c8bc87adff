/*
 * Runs the pick-a-card offer: Show re-deals every slot and opens the window, and a slot's flip
 * calls FlipCard here to grant that card's reward. With zero delay, the button and tint coroutines
 * finish inside StartCoroutine; in Show, the delayed calls enable and brighten the cards after the
 * window opens. Hide closes the window and restores the picked card's scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpecialOffer : MonoBehaviour {

	public MenuWindow specialOfferWindow;
	public SpecialOfferSlot[] slots;
	public ParticleController rewardEffect;

	private Location location;
	private SpecialOfferSlot selectedSlot;

	public void Show(Location _location, MonsterLocation _monsterLocation)
	{
		selectedSlot = null;

		StartCoroutine(SetSlotButtons(0, null, false));
		StartCoroutine(SetSlotButtonsTint(0, null, Color.gray));
		for (int i = 0; i < slots.Length; i++)
			slots[i].Init();
		location = _location;
		SoundManager.instance.PlayUITapSound();
		specialOfferWindow.Show(0f);
		StartCoroutine(SetSlotButtons(0.3f, null, true));
		StartCoroutine(SetSlotButtonsTint(0.4f, null, Color.white));
	}

	public void FlipCard(SpecialOfferSlot _slot)
	{
		selectedSlot = _slot;

		StartCoroutine(SetSlotButtons(0, null, false));
		StartCoroutine(SetSlotButtonsTint(0, null, Color.gray));
		// This must follow the grey tint above, which has already run, so only the picked card
		// ends up white.
		_slot.SetTint(Color.white);

		switch (_slot.treasure.treasureType)
		{
			case Treasure.TreasureType.gold:
				RewardsManager.instance.RewardGold(_slot.amount);
				SoundManager.instance.PlaySoundPickGold();
				break;
			case Treasure.TreasureType.health:
				RewardsManager.instance.RewardHP(_slot.amount);
				SoundManager.instance.PlaySoundHealth();
				break;
			case Treasure.TreasureType.strength:
				RewardsManager.instance.RewardStrength(_slot.amount);
				SoundManager.instance.PlaySoundPickTreasure();
				break;
			case Treasure.TreasureType.gems:
				RewardsManager.instance.RewardGems(_slot.treasure, _slot.amount);
				// -1 stands for no monster, so only a collect quest counts the pickup.
				LocalQuestManager.instance.EvaluateQuests(-1, _slot.treasure, _slot.amount);
				SoundManager.instance.PlaySoundPickTreasure();
				break;
			case Treasure.TreasureType.material:
				RewardsManager.instance.RewardMaterials(_slot.treasure, _slot.amount);
				LocalQuestManager.instance.EvaluateQuests(-1, _slot.treasure, _slot.amount);
				SoundManager.instance.PlaySoundPickTreasure();
				break;
		}

		StartCoroutine(ShowReward(_slot));
		SoundManager.instance.PlaySoundPickSomething();
		// Uses the location stored by Show, so Show must run before any flip.
		location.SetEventTrigger(false, 0.1f);
	}

	/// <summary>
	/// Skips _slot when it is given; callers here pass null, so every slot changes.
	/// </summary>
	IEnumerator SetSlotButtons(float _delay, SpecialOfferSlot _slot, bool _state)
	{
		if (_delay > 0)
			yield return new WaitForSeconds(_delay);
		for (int i = 0; i < slots.Length; i++)
		{
			bool _doIt = true;
			if (_slot != null)
			{
				if (_slot != null && _slot == slots[i])
					_doIt = false;
			}
			if (_doIt)
				slots[i].button.interactable = _state;
		}
	}
	IEnumerator SetSlotButtonsTint(float _delay, SpecialOfferSlot _slot, Color _color)
	{
		if (_delay > 0)
			yield return new WaitForSeconds(_delay);
		for (int i = 0; i < slots.Length; i++)
		{
			bool _doIt = true;
			if (_slot != null)
			{
				if (_slot != null && _slot == slots[i])
					_doIt = false;
			}
			if (_doIt)
				slots[i].SetTint(_color);
		}
	}

	IEnumerator ShowReward(SpecialOfferSlot _slot)
	{
		yield return new WaitForSeconds(0.25f);
		rewardEffect.PlayPS(_slot.backMark.transform.position);
		_slot.ShowReward();
	}

	public void Hide()
	{
		if (selectedSlot != null)
			selectedSlot.ResetScale();
		specialOfferWindow.Hide(0f);
	}
}
