// Own class the first commit uses and lacks (ProductShow passes GeneralHint.YESONLY as the ID of
// MasterControl.OpenHint(string, int)).
public static class GeneralHint
{
	/// <summary>
	/// OpenHint ID 1: the hint text looked up by key, in the warning window that stays until its
	/// one button closes it (ID 0 is the hint that hides itself after 3 s).
	/// </summary>
	public const int YESONLY = 1;
}
