/*
 * Base visual element: position and scale shortcuts over the transform, geometry (width, height,
 * hotSpot) with an OnGeometryChanged hook, and opacity and visibility that combine with parent
 * elements and are pushed down to descendants. Moves and fades run as actions, each cancelling
 * earlier actions of its kind first.
 */
using System;
using UnityEngine;

public class GameElement : MouseResponder
{
	public const float FADE_TIME = 0.5f;

	public Action<GameElement> onToggleVisible;

	/// <summary>
	/// When set and its target is still a live GameElement, parentElement returns it instead of
	/// searching the transform hierarchy.
	/// </summary>
	protected System.WeakReference m_parent;

	private float m_width;
	private float m_height;
	private Vector2 m_hotSpot;
	private float m_opacity = 1f;
	private bool m_ignoreParentOpacity;
	private bool m_visible = true;

	// Empty, to be extended: the engine calls only the most-derived Awake and Start.
	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public float x
	{
		get { return transform.localPosition.x; }
		set
		{
			Vector3 p = transform.localPosition;
			p.x = value;
			transform.localPosition = p;
		}
	}

	public float y
	{
		get { return transform.localPosition.y; }
		set
		{
			Vector3 p = transform.localPosition;
			p.y = value;
			transform.localPosition = p;
		}
	}

	public float z
	{
		get { return transform.localPosition.z; }
		set
		{
			Vector3 p = transform.localPosition;
			p.z = value;
			transform.localPosition = p;
		}
	}

	public Vector2 pos
	{
		get { return transform.localPosition; }
		set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
	}

	public Vector2 globalPos
	{
		get { return transform.position; }
		set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}

