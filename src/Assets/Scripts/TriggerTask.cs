/*
 * A named task tied to a MouseResponder; construction subscribes OnTriggerClick to its click
 * event.
 */
using UnityEngine;

public class TriggerTask : Task
{
	private MouseResponder m_trigger;

	public TriggerTask(string name, MouseResponder trigger)
		: base(name)
	{
		m_trigger = trigger;
		m_trigger.onMouseClick += OnTriggerClick;
	}

	public MouseResponder trigger
	{
		get { return m_trigger; }
	}
}
