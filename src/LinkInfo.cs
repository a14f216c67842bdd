/// <summary>
/// What a password dialog is opened for.
/// </summary>
public enum LinkStatus
{
	Change,
	Opening,
	New,
}

/// <summary>
/// An entry of TempFileTracker: the id of a kept password that is cleared when its time has come.
/// </summary>
public sealed class LinkInfo
{
	public string Id;
}
