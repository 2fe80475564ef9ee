/*
 * Four move directions, plus None for no direction.
 */
namespace MelsaZa
{
	public enum Direction
	{
		None,
		Left,
		Right,
		Up,
		Down
	}
}