	public Vector2 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
	}

	public float width
	{
		get { return m_width; }
		set
		{
			m_width = value;
			OnGeometryChanged();
		}
	}

	public float height
	{
		get { return m_height; }
		set
		{
			m_height = value;
			OnGeometryChanged();
		}
	}

	public Vector2 hotSpot
	{
		get { return m_hotSpot; }
		set
		{
			m_hotSpot = value;
			OnGeometryChanged();
		}
	}

	public void HotSpotToCenter()
	{
		// A 100 by 40 element gets hot spot (50, 20).
		hotSpot = new Vector2(m_width / 2f, m_height / 2f);
	}

	protected void SetGeometry(float width, float height, Vector2 hotSpot)
	{
		// Sets all three without calling OnGeometryChanged, so the caller must rebuild afterwards,
		// as ColorPlane.Init does with Build.
		m_width = width;
		m_height = height;
		m_hotSpot = hotSpot;
	}

	protected virtual void OnGeometryChanged()
	{
	}

	public GameElement parentElement
	{
		get
		{
			if (m_parent != null)
			{
				GameElement given = m_parent.Target as GameElement;
				if (given != null)
				{
					return given;
				}
			}
			// Otherwise the nearest GameElement on the parent transform or above it; null at the
			// root.
			Transform parent = transform.parent;
			return parent != null ? parent.GetComponentInParent<GameElement>() : null;
		}
	}

	public void AttachTo(GameObject parent)
	{
		transform.parent = parent.transform;
	}

	public void MoveTo(Vector2 position, float time)
	{
		Vector3 target = new Vector3(position.x, position.y, transform.localPosition.z);
		// Cancels earlier moves so two LocalMoveTo actions never fight; a time of zero or less
		// jumps at once, keeping z.
		actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
		if (time <= 0f)
		{
			transform.localPosition = target;
			return;
		}
		RunAction(Actions.LocalMoveTo.Create(time, target));
	}

	public float opacity
	{
		get { return m_opacity; }
		set
		{
			m_opacity = value;
			UpdateOpacity();
		}
	}

	public bool ignoreParentOpacity
	{
		get { return m_ignoreParentOpacity; }
		set
		{
			m_ignoreParentOpacity = value;
			UpdateOpacity();
		}
	}

	protected float worldOpacity
	{
		get
		{
			GameElement parent = m_ignoreParentOpacity ? null : parentElement;
			// Product up the chain: 0.5 under a parent at 0.5 renders at 0.25; ignoreParentOpacity
			// stops the product at this element.
			return parent != null ? m_opacity * parent.worldOpacity : m_opacity;
		}
	}

	protected void UpdateOpacity()
	{
		ApplyOpacity(worldOpacity);
		// Reaches only the nearest GameElements below; each of them recurses again.
		foreach (GameElement child in ChildElements(transform))
		{
			child.UpdateOpacity();
		}
	}

	protected virtual void ApplyOpacity(float value)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null && r.sharedMaterial != null)
		{
			Material m = r.material;
			Color c = m.color;
			c.a = value;
			m.color = c;
		}
	}

	public virtual bool visible
	{
		get { return m_visible; }
		set
		{
			// Renderers are refreshed even when the value is unchanged; onToggleVisible fires only
			// on a real change.
			bool changed = m_visible != value;
			m_visible = value;
			UpdateVisibility();
			if (changed && onToggleVisible != null)
			{
				onToggleVisible(this);
			}
		}
	}

	protected bool worldVisible
	{
		get
		{
			GameElement parent = parentElement;
			return m_visible && (parent == null || parent.worldVisible);
		}
	}

	protected void UpdateVisibility()
	{
		ApplyVisibility(worldVisible);
	}

	private void ApplyVisibility(bool shown)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = shown;
		}
		ApplyVisibilityBelow(transform, shown);
	}

	private static void ApplyVisibilityBelow(Transform parent, bool shown)
	{
		foreach (Transform child in parent)
		{
			GameElement element = child.GetComponent<GameElement>();
			if (element != null)
			{
				// A child element shows only if its ancestors and its own flag allow; plain
				// transforms in between follow shown and are searched further.
				element.ApplyVisibility(shown && element.m_visible);
				continue;
			}
			Renderer r = child.GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = shown;
			}
			ApplyVisibilityBelow(child, shown);
		}
	}

	public override bool HitTest(RaycastHit hit)
	{
		// Hidden elements, or those under a hidden parent, take no hits.
		return worldVisible;
	}

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}

	public virtual void FadeIn(float to = 1f)
	{
		actionManager.RemoveAllActionByType<Actions.FadeTo>();
		// Cancels running fades and jumps to zero first; it does not change visible, so
		// ShowAndFadeIn calls Show first.
		opacity = 0f;
		RunAction(Actions.FadeTo.Create(FADE_TIME, to));
	}

	public virtual void FadeOut()
	{
		actionManager.RemoveAllActionByType<Actions.FadeTo>();
		RunAction(Actions.FadeTo.Create(FADE_TIME, 0f));
	}

	public void ShowAndFadeIn()
	{
		Show();
		FadeIn();
	}

	public void FadeOutAndHide()
	{
		actionManager.RemoveAllActionByType<Actions.FadeTo>();
		// Hide runs only after the fade completes, through a sequence ending in a callback.
		RunAction(Actions.Sequence.Create(Actions.FadeTo.Create(FADE_TIME, 0f), Actions.CallFunc.Create(Hide)));
	}

	public virtual GameElement CloneElement()
	{
		// A new object under the same parent with the same local transform and layer; only
		// geometry, opacity and the visible flag are copied.
		GameElement element = NewCopy<GameElement>();
		element.SetGeometry(m_width, m_height, m_hotSpot);
		element.opacity = m_opacity;
		element.visible = m_visible;
		return element;
	}

	protected T NewCopy<T>() where T : GameElement
	{
		GameObject copy = new GameObject(name + "(clone)");
		copy.transform.parent = transform.parent;
		copy.transform.localPosition = transform.localPosition;
		copy.transform.localScale = transform.localScale;
		copy.transform.localRotation = transform.localRotation;
		copy.layer = gameObject.layer;
		return copy.AddComponent<T>();
	}

	protected static System.Collections.Generic.List<GameElement> ChildElements(Transform parent)
	{
		System.Collections.Generic.List<GameElement> result = new System.Collections.Generic.List<GameElement>();
		foreach (Transform child in parent)
		{
			GameElement element = child.GetComponent<GameElement>();
			if (element != null)
			{
				result.Add(element);
			}
			else
			{
				// Transforms without a GameElement are passed through; the search stops at each
				// element found.
				result.AddRange(ChildElements(child));
			}
		}
		return result;
	}
}
