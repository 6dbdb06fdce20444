/*
 * Two fixed integer IDs for local notifications, 1000 and 1001.
 */
using UnityEngine;

public class NotificationID
{
	public static int iPlayAquaring = 1000;
	public static int iCleanDeco = 1001;
}
