/// <summary>
/// Forwards a win to SlidersGame.Win and adds no logic of its own.
/// </summary>
public static class GameController
{
	public static void Win()
	{
		SlidersGame.Win();
	}
}
