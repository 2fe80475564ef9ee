/// <summary>
/// Named game mode values; only the first mode, 0, is defined.
/// </summary>
public static class GameType
{
	public const int Easy = 0;
}
