using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Food data sort.
/// </summary>
public class FoodDataSort : IComparer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="FoodDataSort"/> class.
	/// </summary>
	public FoodDataSort()
	{
	}
	
	/// <summary>
	/// Ordering: new items first, then discounted ones, then ascending iID_. Both arguments must be
	/// FoodData or the cast throws.
	/// </summary>
	int IComparer.Compare( Object pDataA, Object pDataB )
	{
		FoodData pA = (FoodData)pDataA;
		FoodData pB = (FoodData)pDataB;
		
		if(!pA.bIsNew_ && pB.bIsNew_)
		{
			return 1;
		}
		else if(pA.bIsNew_ && !pB.bIsNew_)
		{
			return -1;
		}
		else if(!pA.bDiscount_ && pB.bDiscount_)
		{
			return 1;
		}
		else if(pA.bDiscount_ && !pB.bDiscount_)
		{
			return -1;
		}
		else if(pA.iID_ > pB.iID_)
		{
			return 1;
		}
		else if(pA.iID_ < pB.iID_)
		{
			return -1;
		}		
		// Equal only when both flags match and the IDs are the same.
		return 0;
	}
}
