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

		public int renderQueue
		{
			get { return 2000; }
		}
	}

	public class Material : Object
	{
		Shader m_shader;
		int m_renderQueue = -1;
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			m_shader = shader;
		}

		// A copy of the source's shader and property values.
		public Material(Material source)
		{
			m_shader = source.m_shader;
			m_renderQueue = source.m_renderQueue;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
			name = source.name;
		}

		public Shader shader
		{
			get { return m_shader; }
			set { m_shader = value; }
		}

		// -1 (the default) means the shader's queue.
		public int renderQueue
		{
			get { return m_renderQueue >= 0 ? m_renderQueue : (m_shader != null ? m_shader.renderQueue : 2000); }
			set { m_renderQueue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			m_colors[propertyName] = color;
		}

		// A colour never set reads as white, the usual default of a shader's colour properties.
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			m_offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			m_scales[propertyName] = scale;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		// The stand-in knows no shader's property list: the usual _Color and _MainTex, and whatever has been set.
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex"
				|| m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
		}

		// Nothing is drawn; the pass is always "set".
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
