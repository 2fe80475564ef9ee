/*
 * An instant action that calls its function on its first Step and hands back the whole timeDelta.
 */
namespace Actions
{
	public class CallFunc : SingleAction
	{
		private System.Action m_function;

		public static CallFunc Create(System.Action function)
		{
			CallFunc callFunc = new CallFunc();
			callFunc.m_function = function;
			return callFunc;
		}

		public override float Step(float timeDelta)
		{
			m_isDone = true;
			m_function();
			return timeDelta;
		}
	}
}
