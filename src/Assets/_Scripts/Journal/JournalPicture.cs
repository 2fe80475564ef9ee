/*
 * A sprite whose texture comes from the serialized m_Texture, re-initialised whenever Texture is
 * assigned, or from a WebP path when one is set at Awake.
 */
using UnityEngine;

public class JournalPicture : Sprite
{
	[HideInInspector]
	public Texture m_Texture;
	
	public JournalPicture() { }

	public override void Awake()
	{
		base.Awake();

		Init(null, Texture);

		if (webpTexturePath != string.Empty)
		{
			loadWebPTexture();
			Resize();
		}
	}

    public Texture Texture
    {
        get
        {
            return m_Texture;
        }
        set
        {
			m_Texture = value;
			
			Init(null, m_Texture);
        }
    }

	public void changePageTexture(Texture texture)
	{
		Texture = texture;
	}

	public void resetPageTexture()
	{
		m_Texture = null;
		resetTexture();
	}
}
