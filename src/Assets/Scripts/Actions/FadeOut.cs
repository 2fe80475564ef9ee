/*
 * A FadeTo whose target opacity is fixed at 0.
 */
namespace Actions
{
	public class FadeOut : FadeTo
	{
		public static FadeOut Create(float duration)
		{
			FadeOut fade = new FadeOut();
			fade.m_duration = duration;
			fade.m_toOpacity = 0f;
			return fade;
		}
	}
}
