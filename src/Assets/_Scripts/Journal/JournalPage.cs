/*
 * Keeps a weak reference to the GameElement on its parent transform, if there is one, set once in
 * Start.
 */
using UnityEngine;

public class JournalPage : GameElement 
{
	public JournalPage() {}
	
	void Start()
	{
		Transform parentTransform = transform.parent;
		if (parentTransform != null)
		{
			GameElement parent = parentTransform.GetComponent<GameElement>();
			if (parent != null)
			{
				m_parent = new System.WeakReference(parent);
			}
		}
	}
}
