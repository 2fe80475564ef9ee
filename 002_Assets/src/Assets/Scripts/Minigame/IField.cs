using UnityEngine;

namespace MelsaZa
{
	// A minigame field: a grid of cells, each holding a type.
	public interface IField
	{
		int width { get; }

		int height { get; }

		int this[Point pos] { get; set; }

		bool IsInBounds(Point p);
	}
}
