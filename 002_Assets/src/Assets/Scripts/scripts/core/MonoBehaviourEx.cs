using System;
using System.Collections.Generic;
using UnityEngine;

// The base of the game's behaviours: DoUpdate every frame unless frozen, timers, actions, child lookup and
// destruction with a WillDestroy notice. It declares no Awake, Start or OnDestroy: many subclasses declare
// their own (some private), and the engine calls the most-derived one by name.
public class MonoBehaviourEx : MonoBehaviour
{
	private bool m_frozen;
	private bool m_willDestroySent;

	// The engine's frame message; no subclass declares its own Update, they override DoUpdate.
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

	// A frozen behaviour gets no DoUpdate until it is unfrozen; freezing twice (or unfreezing twice) does nothing.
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

	// A Timer component on this object that calls back after the given seconds (every that many seconds if it repeats).
	public Timer AddTimer(float seconds, Action<Timer> onFire, bool repeat = false)
	{
		Timer timer = gameObject.AddComponent<Timer>();
		timer.Init(seconds, onFire, repeat);
		return timer;
	}

	// The ActionManager that runs this object's actions, added the first time it is needed.
	public Actions.ActionManager actionManager
	{
		get { return GetActionManager(gameObject); }
	}

	public void RunAction(Actions.SingleAction action)
	{
		RunAction(action, gameObject);
	}

	// Runs the action on another object (its own ActionManager changes it).
	public void RunAction(Actions.SingleAction action, GameObject target)
	{
		GetActionManager(target).AddAction(action);
	}

	private static Actions.ActionManager GetActionManager(GameObject target)
	{
		Actions.ActionManager manager = target.GetComponent<Actions.ActionManager>();
		if (manager == null)
		{
			manager = target.AddComponent<Actions.ActionManager>();
		}
		return manager;
	}

	// The components of type T on the objects below this one (not on this object itself).
	public List<T> GetObjects<T>(bool includeInactive = false) where T : Component
	{
		return ComponentExtensions.GetObjects<T>(this, includeInactive);
	}

	// Called once on every behaviour of an object and of the objects below it just before Destroy() destroys them;
	// a behaviour that wants to outlive its parent (a sound fading out) detaches itself here.
	public virtual void WillDestroy()
	{
	}

	// Destroys this object and the objects below it, after telling each of their behaviours with WillDestroy.
	public virtual void Destroy()
	{
		foreach (MonoBehaviourEx behaviour in GetComponentsInChildren<MonoBehaviourEx>(true))
		{
			if (!behaviour.m_willDestroySent)
			{
				behaviour.m_willDestroySent = true;
				behaviour.WillDestroy();
			}
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	// Takes this object out of its parent, keeping where it is in the world.
	public void Detach()
	{
		transform.parent = null;
	}
}
