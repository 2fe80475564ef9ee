// Stand-in for the Unity engine: Material and Shader (property values kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		Shader(string name)
		{
			this.name = name;
		}

		// Every name is found: the stand-in has no shader files, only their names (the same name gives the same Shader).
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		int m_renderQueue = -1;
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		// A copy of the source's shader and property values.
		public Material(Material source)
		{
			shader = source.shader;
			m_renderQueue = source.m_renderQueue;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Shader shader { get; set; }

		// -1 (the default) means the shader's queue (2000, the geometry queue, for every shader here).
		public int renderQueue
		{
			get { return m_renderQueue >= 0 ? m_renderQueue : 2000; }
			set { m_renderQueue = value; }
		}

		// White until set, the usual default of a shader's colour.
		public Color color { get; set; } = Color.white;

		public Texture mainTexture { get; set; }

		public void SetFloat(string propertyName, float value)
		{
			m_floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			m_offsets[propertyName] = offset;
		}

		// Nothing is drawn; the pass is always "set".
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
