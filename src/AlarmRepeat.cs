/// <summary>
/// Local Notification Repeat Kind
/// </summary>
public class AlarmRepeat
{
	/// <summary>
	/// Repeat values passed through to the Android notification plugin.
	/// </summary>
	public const int None = 0;
	public const int Day = 1;
	public const int Week = 2;
}
