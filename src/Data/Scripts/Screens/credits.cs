/*
 * Credits roll. Start stacks logo sprites and localized credit lines down a child object, with
 * m_MaxPositionY tracking the next free y. DoUpdate then scrolls that object upward at ScrollSpeed
 * and loads the main menu once it has risen past the end. Two half-second timers hide the ingame
 * and inventory panels and reveal the column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class credits : Screen
{
	[SerializeField]
	Font MainFont;
	[SerializeField]
	Texture Logo2;
	[SerializeField]
	Texture m_gameLogoTextureCE;
	[SerializeField]
	Texture m_gameLogoTexture;

	[SerializeField]
	private Button m_btnClose;

	[SerializeField]
	private float ScrollSpeed = 30;

	[SerializeField]
	private Vector2 Size = new Vector2(1920, 1080);
	
	GameObject	m_ScrolledObject;
	/// <summary>
	/// Next free y in the column. It only decreases, ending as the column's negative height.
	/// </summary>
	float		m_MaxPositionY;
	
	public override void Start()
	{
		base.Start();
		AudioSystem.PlayMusic("sand_man_4");
		
		AddTimer(0.5f, (timer)=>
		{
			if (IngamePanel.instance != null)
			{
				IngamePanel.Hide();
			}
			if (GenericPanel<InventoryPanel>.instance != null)
			{
				GenericPanel<InventoryPanel>.Hide();
			}
		});
		m_btnClose.onMouseClick += delegate(MouseResponder a) 
		{
			App.LoadLevel("main_menu");
		};
		
		m_ScrolledObject = new GameObject("ScrolledArea");
		m_ScrolledObject.transform.parent = gameObject.transform;
		m_ScrolledObject.transform.localPosition = new Vector3(960, 100, -200);
		m_ScrolledObject.AddComponent<GameElement>();
		
		m_MaxPositionY = 0;
		if (Logo2 != null)
		{
			Sprite spr = Sprite.Create("Logo2", null, Logo2);
			spr.HotSpotToCenter();
			spr.AttachTo(m_ScrolledObject);
			spr.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
			m_MaxPositionY -= spr.GetComponent<Renderer>().bounds.size.y + 10;
		}
		if ((App.COLLECTORS_EDITION) && (m_gameLogoTextureCE != null))
		{
			// The collector's edition swaps in its own logo when one is assigned.
			m_gameLogoTexture = m_gameLogoTextureCE;
		}
		if (m_gameLogoTexture != null)
		{
			Sprite spr = Sprite.Create("Logo3", null, m_gameLogoTexture);
			spr.HotSpotToCenter();
			spr.AttachTo(m_ScrolledObject);
			spr.transform.localPosition = new Vector3(0, m_MaxPositionY + 350, -100);
			spr.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			// The logo is drawn 350 above its slot, and only half its height plus 10 is reserved
			// below it.
			m_MaxPositionY -= spr.GetComponent<Renderer>().bounds.size.y/2 + 10;
		}
		
		m_MaxPositionY -= 25;
		
		Dictionary<string, string>.KeyCollection keys = Localization.TableKeys("credits");
		foreach(string key in keys)
		{
			LocalizedText text = LocalizedText.Create(key, "credits");
			text.AttachTo(m_ScrolledObject);
			text.transform.localScale = new Vector3(15,15,1);

			TextMesh textmesh = text.GetComponent<TextMesh>();
			
			textmesh.font = MainFont;
			textmesh.lineSpacing = 1.00f;
			
			textmesh.GetComponent<Renderer>().sharedMaterial = MainFont.material;
			TextMeshExtensions.AlignWords(textmesh, 367);

			textmesh.alignment = TextAlignment.Center;
			textmesh.anchor = TextAnchor.UpperCenter;
			if (key.Contains("title"))
			{
				// Reading material gives this renderer its own copy, so the yellow does not reach
				// the shared font material set above.
				textmesh.GetComponent<Renderer>().material.color = Color.yellow;
				// Titles get 20 extra units of space above them.
				m_MaxPositionY -= 20;
			}
			textmesh.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
			
			m_MaxPositionY -= textmesh.GetComponent<Renderer>().bounds.size.y + 10;
		}

		m_ScrolledObject.SetActive(false);
		AddTimer(0.5f, delegate(Timer t) {
			m_ScrolledObject.SetActive(true);
		});
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (m_ScrolledObject != null)
		{
			m_ScrolledObject.transform.localPosition += new Vector3(0, timeDelta * ScrollSpeed, 0);
		}
		
		// End threshold example: with Size.y 1080 and m_MaxPositionY -3000, |-3000 - 1404| = 4404,
		// so from start y 100 at speed 30 the roll ends after about 143 s.
		if (m_ScrolledObject.transform.localPosition.y > Mathf.Abs(m_MaxPositionY - Size.y * 1.3f))
		{
			App.LoadLevel("main_menu");
		}
	}
}
