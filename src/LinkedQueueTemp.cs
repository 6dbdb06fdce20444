using UnityEngine;

/// <summary>
/// LinkedQueueTemp is the mirror of RequestManager's LinkedQueue, in the same order, that is saved
/// to disk: a LinkedQueue of NodeTemp.
/// </summary>
public class LinkedQueueTemp : LinkedQueue
{
	public new NodeTemp getFront()
	{
		return (NodeTemp)base.getFront();
	}
}
