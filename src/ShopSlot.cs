/*
 * Sets one shop slot's price, texts and bonus each time Refresh is called. Treasure slots compute
 * the price: equipment gets a level markup, which the sale slot shrinks. Gold, gems and
 * double-gold slots only format the price and quantity set on the component. Afterwards the buy
 * button is enabled, then disabled again if the player cannot pay or the purchase or ad service is
 * not ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

// class for shop slots and shop items

public class ShopSlot : MonoBehaviour {

	public int index;
	public ShopItems itemToBuy;
	public Currency currency;
	public Image itemImage, bonusImage; // anchor image to item to buy
	public int itemQuantity;
	public float price;
	public bool addBonus;

	public Text quantityText, priceText, bonusText;
	public RectTransform quantityTextRT, bonusTextRT;
	public Button buyButton;

	private Treasure _treasure;
	private int _bonus;

	public Treasure treasure { get { return _treasure; } set { _treasure = value; } }
	public int bonus { get { return _bonus; } set { _bonus = value; } }

	/// <summary>
	/// The bonus is reset first so a value from an earlier refresh never carries over.
	/// </summary>
	public void Refresh(Treasure _treasureToBuy, int _quantityToBuy)
	{
		bonus = 0;
		bonusTextRT.gameObject.SetActive(false);

		switch (itemToBuy)
		{
			case ShopItems.treasure:

				float _sale = 1;

				// Example: price 100, quantity 1 and level 2 give a 0.4 markup and 140; on sale
				// the markup becomes 0.2 to 0.28, so 120 to 128.
				if (_treasureToBuy.equipment != null)
				{
					_sale = _treasureToBuy.equipment.level * 0.2f; // 20% for each upgrade

					// special offer
					if (Globals.playerStats.shopSlotInSale == index)
					{
						_sale = _sale * UnityEngine.Random.Range(0.5f, 0.7f);
						bonusText.text = string.Format("SALE!");
						bonusText.color = Color.red;
						bonusTextRT.anchoredPosition = new Vector2(-24f, 33f);
						bonusTextRT.rotation = Quaternion.Euler(new Vector3(0, 0, 45));
						bonusTextRT.gameObject.SetActive(true);
						bonusImage.enabled = true;
					}
					price = _treasureToBuy.price * _quantityToBuy;
					price = price + price * _sale;
				}
				else
				{
					// Non-equipment treasure keeps _sale at 1 and costs price × quantity.
					price = _treasureToBuy.price * _quantityToBuy * _sale;
				}

				itemQuantity = _quantityToBuy;
				treasure = _treasureToBuy;

				itemImage.sprite = _treasureToBuy.treasureSprite;
				priceText.text = Helpers.NumberToString((int)price);
				quantityText.text = Helpers.NumberToString(itemQuantity);
				break;
			case ShopItems.gold:
				switch (currency)
				{
					case Currency.realMoney:
						priceText.text = Helpers.NumberToString(price, 2);
						quantityText.text = Helpers.NumberToString(itemQuantity);
						break;
					case Currency.videoAd:
						priceText.text = "Watch ad";
						quantityText.text = Helpers.NumberToString(itemQuantity);
						// This interactable value is overwritten to true after the switch; the check
						// below disables it again while no ad is ready.
						buyButton.interactable = Advertisement.IsReady("rewardedVideo");
						break;
					case Currency.gems:
						treasure = _treasureToBuy;
						itemImage.sprite = _treasureToBuy.treasureSprite;
						priceText.text = Helpers.NumberToString(price, 0);
						quantityText.text = Helpers.NumberToString(itemQuantity);
						break;
				}
				
				if (addBonus)
				{
					bonusImage.enabled = false; bonusText.enabled = false;
					bonusText.color = Color.green;

					bonus = Calculations.BonusForGoldInaps(itemQuantity);
					bonusTextRT.rotation = Quaternion.identity;
					// A shown bonus moves the quantity text up to make room beneath it; with a
					// bonus of 0 the bonus text stays hidden.
					if (bonus > 0)
					{
						bonusText.text = string.Format("+bonus\n{0}", Helpers.NumberToString(bonus));
						bonusTextRT.gameObject.SetActive(true);
						quantityTextRT.anchoredPosition = new Vector2(0f, 23f);
						bonusTextRT.anchoredPosition = new Vector2(0f, 0f);
						bonusText.enabled = true;
					}
					else
					{
						quantityTextRT.anchoredPosition = new Vector2(0f, -4.5f);
						bonusTextRT.anchoredPosition = new Vector2(0f, 23f);
					}
				}
				break;

			case ShopItems.gems:

				switch (currency)
				{
					case Currency.realMoney:
						priceText.text = Helpers.NumberToString(price, 2);
						quantityText.text = Helpers.NumberToString(itemQuantity);
						break;
				}
				
				if (addBonus)
				{
					bonusImage.enabled = false;

					// BonusForGemsInaps returns 0, so the else branch runs and hides the bonus.
					bonus = Calculations.BonusForGemsInaps(itemQuantity);
					bonusTextRT.rotation = Quaternion.identity;
					if (bonus > 0)
					{
						bonusText.text = string.Format("+bonus\n{0}", Helpers.NumberToString(bonus));
						bonusTextRT.gameObject.SetActive(true);
						quantityTextRT.anchoredPosition = new Vector2(0f, 23f);
						bonusTextRT.anchoredPosition = new Vector2(0f, 0f);
					}
					else
					{
						quantityTextRT.anchoredPosition = new Vector2(0f, -4.5f);
						bonusTextRT.anchoredPosition = new Vector2(0f, 23f);
						bonusTextRT.gameObject.SetActive(false);
					}
				}
				break;
			case ShopItems.doubleGold:
				priceText.text = Helpers.NumberToString(price, 2);
				break;
		}

		priceText.color = Color.white;
		buyButton.interactable = true;

		// check if can afford
		if (currency == Currency.gold && Globals.playerStats.gold < (int)price)
		{
			priceText.color = Color.grey;
			buyButton.interactable = false;
		}
		// The price is cast to int before comparing, and gems are checked against the first entry
		// of the gems array.
		if (currency == Currency.gems && Globals.playerStats.gems[0] < (int)price)
		{
			priceText.color = Color.grey;
			buyButton.interactable = false;
		}
		if (currency == Currency.realMoney && !Purchaser.instance.IsInitialized())
		{
			priceText.color = Color.grey;
			buyButton.interactable = false;
		}
		if (currency == Currency.videoAd && !Advertisement.IsReady("rewardedVideo"))
		{
			buyButton.interactable = false;
		}
	}
}
