/*
 * Demo end screen that hides the ingame and inventory panels on start and returns to the main menu
 * when its button is clicked.
 */
using UnityEngine;

public class demo_screen : Screen
{
	[SerializeField]
	private Button m_btnMainMenu;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		IngamePanel.Hide();
		GenericPanel<InventoryPanel>.Hide();
		
		m_btnMainMenu.onMouseClick += (responder) =>
		{
			App.LoadLevel("main_menu");
		};
	}
	
	void LoadFrame(int index)
	{
		AudioSystem.PlaySound("common/btn_click_sound");
	}
}
