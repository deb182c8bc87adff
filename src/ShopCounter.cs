/*
 * Displays the time left until the shop's next refresh and, once that time has passed, has
 * ShopManager generate new items and refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopCounter : MonoBehaviour
{
    public Text counterText;
    private TimeSpan actualTime;
    private TimeSpan lastActualTime;

    void OnEnable()
    {
        lastActualTime = actualTime = Globals.playerStats.nextShopRefresh - DateTime.Now;
    }

    void Update()
    {
        actualTime = Globals.playerStats.nextShopRefresh - DateTime.Now;

        if (actualTime.TotalSeconds < 0)
        {
            ShopManager.instance.GenerateNewItems();
            ShopManager.instance.Refresh(false);
        }

        if (lastActualTime.TotalSeconds != actualTime.TotalSeconds)
        {
            Refresh();
            lastActualTime = actualTime;
        }
    }

    private void Refresh()
    {
        // Hours excludes whole days, so 1 day 2 hours 5 minutes 9 seconds shows as 2:05:09.
        counterText.text = String.Format("{0:0}:{1:00}:{2:00}", actualTime.Hours, actualTime.Minutes, actualTime.Seconds);
    }
}
