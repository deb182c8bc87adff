/// <summary>
/// Dungeon numbers that other scripts compare PlayerStats.finishedDungeon with.
/// </summary>
public static class Dungeon
{
	// The review prompt waits until this dungeon is finished; the value 3 is a choice.
	public const int SSBOARD = 3;
}
