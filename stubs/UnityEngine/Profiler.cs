// Stand-in for the Unity engine: UnityEngine.Profiling.Profiler (memory sizes estimated from the objects' data).
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		// Bytes the object's data takes: a texture's pixels (with its mip chain), a mesh's vertices and indices, a clip's samples.
		public static int GetRuntimeMemorySize(Object o)
		{
			if (o == null)
				return 0;
			Texture2D tex = o as Texture2D;
			if (tex != null)
			{
				return (int)((long)tex.width * tex.height * tex.BytesPerPixel() * 4 / 3);
			}
			RenderTexture rt = o as RenderTexture;
			if (rt != null)
				return rt.width * rt.height * (4 + rt.depth / 8);
			Mesh mesh = o as Mesh;
			if (mesh != null)
				return mesh.vertexCount * 48 + mesh.triangles.Length * 4;
			AudioClip clip = o as AudioClip;
			if (clip != null)
				return clip.samples * clip.channels * 2;
			return 0;
		}
	}
}
