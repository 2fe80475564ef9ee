/*
 * Sprite button with a TextMesh label whose color follows the button state: normal, hover, pressed
 * or disabled. On Start the label can be localized from m_textID and shrunk to fit an align box.
 * Two factories build a four-row button with a centered label child, and Clone rebuilds an
 * existing button and its label field by field.
 */
using UnityEngine;

public class TextButton : Button
{
	public TextMesh m_text;
	public Color m_defaultColor = Color.white;
	public Color m_overColor = Color.white;
	public Color m_pressedColor = Color.white;
	public Color m_disableColor = Color.white;
	public string m_textID = string.Empty;
	
	/// <summary>
	/// A non-positive align size turns off fitting along that axis, and both sizes must be positive
	/// for the gizmo box to draw.
	/// </summary>
	[SerializeField]
	private float m_alignWidth = -1;
	[SerializeField]
	private float m_alignHeight = -1;
	
	public float alignWidth {
		get { return m_alignWidth; }
		set { m_alignWidth = value;}
	}
	
	public float alignHeight {
		get { return m_alignHeight; }
		set { m_alignHeight = value;}
	}
	
	public override void Start() {
		base.Start();
		// Only a non-empty m_textID replaces the text and refits it; otherwise the label keeps its
		// authored text and scale.
		if(m_text != null && m_textID != null && m_textID.Length > 0) {
			m_text.text = Localization.GetString(m_textID);
		    Autoalign ();
		}
	}
	
	public void Autoalign() {
		if(m_text != null) {
			Vector3 oldScale = m_text.transform.localScale;
			m_text.transform.SetGlobalScale(oldScale);
			
			// Rotation is zeroed while measuring, so the renderer's world bounds match the text's
			// own width and height.
			Quaternion oldRot = m_text.transform.rotation;
			m_text.transform.rotation = Quaternion.identity;
			
			// Each factor drops below 1 only when the text overflows that limit, and the smaller
			// factor scales x and y alike to keep the aspect ratio. For example, bounds of 200 by
			// 30 against limits of 100 by 40 give factors 0.5 and 1, so x and y are halved. Text
			// is never enlarged, and z is left as it is.
			float factorHeight = 1f;
			float factorWidth = 1f;
			bool needChangeScale = false;
			
			if(m_alignHeight > 0) {			
				if(m_text.GetComponent<Renderer>().bounds.size.y > m_alignHeight) {
					factorHeight = m_alignHeight / m_text.GetComponent<Renderer>().bounds.size.y;
					needChangeScale = true;
				}
			}
			
			if(m_alignWidth > 0) {	
				if(m_text.GetComponent<Renderer>().bounds.size.x > m_alignWidth) {
					factorWidth = m_alignWidth / m_text.GetComponent<Renderer>().bounds.size.x;
					needChangeScale = true;
				}
			}
			
			if(needChangeScale) {
				float alignFactor = Mathf.Min(factorWidth, factorHeight);
				oldScale.x *= alignFactor;
				oldScale.y *= alignFactor;
			}
			
			m_text.transform.localScale = oldScale;
			m_text.transform.rotation = oldRot;
		}
    }
	
