/// <summary>
/// Local Notification ID
/// </summary>
public class LocalNotificationID
{
	/// <summary>
	/// Fixed IDs, so scheduling the same ID again or cancelling it refers to the same reminder.
	/// </summary>
	public static int HPFull = 820912;
	public static int PlayGame = 820913;
	public static int RankingReset = 820914;
	public static int CompetitionStart = 820915;
}
