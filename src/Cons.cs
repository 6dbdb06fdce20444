/// <summary>
/// Each code tags which request a callback answers, so values must stay distinct. They are static
/// fields rather than const, so a switch cannot use them as case labels and code may reassign them.
/// </summary>
public class Cons {


	/// <summary>
	/// /tstore의 return type
	/// </summary>
	public static int TSTORE_RETURN_TYPE				= 100;

	/// <summary>
	/// 친구의 사진을 요청했을 경우
	/// </summary>
	public static int GET_FRIEND_PHOTO_RETURN_TYPE 		= 11;

	/// <summary>
	/// 이미지 크롭의 경우 리턴 타입
	/// </summary>
	public static int IMAGE_CROP_RETURN_TYPE 			= 10;

	/// <summary>
	/// 선물 포스팅 삭제 하는 경우 리턴 타입
	/// </summary>
	public static int REMOVE_GIFT_POST_RETURN_TYPE  	= 8;

	/// <summary>
	/// 선물 포스팅 리스트 요청하는 경우 리턴 타입
	/// </summary>
	public static int CHECK_GIFT_POST_LIST_RETURN_TYPE 	= 7;

	/// <summary>
	/// 선물 아이템 삭제 하는 경우 리턴 타입
	/// </summary>
	public static int REMOVE_GIFT_ITEM_RETURN_TYPE 		= 5;

	/// <summary>
	/// 선물 아이템 리스트 요청 하는 경우 리턴 타입
	/// </summary>
	public static int CHECK_GIFT_ITEM_LIST_RETURN_TYPE 	= 4;

	/// <summary>
	/// 서버에 메세지 삭제 요청하는 경우 리턴 타입
	/// </summary>
	public static int REMOVE_GIFT_MESSAGE_RETURN_TYPE	= 12;
}
