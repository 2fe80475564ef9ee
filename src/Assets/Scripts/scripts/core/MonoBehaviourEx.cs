/*
 * Base behaviour that routes Unity's Update into an overridable DoUpdate, which is skipped while
 * the object is frozen. It also gives helpers for timers, actions and two-phase destruction.
 * Freeze and UnFreeze fire their hooks only when the state actually changes, so repeated calls do
 * nothing. Destroy first calls WillDestroy on each MonoBehaviourEx in the subtree, inactive ones
 * included, and then destroys the game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour
{
	private bool m_frozen;
	private bool m_willDestroySent;

	private void Update()
	{
		if (!m_frozen)
		{
			DoUpdate(Time.deltaTime);
		}
	}

	public virtual void DoUpdate(float timeDelta)
	{
	}

	public void Freeze()
	{
		if (m_frozen)
		{
			return;
		}
		m_frozen = true;
		OnFreeze();
	}

	public bool frozen
	{
		get { return m_frozen; }
	}

	public void UnFreeze()
	{
		if (!m_frozen)
		{
			return;
		}
		m_frozen = false;
		OnUnFreeze();
	}

	public virtual void OnFreeze()
	{
	}

	public virtual void OnUnFreeze()
	{
	}

	public Timer AddTimer(float seconds, Action<Timer> onFire, bool repeat = false)
	{
		Timer timer = gameObject.AddComponent<Timer>();
		timer.Init(seconds, onFire, repeat);
		return timer;
	}

	public Actions.ActionManager actionManager
	{
		get { return GetActionManager(gameObject); }
	}

	public void RunAction(Actions.SingleAction action)
	{
		RunAction(action, gameObject);
	}

	public void RunAction(Actions.SingleAction action, GameObject target)
	{
		GetActionManager(target).AddAction(action);
	}

	/// <summary>
	/// Reuses the target's ActionManager or adds one, so this helper never puts a second manager on
	/// a game object.
	/// </summary>
	private static Actions.ActionManager GetActionManager(GameObject target)
	{
		Actions.ActionManager manager = target.GetComponent<Actions.ActionManager>();
		if (manager == null)
		{
			manager = target.AddComponent<Actions.ActionManager>();
		}
		return manager;
	}

	public List<T> GetObjects<T>(bool includeInactive = false) where T : Component
	{
		return ComponentExtensions.GetObjects<T>(this, includeInactive);
	}

	public virtual void WillDestroy()
	{
	}

	public virtual void Destroy()
	{
		foreach (MonoBehaviourEx behaviour in GetComponentsInChildren<MonoBehaviourEx>(true))
		{
			// The flag limits WillDestroy to one call per behaviour, even if Destroy runs again on
			// it or on an ancestor before Unity removes the object.
			if (!behaviour.m_willDestroySent)
			{
				behaviour.m_willDestroySent = true;
				behaviour.WillDestroy();
			}
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	public void Detach()
	{
		transform.parent = null;
	}
}
