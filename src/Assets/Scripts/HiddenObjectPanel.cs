/*
 * Keeps one panel instance, set in Awake, which the static methods forward to; they do nothing
 * while no instance exists. Each find-object task gets a text label keyed by its reference name.
 * The labels are laid out in a grid inside m_bounds, grayed when the task is complete, and can be
 * recolored for highlighting. A return portal zone is built on first access, and Clear removes it
 * along with every label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HiddenObjectPanel : GenericPanel<HiddenObjectPanel>
{
	private int 		m_collumns = 2;
	private int 		m_rows = 2; 
	[SerializeField]
	private Font		m_font;
	
	private Color 		m_ho_az_item_color = Color.black;
	private Color 		m_item_color = Color.black;
	
	[SerializeField]
	private Rect		m_bounds;
	
	private Dictionary<string, TextMesh> 	m_taskDescriptions = new Dictionary<string, TextMesh>();
	
	private ActiveZone  m_returnPortal;
	
	private void Awake() {
		s_instance = this;
	}
	
	public static void Clear()
	{
		if (s_instance != null) {
			s_instance.RemoveReturnPortal();
			
			foreach (var element in s_instance.m_taskDescriptions) {
				var ftd = element.Value;
				Destroy(ftd.gameObject);
			}
			s_instance.m_taskDescriptions.Clear();
		}
	}
	
	public static void AddTaskDescription(FindObjectTask task, string localizerName = "common") {
		if (s_instance != null) {
			s_instance.DoAddTaskDescription(task, localizerName);
		}
	}
	
	private void DoAddTaskDescription(FindObjectTask task, string localizerName = "common") {
		// Labels fill column by column: with 2 rows, label 0 goes to column 0 row 0, label 1 to
		// column 0 row 1, and label 2 to column 1 row 0. With an m_bounds width of 400 and 2
		// columns, column 1 is centered at x = 1.5 * 400 / 2 = 300 from xMin, and y is measured
		// down from yMax.
		int   count = m_taskDescriptions.Count;
		
		int   columIndex = count / m_rows;
		int   rowIndex = count % m_rows;
		
		float x = (columIndex + 0.5f) * m_bounds.width / m_collumns;
		float y = (rowIndex + 0.5f) * m_bounds.height / m_rows;
		
		TextMesh description = CreateTaskDescription(Localization.GetString(task.reference.name, localizerName));
		description.transform.localPosition = new Vector3(m_bounds.xMin + x, m_bounds.yMax - y, -200);
		
		// A second task with the same name makes Add throw ArgumentException, so the new label is
		// destroyed and the first one stays.
		try {
			m_taskDescriptions.Add(task.reference.name, description);
		} catch (System.ArgumentException) {
			DebugUtils.Log("element \"" + task.reference.name + "\" already exist.");	
			Destroy(description.gameObject);
		} catch (System.Exception err) {
			DebugUtils.Log(err.ToString());
		}
		
		if (task.complete)
		{
			description.GetComponent<Renderer>().material.color = Color.gray;
		}
	}
	
	/// <summary>
	/// The object name uses the label count before insertion, and the position set here is replaced
	/// by the caller. The label goes on layer 9 and draws with the font's material.
	/// </summary>
	private TextMesh CreateTaskDescription(string text) {
		int count = m_taskDescriptions.Count;
		
		GameObject obj = new GameObject("title" + count);
		TextMesh tm = obj.AddComponent<TextMesh>();
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(0, 35, -30);
		
		tm.text = text;
		tm.font = m_font;
		tm.anchor = TextAnchor.MiddleCenter;
		
		obj.layer = 9;
		
		tm.characterSize = 12;
		MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		meshRenderer.sharedMaterial = tm.font.material;
		
		return tm;
	}
	
	public static TextMesh GetTaskDestription(string text) {
		if (s_instance != null) {
			if (s_instance.m_taskDescriptions.ContainsKey(text)) {
				return s_instance.m_taskDescriptions[text];		
			}
			
		}
		return null;
	}
	
	/// <summary>
	/// True selects m_ho_az_item_color and false selects m_item_color, and both start black here;
	/// unknown names are ignored.
	/// </summary>
	public static void HighlightAZEnclosedItem(string itemName, bool highlight) {
		TextMesh tm = GetTaskDestription(itemName);
		if (tm != null) {
			tm.GetComponent<Renderer>().material.color = !highlight ? s_instance.m_item_color : s_instance.m_ho_az_item_color;
		}
	}
	
	/// <summary>
	/// The position is set in world space before parenting: horizontally centered on the screen at
	/// y 50, with a 725 by 100 box collider.
	/// </summary>
	public ActiveZone CreateReturnPortal() {
		GameObject obj = new GameObject("portal_back");
		
		m_returnPortal = obj.AddComponent<ActiveZone>();
		m_returnPortal.transform.position = new Vector3((float)(App.ScreenWidth / 2 ), 50, -990);
		m_returnPortal.cursor = Cursor.Type.MoveDown;
		
		BoxCollider collider = obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(725, 100, 0);
		m_returnPortal.transform.parent = transform;
		
		return m_returnPortal;
	}
	
	/// <summary>
	/// The field is not reset here, so the ReturnPortal getter relies on Unity's null check for
	/// destroyed objects to build a new portal.
	/// </summary>
	public void RemoveReturnPortal() {
		if (m_returnPortal != null) {
			Destroy(m_returnPortal.gameObject);	
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMin));
		Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMax));
		Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMax), new Vector3(m_bounds.xMin, m_bounds.yMax));
		Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMin, m_bounds.yMax));
	}
	
	public ActiveZone ReturnPortal {
		get {	
			if (m_returnPortal != null) {
				return m_returnPortal;
			}
			
			return CreateReturnPortal();
		}	
	}
	
}
