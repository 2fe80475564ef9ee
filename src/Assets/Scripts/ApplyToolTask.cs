/*
 * A task completed by releasing the mouse over a trigger while the inventory's active tool has the
 * expected name. A tool with the wrong name raises onWrongTool instead. A single-use tool is
 * marked used in the current profile before it is dropped.
 */
using System;
using UnityEngine;

public class ApplyToolTask : Task
{
	private string m_toolName;
	private GameElement m_trigger;
	private bool m_multiuse;

	public event Action<ApplyToolTask> onWrongTool;

	/// <summary>
	/// The task name joins the scene name, the trigger name and the tool name; for example,
	/// kitchen_door_apply_key.
	/// </summary>
	public ApplyToolTask(string sceneName, string toolName, GameElement trigger, bool multiuse)
		: base(sceneName + "_" + trigger.name + "_apply_" + toolName)
	{
		m_toolName = toolName;
		m_trigger = trigger;
		m_multiuse = multiuse;
		m_trigger.onMouseUp += OnTriggerMouseUp;
	}

	public string toolName
	{
		get { return m_toolName; }
	}

	public GameElement trigger
	{
		get { return m_trigger; }
	}

	private void OnTriggerMouseUp(MouseResponder responder)
	{
		InventoryPanel inventory = InventoryPanel.instance;
		if (complete || inventory == null || inventory.activeTool == null)
		{
			return;
		}
		if (inventory.activeTool.name != m_toolName)
		{
			if (onWrongTool != null)
			{
				onWrongTool(this);
			}
			return;
		}
		Scene.m_dontDropTool = true;
		if (m_multiuse)
		{
			inventory.DropActiveTool(true, true);
		}
		else
		{
			Profiles.current.SetToolState(m_toolName, Tool.STATE_USED);
			inventory.DropActiveTool(false, false);
		}
		Complete();
	}
}
