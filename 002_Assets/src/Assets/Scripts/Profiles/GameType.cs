// The values of ProfileOptions.gameType.
public static class GameType
{
	// Very casual: no time limit.
	public const int Easy = 0;
}
