// What NotificationCenter hands to the observers of a name: the name, who posted it and what came with it.
public class Notification
{
	private string m_name;
	private object m_sender;
	private object m_data;

	public Notification(string name, object sender, object data)
	{
		m_name = name;
		m_sender = sender;
		m_data = data;
	}

	public string name
	{
		get {return m_name;}
	}

	public object sender
	{
		get {return m_sender;}
	}

	public object data
	{
		get {return m_data;}
	}
}
