namespace MelsaZa
{
	// A minigame field: a grid of cells, each holding a type.
	public interface IField
	{
	}
}
