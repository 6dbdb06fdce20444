/*
 * Sorts decoration data for shop lists: new items first, then discounted items before full-price
 * ones, then by ascending minimum player level. Items equal on all three compare as 0.
 */
using System.Collections;

public class DecoDataSort : IComparer
{
	int IComparer.Compare( object pDataA , object pDataB )
	{
		DecoData dataA_ = (DecoData)pDataA;
		DecoData dataB_ = (DecoData)pDataB;

		if( dataA_.bIsNew_ == false && dataB_.bIsNew_ == true )
			return 1;

		if( dataA_.bIsNew_ == true && dataB_.bIsNew_ == false )
			return -1;		
		
		if(dataA_.bDiscount_ == false && dataB_.bDiscount_== true )
			return 1;

		if( dataA_.bDiscount_ == true && dataB_.bDiscount_ == false )
			return -1;
		
		// For example, levels 5 and 3 return 1, so the level-3 item comes first.
		if (dataA_.iMinPlayerLevel_ > dataB_.iMinPlayerLevel_) {
			return 1;
		} else if (dataA_.iMinPlayerLevel_ < dataB_.iMinPlayerLevel_) {
			return -1;
		} else {
			return 0;
		}
	}
}
