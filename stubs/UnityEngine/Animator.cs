// Stand-in for the Unity engine: UnityEngine.Animator (parameter values kept, nothing animated).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			m_bools[name] = value;
		}
	}
}
