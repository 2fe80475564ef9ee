// Stand-in for the Unity engine: MonoBehaviour (scripts: coroutines, Invoke) and the things a coroutine may yield.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		// Runs the routine at once up to its first yield; it goes on in later frames (see Engine.Frame).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (m_destroyed || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine: " + name + " is inactive");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.m_routine == routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		// Calls the named method (no arguments, any visibility) after `time` seconds of game time.
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal object m_waitFor;
		internal float m_resumeTime;
		internal int m_lastStepFrame;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// What a level load or an unload of assets returns.
	public class AsyncOperation : YieldInstruction
	{
	}
}
