namespace Actions
{
	// Fades the target's GameElement in to full opacity.
	public class FadeIn : FadeTo
	{
		public static FadeIn Create(float duration)
		{
			FadeIn fade = new FadeIn();
			fade.m_duration = duration;
			fade.m_toOpacity = 1f;
			return fade;
		}
	}
}
