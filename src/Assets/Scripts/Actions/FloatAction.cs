/*
 * Animates a public float property, looked up by name through reflection, from m_from to m_to on
 * the given object. It does this independently of the target it is started on.
 */
using System.Reflection;

namespace Actions
{
	public class FloatAction : ActionInterval
	{
		private object m_object;
		private PropertyInfo m_property;
		private float m_from;
		private float m_to;

		public static FloatAction Create(string property, object obj, float duration, float from, float to)
		{
			FloatAction action = new FloatAction();
			action.m_object = obj;
			// An unknown property name leaves m_property null, and Update then throws.
			action.m_property = obj.GetType().GetProperty(property);
			action.m_duration = duration;
			action.m_from = from;
			action.m_to = to;
			return action;
		}

		protected override void Update(float progress)
		{
			m_property.SetValue(m_object, m_from + (m_to - m_from) * progress, null);
		}
	}
}
