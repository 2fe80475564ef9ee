/*
 * An interval action that only waits out its duration.
 */
namespace Actions
{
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