	/// <summary>
	/// Picks the frame index and label color by state, with disabled taking priority over pressed
	/// and pressed over hover: 3 for disabled, 2 for pressed, 1 for hover and 0 for normal.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		if (!m_enabled)
		{
			frame = 3;
			ChangeTextColor(m_disableColor);
		}
		else if (m_mouseDown)
		{
			frame = 2;
			ChangeTextColor(m_pressedColor);
		}
		else if (m_mouseOver)
		{
			frame = 1;
			ChangeTextColor(m_overColor);
		}
		else if (m_mouseOver && Input.GetMouseButton(0))
		{
			frame = 2;
			ChangeTextColor(m_overColor);
		}
		else
		{
			frame = 0;
			ChangeTextColor(m_defaultColor);
		}
	}
	
	/// <summary>
	/// Alpha is replaced with the button's opacity, and writing sharedMaterial changes every
	/// renderer that shares that material.
	/// </summary>
	private void ChangeTextColor(Color clr) {
		if(m_text) {
			clr.a = opacity;
			m_text.GetComponent<Renderer>().sharedMaterial.color = clr;
		}
	}
	
	/// <summary>
	/// Reading material gives the label renderer its own material instance, so the later
	/// sharedMaterial write copies the button's alpha onto that copy only.
	/// </summary>
	public override void OnWillRenderObject()
	{
		base.OnWillRenderObject();
		Color c = m_text.GetComponent<Renderer>().material.color;
		c.a = this.GetComponent<Renderer>().sharedMaterial.color.a;
		m_text.GetComponent<Renderer>().sharedMaterial.color = c;
	}
	
	public override bool visible {
       get {
            if (GetComponent<Renderer>() != null) {
                return GetComponent<Renderer>().enabled;
            }
            return false;
        }
        // Shows or hides the label together with the button and blocks mouse input while hidden.
        // With no button renderer, only the mouse flag and the signal change.
        set {
            // dispatch signal only if value have really changed
            if (visible != value) {
                if (GetComponent<Renderer>()) {
                    GetComponent<Renderer>().enabled = value;
                    if (m_text) {
                        m_text.GetComponent<Renderer>().enabled = value;
                    }
                }
                ignoreMouse = !value;
                if (onToggleVisible != null) {
                    onToggleVisible(this);
                }
            }
        }
    }
	
	/// <summary>
	/// Draws the align box centered on the label in the label's local space, shifted 10 units along
	/// negative z.
	/// </summary>
	private void OnDrawGizmos() {
		if(m_alignWidth > 0 && m_alignHeight > 0 && m_text != null) {
			Vector3 leftTopPos = new Vector3(-m_alignWidth/2.0f, m_alignHeight/2.0f);
			Vector3 rightTop = new Vector3(m_alignWidth/2.0f, m_alignHeight/2.0f);
			Vector3 leftBottom = new Vector3(-m_alignWidth/2.0f, -m_alignHeight/2.0f);
			Vector3 rightBottom = new Vector3(m_alignWidth/2.0f, -m_alignHeight/2.0f);
			
			float zShift = 10.0f;
			leftTopPos.z -= zShift;
			rightTop.z -= zShift;
			leftBottom.z -= zShift;
			rightBottom.z -= zShift;
			
			leftTopPos = m_text.transform.TransformPoint(leftTopPos);
			rightTop = m_text.transform.TransformPoint(rightTop);
			leftBottom = m_text.transform.TransformPoint(leftBottom);
			rightBottom = m_text.transform.TransformPoint(rightBottom);
			
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(leftTopPos, rightTop);
			Gizmos.DrawLine(rightTop, rightBottom);
			Gizmos.DrawLine(rightBottom, leftBottom);
			Gizmos.DrawLine(leftBottom, leftTopPos);
		}
	}
	
	/// <summary>
	/// The four rows match the four frames that DoUpdate selects. The label child sits at local z
	/// -1 in a fixed font, with its own white material instance.
	/// </summary>
	public static TextButton Create(string name, Shader shader, Texture texture, Transform parent = null) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		TextButton b = obj.AddComponent<TextButton>();
		b.Init(shader, texture);
		b.rowsCount = 4;
		b.HotSpotToCenter();
		b.Resize();

		// collider bug workaround
		MeshCollider bc = obj.GetComponent<MeshCollider>();
		bc.enabled = false;
		bc.enabled = true;
		
		
		GameObject info = new GameObject("name");
		info.transform.parent = obj.transform;
		info.transform.localPosition = new Vector3(0, 0, -1);
		TextMesh tm = info.AddComponent<TextMesh>();
		tm.text = "name";
		tm.font =  Resources.Load("gui/font/psicopatologia") as Font;
		tm.anchor = TextAnchor.MiddleCenter;
		tm.alignment = TextAlignment.Center;
		tm.characterSize = 15.0f;
				
		b.m_text = tm;
		
		MeshRenderer meshRenderer = info.GetComponent<MeshRenderer>();
		meshRenderer.castShadows = true;
		meshRenderer.receiveShadows = true;
		meshRenderer.material = tm.font.material;
		meshRenderer.material.color = new Color32( 255, 255, 255, 255 );
		
		return b;
	}
	
	/// <summary>
	/// Unlike the first overload, this one takes its size from iSize with the hotspot at the
	/// center, sets no parent, and adds a MeshCollider when none exists.
	/// </summary>
	public static TextButton Create(string name, Shader shader, Texture texture, Vector2 iSize) {
		GameObject prefab = new GameObject(name);
		TextButton prefabButton = prefab.AddComponent<TextButton>();
		prefabButton.Init(shader, texture);
		prefabButton.rowsCount = 4;
		prefabButton.hotSpot = iSize / 2;
		prefabButton.width = iSize.x;
		prefabButton.height = iSize.y;
		prefabButton.Resize();

		// collider bug workaround
		MeshCollider bc = prefab.GetComponent<MeshCollider>();
		if (bc == null) {
			bc = prefab.AddComponent<MeshCollider>();
		}
		bc.enabled = false;
		bc.enabled = true;
		
		
		GameObject info = new GameObject("name");
		info.transform.parent = prefab.transform;
		info.transform.localPosition = new Vector3(0, 0, -1);
		TextMesh tm = info.AddComponent<TextMesh>();
		tm.text = "name";
		tm.font =  Resources.Load("gui/font/psicopatologia") as Font;
		tm.anchor = TextAnchor.MiddleCenter;
		tm.alignment = TextAlignment.Center;
		tm.characterSize = 15.0f;
				
		prefabButton.m_text = tm;
		
		MeshRenderer meshRenderer = info.GetComponent<MeshRenderer>();
		meshRenderer.castShadows = true;
		meshRenderer.receiveShadows = true;
		meshRenderer.material = tm.font.material;
		meshRenderer.material.color = new Color32( 255, 255, 255, 255 );
		
		return prefabButton;
	}
	
	public override GameElement CloneElement() {
		return Clone();
    }
	
	/// <summary>
	/// Copies the transform, sprite settings, state colors and label. m_textID and the align sizes
	/// are not copied, so the clone keeps -1 and an empty ID. Resize runs before visible is set,
	/// and the visible setter acts only when the value differs.
	/// </summary>
	public TextButton Clone() {
		GameObject newObj = new GameObject(name + "(clone)");
		newObj.transform.parent = transform.parent;
        newObj.transform.localPosition = transform.localPosition;
        newObj.transform.localScale = transform.localScale;
        newObj.transform.localRotation = transform.localRotation;
		
		TextButton button = newObj.AddComponent<TextButton>();
		button.Init(material.shader, texture);
		button.material.color = this.material.color;
		
		button.width = this.width;
		button.height = this.height;
		button.hotSpot = this.hotSpot;
		button.framesCount = this.framesCount;
        button.frame = this.frame;
        button.FPS = this.FPS;
		
		button.gameObject.layer = gameObject.layer;
		button.autoPlayType = this.autoPlayType;
		
		button.enabled = this.enabled;		
		button.Resize();
		button.visible = this.visible;
		
		button.m_defaultColor = this.m_defaultColor;
		button.m_overColor = this.m_overColor;
		button.m_pressedColor = this.m_pressedColor;
		button.m_disableColor = this.m_disableColor;
		
		GameObject newText = new GameObject(m_text.name);
		newText.transform.parent = button.transform;
        newText.transform.localPosition = m_text.transform.localPosition;
		newText.transform.localScale = m_text.transform.localScale;
        newText.transform.localRotation = m_text.transform.localRotation;
		
		button.m_text = newText.AddComponent<TextMesh>();
		
		button.m_text.text = m_text.text;
		button.m_text.font = m_text.font;
		button.m_text.fontSize = m_text.fontSize;
		button.m_text.characterSize = m_text.characterSize;
		button.m_text.anchor = m_text.anchor;
		button.m_text.alignment = m_text.alignment;
		button.m_text.characterSize = m_text.characterSize;
		
		MeshRenderer meshRenderer = newText.GetComponent<MeshRenderer>();
		meshRenderer.castShadows = m_text.GetComponent<Renderer>().castShadows;
		meshRenderer.receiveShadows = m_text.GetComponent<Renderer>().receiveShadows;
		meshRenderer.sharedMaterial = m_text.font.material;
		// Reading material here creates an instance of the font material, so the copied color
		// leaves the shared font material unchanged.
		meshRenderer.material.color = m_text.GetComponent<Renderer>().material.color;
		meshRenderer.enabled = m_text.GetComponent<Renderer>().enabled;
		
		return button;
	}
}
