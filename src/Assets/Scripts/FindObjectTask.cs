/*
 * A task named after its reference element and completed by clicking that element, through
 * OnTriggerClick.
 */
using UnityEngine;

public class FindObjectTask : Task
{
	private GameElement m_reference;

	public FindObjectTask(GameElement reference)
		: base("find_object_" + reference.name)
	{
		m_reference = reference;
		m_reference.onMouseClick += OnTriggerClick;
	}

	public GameElement reference
	{
		get { return m_reference; }
	}
}
