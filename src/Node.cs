using UnityEngine;

/// <summary>
/// Node is for node of LinkedList
/// </summary>
public class Node
{
	
	private Request		pRequest_;		// request info
  	/// <summary>
  	/// This is null for the last node in the queue.
  	/// </summary>
  	private Node		nextNode_;	// next node address
	
	public Node(Request pRequest)
	{
		pRequest_ = pRequest;
	}

    public Request getData()
    {
		return pRequest_;
	}
	
	public void setData(Request pRequest)
    {
		pRequest_ = pRequest;
	}

	public Node getNextNode()
    {
		return nextNode_;
	}
	
	public void setNextNode(Node nextNode)
    {
		nextNode_ = nextNode;
	}
}
