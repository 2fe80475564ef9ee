namespace MelsaZa
{
	// A move on a minigame field.
	public enum Direction
	{
		None,
		Left,
		Right,
		Up,
		Down
	}
}
