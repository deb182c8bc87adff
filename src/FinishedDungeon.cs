/// <summary>
/// Values of PlayerStats.finishedDungeon.
/// </summary>
public static class FinishedDungeon
{
	public const int No = 0;
}
