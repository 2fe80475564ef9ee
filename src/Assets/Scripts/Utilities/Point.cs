/*
 * Integer 2D point with value equality and text written as x joined to y, e.g. 3x4.
 */
using UnityEngine;

public struct Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Point(float x, float y)
	{
		// Halves round to even: 2.5 becomes 2, 3.5 becomes 4.
		this.x = Mathf.RoundToInt(x);
		this.y = Mathf.RoundToInt(y);
	}

	public static bool operator ==(Point a, Point b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public override string ToString()
	{
		return x + "x" + y;
	}
}
