// Stand-in for the Unity engine: Vector4.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static Vector4 zero { get { return new Vector4(); } }
	}
}
