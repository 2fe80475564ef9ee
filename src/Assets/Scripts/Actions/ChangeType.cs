/// <summary>
/// ChangeKey destroys itself when a StartToEnd run ends; cycled runs never end.
/// </summary>
public enum ChangeType
{
	None,             // it does not run
	StartToEnd,       // once, from the first key to the last
	StartToEndCycled  // from the first key to the last, over and over
}
