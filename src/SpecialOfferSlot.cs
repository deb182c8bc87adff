/*
 * One face-down card of the offer. Init deals a treasure from the current menu area and an amount,
 * both hidden until ShowReward turns the card face up. FlipCard brings the card to the front,
 * plays the flip animation and passes the card to the controller, which grants the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferSlot : MonoBehaviour {

	public SpecialOffer controlScript;
	public Button button;
	public Image bgrImage, treasureImage, backMark;
	public Text amountText;
	public RectTransform rt;
	public Animation flipCardAnim;
	public Image cardImage;
	public Sprite cardBack, cardFront;

	Treasure _treasure;
	int _amount;
	bool finished;

	public Treasure treasure { get { return _treasure; } set { _treasure = value; } }
	public int amount { get { return _amount; } set { _amount = value; } }

	public void Init()
	{
		ResetScale();
		// Integer Range(1, 4) yields 1 to 3, one per GenerateTreasure branch.
		treasure = GenerateTreasure(UnityEngine.Random.Range(1, 4));

		// treasure is assigned first because GenerateAmount reads the treasure property.
		amount = GenerateAmount(treasure);
		cardImage.sprite = cardBack;

		button.interactable = false;
		treasureImage.sprite = treasure.treasureSprite;
		treasureImage.enabled = false;
		backMark.enabled = true;
		amountText.text = Helpers.NumberToString(amount);
		amountText.enabled = false;
	}

	public void FlipCard()
	{
		transform.SetAsLastSibling();
		flipCardAnim.Play();
		controlScript.FlipCard(this);
	}

	public void ShowReward()
	{
		cardImage.sprite = cardFront;
		treasureImage.enabled = true;
		backMark.enabled = false;
		amountText.enabled = true;
	}

	Treasure GenerateTreasure(int _type)
	{
		Area _area = Globals.actualMenuArea.area;
		
		// 1 - gold, health, strength
		// 2 - gems
		// 3 - materials

		switch (_type)
		{
			case 1:
				return _area.FindTreasureByWeightForShop(_area.goldHealthStrengthInArea);
			case 2:
				return _area.FindTreasureByWeightForShop(_area.gemsInArea);
			default:
				return _area.FindTreasureByWeightForShop(_area.materialsInArea);
		}
	}

	int GenerateAmount(Treasure _treasure)
	{
		int _result = 1;
		switch (_treasure.treasureType)
		{
			case Treasure.TreasureType.gold:
				_result = Calculations.GetTreasureAmount(treasure) * 2;
				break;
			case Treasure.TreasureType.health:
				_result = Calculations.GetTreasureAmount(treasure) * 2;
				break;
			case Treasure.TreasureType.strength:
				_result = Calculations.GetTreasureAmount(treasure) * 2;
				break;
			case Treasure.TreasureType.gems:
				// Gems give the area index + 3 or + 4, and materials give index + 2 to + 4. Gold,
				// health and strength give double GetTreasureAmount.
				_result = UnityEngine.Random.Range(Globals.actualMenuArea.index + 3, Globals.actualMenuArea.index + 5);
				break;
			case Treasure.TreasureType.material:
				_result = UnityEngine.Random.Range(Globals.actualMenuArea.index + 2, Globals.actualMenuArea.index + 5);
				break;
		}

		return _result;
	}

	public void SetTint(Color _color)
	{
		bgrImage.color = _color;
		backMark.color = _color;
	}

	public void ResetScale()
	{
		transform.localScale = Vector2.one;
	}
}
