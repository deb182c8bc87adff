using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the four artefact slots of the dungeon HUD (Player.artefactSlots, index 1 to 4, matching
/// equippedArtefact1..4). Bolts fired by its artefact start from its gameObject.
/// </summary>
public class ArtefactSlot : MonoBehaviour
{
	public int index;
	public Image artefactImage;
	public GameObject lockObject;
	public Image coolDownImage;
	public Text coolDownText;
	public Button button;
	public ParticleController firedEffect;

	private Artefact artefact;
	private int coolDownLeft;

	/// <summary>
	/// Shows the slot's artefact, or the lock while the character is below the slot's unlock
	/// level. _resetCoolDown makes the artefact ready at once.
	/// </summary>
	public void Refresh(bool _resetCoolDown)
	{
		artefact = InventoryManager.instance.ArtefactInSlot(index);
		bool locked = (int)Globals.playerStats.level[Globals.playerStats.selectedChar - 1] < Globals.artefactUnlockedLevels[index - 1];

		lockObject.SetActive(locked);
		artefactImage.enabled = !locked && artefact != null;
		if (artefact != null)
		{
			artefactImage.sprite = artefact.artefaktSprite;
		}

		if (_resetCoolDown)
		{
			coolDownLeft = 0;
		}
		RefreshCoolDown();
	}

	/// <summary>
	/// Called once a turn for player-triggered and count-down artefacts.
	/// </summary>
	public void CountDown()
	{
		if (coolDownLeft > 0)
		{
			coolDownLeft--;
		}
		RefreshCoolDown();
	}

	/// <summary>
	/// A count-down artefact that fires starts its cool-down again.
	/// </summary>
	public void ArtefactFiredEffect()
	{
		firedEffect.PlayPS(transform.position);
		if (artefact != null && artefact.countDown)
		{
			coolDownLeft = artefact.coolDown;
			RefreshCoolDown();
		}
	}

	/// <summary>
	/// The slot's tap: a player-triggered artefact that has cooled down fires and its cool-down
	/// starts again.
	/// </summary>
	public void ArtefactClicked()
	{
		if (artefact != null && artefact.triggeredByPlayer && coolDownLeft <= 0)
		{
			coolDownLeft = artefact.coolDown;
			RefreshCoolDown();
			ArtefactsManager.instance.PrepareClickableArtefact(this);
		}
	}

	private void RefreshCoolDown()
	{
		if (artefact == null)
		{
			coolDownLeft = 0;
		}
		coolDownImage.fillAmount = (artefact != null && artefact.coolDown > 0) ? (float)coolDownLeft / artefact.coolDown : 0f;
		coolDownText.text = coolDownLeft > 0 ? coolDownLeft.ToString() : string.Empty;
		button.interactable = artefact != null && artefact.triggeredByPlayer && coolDownLeft <= 0;
	}
}
