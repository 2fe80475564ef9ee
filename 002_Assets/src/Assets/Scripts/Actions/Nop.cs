namespace Actions
{
	// Does nothing for the given time: a pause inside a Sequence.
	public class Nop : ActionInterval
	{
		public static Nop Create(float duration)
		{
			Nop nop = new Nop();
			nop.m_duration = duration;
			return nop;
		}
	}
}
