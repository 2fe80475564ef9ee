// Stand-in for the Unity engine: KeyCode, the keys the game and the player name (None: a typed character's key).
namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace,
		Return,
		Escape,
		BackQuote,
		R,
		Delete,
		KeypadEnter,
		F7,
		F9,
		F10,
		F11,
		LeftControl,
	}
}
