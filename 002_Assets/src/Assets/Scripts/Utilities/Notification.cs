// What NotificationCenter hands to the observers of a name: who posted it.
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
