/// <summary>
/// What a shop slot or a character unlock is paid with.
/// </summary>
public enum Currency
{
	gold,
	gems,
	realMoney,
	videoAd
}
