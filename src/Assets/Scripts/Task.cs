/*
 * A named goal whose completion is stored in the current profile as a flag named after it plus
 * _complete. A task with subtasks counts as complete when all of them are. Finishing the last
 * subtask finishes the parent in turn, which runs the parent's handlers and sets its flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Handlers added to onComplete after completion are called at once, so a rebuilt scene restores what its done tasks changed.
public class Task
{
	private string m_name;
	private Task m_parent;
	private List<Task> m_subTasks = new List<Task>();
	private Action<Task> m_onComplete;

	public Task(string name)
	{
		m_name = name;
	}

	public string tag
	{
		get { return m_name + "_complete"; }
	}

	public List<Task> subTasks
	{
		get { return m_subTasks; }
	}

	public bool complete
	{
		get
		{
			if (m_subTasks.Count == 0)
			{
				// A leaf task is complete only through its stored flag, so it reads false when no
				// profile is loaded.
				return GameState.Has(tag);
			}
			foreach (Task subTask in m_subTasks)
			{
				if (!subTask.complete)
				{
					return false;
				}
			}
			return true;
		}
	}

	public event Action<Task> onComplete
	{
		add
		{
			m_onComplete += value;
			if (complete)
			{
				value(this);
			}
		}
		remove
		{
			m_onComplete -= value;
		}
	}

	public void AddSubtask(Task task)
	{
		task.m_parent = this;
		m_subTasks.Add(task);
	}

	public void RemoveSubtask(Task task)
	{
		if (m_subTasks.Remove(task))
		{
			task.m_parent = null;
		}
	}

	protected void Complete()
	{
		if (complete)
		{
			return;
		}
		Finish();
	}

	private void Finish()
	{
		if (m_onComplete != null)
		{
			// Handlers run before the flag is set, so inside them a leaf task still reads as not
			// complete.
			m_onComplete(this);
		}
		GameState.Set(tag);
		if (m_parent != null)
		{
			m_parent.OnSubtaskComplete();
		}
	}

	private void OnSubtaskComplete()
	{
		// The flag check keeps a parent from finishing a second time.
		if (complete && !GameState.Has(tag))
		{
			Finish();
		}
	}

	protected void OnTriggerClick(MouseResponder responder)
	{
		// When DropActiveTool returns true, the click is spent and the task is not completed.
		if (complete || (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool()))
		{
			return;
		}
		Complete();
	}
}
