/// <summary>
/// What a shop slot sells.
/// </summary>
public enum ShopItems
{
	treasure,
	gold,
	gems,
	doubleGold
}
