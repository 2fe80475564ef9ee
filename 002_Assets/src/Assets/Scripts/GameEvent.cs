using UnityEngine;

// Something that happened to a responder, passed to its handlers; a handler marks it processed.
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
