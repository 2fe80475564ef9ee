/// <summary>
/// Defaults for a new profile. Profile.Load also uses the int ones when their attributes are
/// missing.
/// </summary>
public class ProfileOptions
{
	public float soundVolume = 1f;
	public float musicVolume = 1f;
	public float voiceVolume = 1f;
	public float interNoiseVolume = 1f;
	public bool fullScreen = true;
	public bool customCursor = true;

	// -1 until the player chooses one in the mode select: 0 very casual (GameType.Easy), 1 casual, 2 hard.
	public int gameType = -1;

	public int hintTime = 30;
	public int skipTime = 70;

	public bool showTips = true;
	public bool showHint = true;
	public bool showSkip = true;
	public bool showSparkles = true;
	public bool showZones = true;
	public bool showCursors = true;
	public bool showTutorial = true;
}
