// Stand-in for the Unity engine: the UnityEngine.UI namespace, which credits.cs and HOGenerator.cs import (they use nothing from it).
namespace UnityEngine.UI
{
	// The base of Unity's UI graphics; here only so that the namespace exists.
	public abstract class Graphic : Behaviour
	{
	}
}
