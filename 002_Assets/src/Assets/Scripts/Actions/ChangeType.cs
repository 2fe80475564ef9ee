// How a change (a sprite animation, a ChangeKey) runs through its keys.
public enum ChangeType
{
	None,             // it does not run
	StartToEnd,       // once, from the first key to the last
	StartToEndCycled  // from the first key to the last, over and over
}
