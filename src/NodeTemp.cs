using UnityEngine;

/// <summary>
/// NodeTemp is the node of LinkedQueueTemp: a Node that holds a RequestTemp.
/// </summary>
public class NodeTemp : Node
{
	public NodeTemp(RequestTemp pRequest) : base(pRequest)
	{
	}

	public new RequestTemp getData()
	{
		return (RequestTemp)base.getData();
	}
}
