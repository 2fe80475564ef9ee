/*
 * Textured quad sprite that adds texture handling, sprite-sheet frame animation, per-pixel hit
 * testing and a pinned render queue on top of SpriteBase. The sheet is split into rowsCount by
 * colsCount cells. TextureRect maps the current frame to one cell, and RefreshUV pushes that cell
 * to the mesh. DoUpdate picks frames from elapsed play time and FPS, and either loops or stops on
 * the last frame and calls the current Playback's onFinish. Sprites come from the static Create
 * methods, or from the serialized texture in Awake when nothing has built them yet.
 */
using System;
using UnityEngine;

public class Sprite : SpriteBase
{
	public class Playback
	{
		public Action onFinish;
	}

	public const string DEFAULT_SHADER = "vexillum/Sprites/Normal";

	[SerializeField]
	private Texture m_texture;

	public string webpTexturePath = string.Empty;

	private int m_rowsCount = 1;
	private int m_colsCount = 1;
	private int m_framesCount;
	private int m_frame;
	private float m_fps = 24f;
	private ChangeType m_autoPlayType = ChangeType.None;
	private ChangeType m_playType = ChangeType.None;
	private float m_playTime;
	private Playback m_playback;
	private TextAsset m_hitTestMap;
	private int m_fixedRenderQueue = -1;

	public static Sprite Create(string name, Shader shader, Texture tex)
	{
		return Create<Sprite>(name, shader, tex);
	}

	public static Sprite Create(string name, Shader shader, Texture tex, Vector2 size)
	{
		Sprite sprite = Create<Sprite>(name, shader, tex);
		sprite.width = size.x;
		sprite.height = size.y;
		return sprite;
	}

	public static Sprite Create(string name, Shader shader, Texture tex, Vector2 hotSpot, Vector2 size)
	{
		Sprite sprite = Create(name, shader, tex, size);
		sprite.hotSpot = hotSpot;
		return sprite;
	}

	/// <summary>
	/// AddComponent runs Awake first, which already builds with the default shader because built is
	/// still false; the Init here then gives the sprite a new material with the requested shader
	/// and texture.
	/// </summary>
	protected static T Create<T>(string name, Shader shader, Texture tex) where T : Sprite
	{
		GameObject obj = new GameObject(name);
		T sprite = obj.AddComponent<T>();
		sprite.Init(shader, tex);
		return sprite;
	}

	public override void Awake()
	{
		base.Awake();
		if (!built)
		{
			Init(null, m_texture);
		}
	}

	/// <summary>
	/// A new material is made on each call. When there is a texture, the geometry takes its pixel
	/// size and keeps the current hotSpot; with a null texture the previous size stays.
	/// </summary>
	public void Init(Shader shader, Texture tex)
	{
		if (shader == null)
		{
			shader = Shader.Find(DEFAULT_SHADER);
		}
		Material mat = new Material(shader);
		mat.color = Color.white;
		mat.mainTexture = tex;
		// A render queue pinned before Init, as Clone does, is applied to the new material.
		if (m_fixedRenderQueue >= 0)
		{
			mat.renderQueue = m_fixedRenderQueue;
		}
		m_texture = tex;
		if (tex != null)
		{
			SetGeometry(tex.width, tex.height, hotSpot);
		}
		Build(mat);
	}

	public Texture texture
	{
		get
		{
			Material m = material;
			// Before a renderer exists, falls back to the stored field.
			return m != null ? m.mainTexture : m_texture;
		}
		set
		{
			m_texture = value;
			Material m = material;
			if (m != null)
			{
				m.mainTexture = value;
			}
		}
	}

	public void loadWebPTexture()
	{
		texture = WebPTexturesCache.GetTextureEx(webpTexturePath);
	}

	public void resetTexture()
	{
		texture = null;
	}

	public int FixedRenderQueue
	{
		get { return m_fixedRenderQueue; }
		set
		{
			m_fixedRenderQueue = value;
			Material m = material;
			if (m != null)
			{
				m.renderQueue = value;
			}
		}
	}

	public virtual void OnWillRenderObject()
	{
		if (m_fixedRenderQueue >= 0)
		{
			Material m = material;
			if (m != null && m.renderQueue != m_fixedRenderQueue)
			{
				m.renderQueue = m_fixedRenderQueue;
			}
		}
	}

	public TextAsset hitTestMap
	{
		get { return m_hitTestMap; }
		set { m_hitTestMap = value; }
	}

