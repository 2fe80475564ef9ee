/// <summary>
/// Immutable holder for the object that posted a notification.
/// </summary>
public class Notification
{
	private object m_sender;

	public Notification(object sender)
	{
		m_sender = sender;
	}

	public object sender
	{
		get {return m_sender;}
	}
}
