/*
 * A task completed by clicking a trigger element and named from the tool name and the trigger
 * name. It holds the tool name and a reference object that can be set.
 */
using UnityEngine;

public class FindToolTask : Task
{
	private string m_toolName;
	private GameObject m_reference;
	private GameElement m_trigger;

	public FindToolTask(string toolName, GameObject reference, GameElement trigger)
		: base("find_" + toolName + "_" + trigger.name)
	{
		m_toolName = toolName;
		m_reference = reference;
		m_trigger = trigger;
		m_trigger.onMouseClick += OnTriggerClick;
	}

	public string toolName
	{
		get { return m_toolName; }
	}

	public GameObject reference
	{
		get { return m_reference; }
		set { m_reference = value; }
	}

	public GameElement trigger
	{
		get { return m_trigger; }
	}
}
