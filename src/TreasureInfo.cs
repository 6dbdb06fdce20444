public class TreasureInfo {
	/// <summary>
	/// Type of treasure.
	/// </summary>
	public FishTresure iType_;
	/// <summary>
	/// Amount of treasure.
	/// </summary>
	public int iAmount_;
	/// <summary>
	/// Stores kind and amount exactly as given; amount is never range-checked.
	/// </summary>
	public TreasureInfo( FishTresure iType, int iAmount ) {
		iType_ = iType;
		iAmount_ = iAmount;
	}
}
