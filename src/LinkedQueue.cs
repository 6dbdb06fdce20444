using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// LinkedQueue stacks request and sends one by one.
/// </summary>
public class LinkedQueue
{
    /// <summary>
    /// The front is null exactly when the queue is empty. pRear_ is then null too.
    /// </summary>
    private Node pFront_;	// read data from front and then dequeue
    private Node pRear_;		// enqueue data to queue rear and then increase count

    private int iCount_;

    public LinkedQueue()
    {
    }

    public void enqueue(Node newNode)
    {
        // All access locks on the queue instance, so enqueue and dequeue from different threads do
        // not interleave.
        lock (this)
        {
            if (pFront_ == null)
            {
                pFront_ = newNode;
                pRear_ = newNode;

                ++iCount_;
            }
            else
            {
                pRear_.setNextNode(newNode);
                pRear_ = newNode;

                ++iCount_;
            }
        }
    }

    /// <summary>
    /// This must not be called on an empty queue, because deNode is dereferenced. It returns the
    /// new front, which is null once the last node is removed, not the removed node.
    /// </summary>
    public Node dequeue()
    {
        lock (this)
        {
			Node deNode = pFront_;
			
			// 현재 Queue에 한개의 Node만 존재할때
			if ((deNode.getNextNode()) == null)
			{
				pFront_ = null;
				pRear_= null;
			}
			else
			{
				pFront_ = pFront_.getNextNode();
			}
			
			--iCount_;
			
            return pFront_;
        }
    }

    public bool isEmpty()
    {
        lock (this)
        {   return pFront_ == null;     }
    }

    public int getSize()
    {
        lock (this)
        {   return iCount_;     }
    }

    public Node getFront()
    {
        lock (this)
        {   return pFront_;     }
    }
	
	public Node getRear()
    {
        lock (this)
        {   return pRear_;     }
    }
}