	public override bool HitTest(RaycastHit hit)
	{
		if (!base.HitTest(hit))
		{
			return false;
		}
		Texture tex = texture;
		// A missing map or texture, or a zero size, counts as a hit.
		if (m_hitTestMap == null || tex == null || width <= 0f || height <= 0f)
		{
			return true;
		}
		byte[] bits = m_hitTestMap.bytes;
		Vector3 local = transform.InverseTransformPoint(hit.point);
		Rect r = TextureRect();
		// Local coordinates are relative to the hot spot, so adding hotSpot gives the offset from
		// the quad's bottom-left corner. Dividing by the size gives 0..1 across the quad, which is
		// then scaled into the current frame's cell; with 2 columns and a point at mid-width, u =
		// xMin + 0.25.
		float u = r.xMin + (local.x + hotSpot.x) / width * r.width;
		float v = r.yMin + (local.y + hotSpot.y) / height * r.height;
		int tx = Mathf.Clamp((int)(u * tex.width), 0, tex.width - 1);
		int ty = Mathf.Clamp((int)(v * tex.height), 0, tex.height - 1);
		// One bit per texel, row by row from the bottom. Example: texture 64 wide, tx 3, ty 2
		// gives index 131, so bit 3 of byte 16. An index past the data counts as a hit.
		int index = ty * tex.width + tx;
		if (bits == null || index / 8 >= bits.Length)
		{
			return true;
		}
		return (bits[index / 8] & (1 << (index % 8))) != 0;
	}

	public int rowsCount
	{
		get { return m_rowsCount; }
		set
		{
			// Kept at 1 or more so TextureRect never divides by zero.
			m_rowsCount = Math.Max(1, value);
			RefreshUV();
		}
	}

	public int colsCount
	{
		get { return m_colsCount; }
		set
		{
			m_colsCount = Math.Max(1, value);
			RefreshUV();
		}
	}

	public int framesCount
	{
		// Zero or less means every cell. Set it lower when the last row is only partly filled, as
		// with 17 of 20 cells in the navigation cursor.
		get { return m_framesCount > 0 ? m_framesCount : m_rowsCount * m_colsCount; }
		set { m_framesCount = value; }
	}

	public int frame
	{
		get { return m_frame; }
		set
		{
			m_frame = value;
			RefreshUV();
		}
	}

	public float FPS
	{
		get { return m_fps; }
		set { m_fps = value; }
	}

	public ChangeType autoPlayType
	{
		get { return m_autoPlayType; }
		set
		{
			m_autoPlayType = value;
			StartPlaying(value);
		}
	}

	public Playback PlayAnimation(ChangeType type)
	{
		StartPlaying(type);
		return m_playback;
	}

	/// <summary>
	/// Each start replaces the Playback, so an onFinish attached to an earlier PlayAnimation result
	/// never fires.
	/// </summary>
	private void StartPlaying(ChangeType type)
	{
		m_playType = type;
		m_playTime = 0f;
		m_playback = new Playback();
		if (type != ChangeType.None)
		{
			frame = 0;
		}
	}

	protected override Rect TextureRect()
	{
		// The frame wraps around the cell count, and a negative result falls back to cell 0.
		// Example with 5 columns and 4 rows, frame 7: col 2, row 1, rect (0.4, 0.5, 0.2, 0.25).
		// Rows count from the top because UV y grows upward.
		int cell = m_frame % (m_rowsCount * m_colsCount);
		if (cell < 0)
		{
			cell = 0;
		}
		int col = cell % m_colsCount;
		int row = cell / m_colsCount;
		float w = 1f / m_colsCount;
		float h = 1f / m_rowsCount;
		return new Rect(col * w, 1f - (row + 1) * h, w, h);
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (m_playType == ChangeType.None || m_fps <= 0f)
		{
			return;
		}
		int count = framesCount;
		m_playTime += timeDelta;
		// The frame comes from total time, not from per-frame steps, so a long frame skips frames
		// rather than lagging. Example: 24 fps after 0.5 s gives frame 12.
		int next = (int)(m_playTime * m_fps);
		if (next < count)
		{
			if (next != m_frame)
			{
				frame = next;
			}
			return;
		}
		if (m_playType == ChangeType.StartToEndCycled)
		{
			// Looping wraps the time by one loop length. Example: 17 frames at 24 fps loop every
			// about 0.708 s, so at 0.75 s the time becomes about 0.042 and the frame 1.
			m_playTime %= count / m_fps;
			frame = (int)(m_playTime * m_fps) % count;
			return;
		}
		// Other play types stop on the last frame and fire onFinish once.
		m_playType = ChangeType.None;
		frame = count - 1;
		Playback finished = m_playback;
		if (finished.onFinish != null)
		{
			finished.onFinish();
		}
	}

	public Sprite Clone()
	{
		Sprite sprite = NewCopy<Sprite>();
		Material m = material;
		sprite.m_fixedRenderQueue = m_fixedRenderQueue;
		sprite.Init(m != null ? m.shader : null, texture);
		sprite.SetGeometry(width, height, hotSpot);
		sprite.m_rowsCount = m_rowsCount;
		sprite.m_colsCount = m_colsCount;
		sprite.m_framesCount = m_framesCount;
		sprite.m_frame = m_frame;
		sprite.m_fps = m_fps;
		sprite.m_hitTestMap = m_hitTestMap;
		sprite.Resize();
		if (m != null)
		{
			sprite.material.color = m.color;
		}
		sprite.opacity = opacity;
		sprite.visible = visible;
		sprite.ignoreMouse = ignoreMouse;
		// Set last because any value other than None restarts play from frame 0, overriding the
		// copied frame.
		sprite.autoPlayType = m_autoPlayType;
		return sprite;
	}
}
