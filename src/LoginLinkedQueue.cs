/// <summary>
/// A first-in, first-out chain of LoginNode items, with every member locking on the queue instance
/// so calls from different threads never interleave: enqueue links a node after the rear, dequeue
/// advances the front, and a separate counter tracks the size.
/// </summary>
public class LoginLinkedQueue
{
	private LoginNode pFront_;
	
	private LoginNode pRear_;

	private int iCount_;
	
	public void enqueue (LoginNode newNode)
	{
		lock (this) {
			if (pFront_ == null) {
				pFront_ = newNode;
				pRear_ = newNode;
				iCount_ ++;
			}
			else {
				pRear_.setNextNode(newNode);
				pRear_ = newNode;
				iCount_ ++;
			}
		}
	}
	
	/// <summary>
	/// Moves the front one node ahead and returns the node that is now at the front, which is null
	/// once the last node has left; the count drops by one.
	/// </summary>
	public LoginNode dequeue ()
	{
		lock (this) {
			LoginNode node = pFront_;
			if (node.getNextNode () == null) 
			{
				pFront_ = null;
				pRear_ = null;
			}
			else {
				pFront_ = pFront_.getNextNode ();
			}
			
			iCount_ --;
			return pFront_;
		}
	}
	
	public bool isEmpty ()
	{
		lock (this) {
			return (pFront_ == null);
		}
	}
	
	public int getSize ()
	{
		lock (this) {
			return iCount_;
		}
	}
	
	public LoginNode getFront ()
	{
		lock (this) {
			return pFront_;
		}
	}
	
	public LoginNode getRear ()
	{
		lock (this) {
			return pRear_;
		}
	}
}
