/// <summary>
/// Holds one LoginRequest and a link to the following node, forming the chain that LoginLinkedQueue
/// walks from front to rear.
/// </summary>
public class LoginNode
{
	private LoginRequest pRequest_;
	
	private LoginNode nextNode_;
	
	public LoginNode (LoginRequest pRequest)
	{
		pRequest_ = pRequest;
	}
	
	public LoginRequest getData ()
	{
		return pRequest_;
	}
	
	public void setData (LoginRequest pRequest)
	{
		pRequest_ = pRequest;
	}
	
	public LoginNode getNextNode ()
	{
		return nextNode_;
	}
	
	public void setNextNode (LoginNode nextNode)
	{
		nextNode_ = nextNode;
	}
}
