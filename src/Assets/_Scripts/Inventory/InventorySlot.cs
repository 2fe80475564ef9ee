/*
 * Shows one inventory entry: it holds a Tool and shows its title on hover. Each update hides the
 * title and the pieces-count renderers while InventoryPanel holds a tool, and re-enables the count
 * once the slot's tool stops flying.
 */
using UnityEngine;

public class InventorySlot : Sprite
{
	public InventorySlot() { }

	Tool m_tool;
	Sprite m_toolIcon;
    GameObject m_toolRep;

	TextMesh m_title;
	TextMesh m_piecesCountTitle;

	public TextMesh title
	{
		get
		{
			return m_title;
		}
	}

	/// <summary>
	/// Empty override, so the base Sprite Awake does not run for slots.
	/// </summary>
	public override void Awake()
	{
	}

    public Sprite toolIcon
    {
        get
        {
            return m_toolIcon;
        }
    }

    public Tool tool
    {
        get
        {
            return m_tool;
        }
        // Assigning the same tool does nothing. On a change, any existing representation is
        // destroyed and the icon cleared; clearing the slot also blanks the title and destroys the
        // pieces-count object.
        set
        {
            if (m_tool != value)
            {
                if (m_toolRep != null)
                {
                    Object.Destroy(m_toolRep);
                    m_toolIcon = null;

                    if (value == null)
                    {
                        if (m_title != null)
                        {
                            m_title.text = string.Empty;
                        }

                        if (m_piecesCountTitle != null)
                        {
                            Object.Destroy(m_piecesCountTitle.gameObject);
                            m_piecesCountTitle = null;
                        }
                    }


                }
						
                m_tool = value;
            }
        }
    }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);
        if (m_title != null)
        {
            // The title appears on hover only while the slot holds a tool.
            if (tool != null)
            {

                m_title.gameObject.SetActive(true);
										
            }
        }
    }

    public override void MouseLeft(Vector2 mp)
    {
        base.MouseLeft(mp);
        if (m_title != null)
        {

            m_title.gameObject.SetActive(false);
					
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        if (InventoryPanel.instance != null &&  InventoryPanel.instance.activeTool != null)
        {
            if (m_title != null)
            {
                m_title.gameObject.SetActive(false);

            }
            if (m_piecesCountTitle != null)
            {
                // Only the slot holding the active tool hides its pieces count.
                bool visible = InventoryPanel.instance.activeTool != tool;
                m_piecesCountTitle.GetComponent<Renderer>().enabled = visible;
                foreach (var r in m_piecesCountTitle.GetObjects<Renderer>(true))
                {
                    r.enabled = visible;
                }
            }
        }
        else
        {
            if (m_piecesCountTitle != null && tool != null)
            {
                // The count reappears only after the tool's flight back ends, so it stays hidden
                // during the DropActiveTool animation.
                if (!tool.flying)
                {
                    m_piecesCountTitle.GetComponent<Renderer>().enabled = true;
                    foreach (var r in m_piecesCountTitle.GetObjects<Renderer>(true))
                    {
                        r.enabled = true;
                    }
                }
            }
				

        }
        base.DoUpdate(timeDelta);
    }
}
