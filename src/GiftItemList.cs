using UnityEngine;

public class GiftItemList : ItemData
{
    public int iInstanceID_ = 0;			//고유 인스턴스 ID
	public string sData_;					//돈 정보
	public int iSender_ = 0;				//보낸사람 ID
	public int iReceipient_ = 0;			//받는사람 ID
	public string sItemID_;					//아이템 ID
	public string sMessage_;				//메세지
	public bool bThanks_ = false;			//감사카드 여부
	public bool bChecked_ = false;			//확인여부
	public string sCheckedDate_;			//확인일자
	public string sSenderName_;				//보낸사람 이름
    public bool bRemoveGiftList_ = false;   //GiftList에서 삭제시킨다
    public Texture2D pPhoto_ = null;		//보낸사람 사진
    

    public GiftItemList()
    {
    }
    /// <summary>
    /// Copies every field except bRemoveGiftList_ and pPhoto_, so a copy starts with the flag false
    /// and no sender photo, whatever the source held.
    /// </summary>
    public GiftItemList(GiftItemList pG)
    {
    	iInstanceID_ = pG.iInstanceID_;
        sData_ = pG.sData_;
        iSender_ = pG.iSender_;
        iReceipient_ = pG.iReceipient_;
        sItemID_ = pG.sItemID_;
        sMessage_ = pG.sMessage_;
        bThanks_ = pG.bThanks_;
        bChecked_ = pG.bChecked_;
        sCheckedDate_ = pG.sCheckedDate_;
        sSenderName_ = pG.sSenderName_;
    }
}
