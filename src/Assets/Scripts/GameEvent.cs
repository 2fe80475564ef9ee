/*
 * Holds the responder an event came from and whether the event has been marked processed.
 */
using UnityEngine;

public class GameEvent
{
	private MouseResponder m_author;
	private bool m_processed;

	public MouseResponder author
	{
		get { return m_author; }
	}

	public bool processed
	{
		get { return m_processed; }
		set { m_processed = value; }
	}
}
