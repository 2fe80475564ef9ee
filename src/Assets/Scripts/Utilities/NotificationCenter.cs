/*
 * A static name-to-observers registry: observers are added per notification name, and Post calls
 * each one registered under that name, in the order added, with a Notification holding only the
 * sender.
 */
using System;
using System.Collections.Generic;

public static class NotificationCenter
{
	private static Dictionary<string, List<Action<Notification>>> s_observers = new Dictionary<string, List<Action<Notification>>>();

	public static void AddObserver(string name, Action<Notification> observer)
	{
		List<Action<Notification>> observers;
		if (!s_observers.TryGetValue(name, out observers))
		{
			observers = new List<Action<Notification>>();
			s_observers.Add(name, observers);
		}
		// Duplicates are allowed; the same observer then runs twice.
		observers.Add(observer);
	}

	public static void RemoveObserver(Action<Notification> observer)
	{
		foreach (List<Action<Notification>> observers in s_observers.Values)
		{
			// Removes the observer from every name, matching by delegate equality.
			observers.RemoveAll(delegate(Action<Notification> o) { return o.Equals(observer); });
		}
	}

	public static void RemoveAllObserversByNotifiName(string name)
	{
		s_observers.Remove(name);
	}

	public static void Post(string name, object sender, object data = null)
	{
		List<Action<Notification>> observers;
		if (!s_observers.TryGetValue(name, out observers))
		{
			// Posting a name nobody registered does nothing.
			return;
		}
		Notification notification = new Notification(sender);
		// A handler may add or remove observers.
		foreach (Action<Notification> observer in observers.ToArray())
		{
			observer(notification);
		}
	}
}
