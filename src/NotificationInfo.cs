/// <summary>
/// Holds a notification's ID, badge count and content text together.
/// </summary>
public class NotificationInfo
{
	public int iID_;
	public int iBadge_;
	public string sContent_;

	public NotificationInfo(int iID, int iBadge, string sContent)
	{
		iID_ = iID;
		iBadge_ = iBadge;
		sContent_ = sContent;
	}
}
