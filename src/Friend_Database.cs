using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 플레이어 ID, 네임, 친구 리스트 등 Social 기본 정보를 관리하는 Class.
/// </summary>
///

public class Friend_Database
{
	private string cUserID_; // 유저 ID

	private string cUserName_; // 유저 NickName

	private string cUserIcon_;

    private string cUserLastLogin_;

    private string cUserEmail_;

    public string sImageHash_;

	public Texture2D pTexture;

	private int iUserLevel_; // 유저 Level

	private List<Friend_Database> cUserFriendList_; // 유저가 등록한 친구 리스트

    public List<Friend_Database> cUserFriendAddMeList_; // 유저를 친구추가한 리스트

	private List<Friend_Database> cUserViewFriendList_; // 배틀할 상대방 보여지는 리스트

	private bool isPlayingThisGame;

    private bool isYourFriend_;

    /// <summary>
    /// Every list starts empty rather than null, so callers can add to, remove from or iterate a
    /// new profile without checks.
    /// </summary>
    public Friend_Database()
    { 
        // ID and name start as the same placeholder text until setUserID and setUserName replace
        // them.
        cUserID_ = "BEEDRILLASDFABCD";
        cUserName_ = "BEEDRILLASDFABCD";
        cUserEmail_ = "player@mail.example";
        cUserFriendList_ = new List<Friend_Database>();
        cUserViewFriendList_ = new List<Friend_Database>();
        cUserFriendAddMeList_ = new List<Friend_Database>();
        isYourFriend_ = false;

        iUserLevel_ = 0;
        isPlayingThisGame = false;
    }

    // 이메일 세팅
    public void setUserEmail( string a )
    {
        cUserEmail_ = a;
    }

    // 이메일 반환
    public string getUserEmail()
    {
        return cUserEmail_;
    }

    // 내 친구 확인
    public void setIsYourFriend(bool a)
    {
        isYourFriend_ = a;
    }

    // 내 친구 확인
    public bool getIsYourFriend()
    {
        return isYourFriend_;
    }

    // 유저 Icon 설정

    public void setUserIcon(string icon)
    {
        cUserIcon_ = icon;
    }

    // 유저 Icon 반환

    public string getUserIcon()
    {
        return cUserIcon_;
    }

    // 마지막 로그인 일 

    public void setUserLastLogin(string c)
    { 
        cUserLastLogin_ = c;
    }

    // 마지막 로그인 반환
    public string getUserLastLogin()
    { 
        return cUserLastLogin_;
    }

    // 유저가 현재 동시접속 중인지? true : 접속중.

    public void setIsPlayingThisGame(bool t)
    {
        isPlayingThisGame = t;
    }

    // 유저 ID 설정
	public void setUserID(string id)
	{
		cUserID_ = id;
	}

    // 유저 Level 설정
	public void setUserLevel(int level)
	{
		iUserLevel_ = level;
	}

    // 유저 Name 설정
	public void setUserName(string name)
	{
		cUserName_ = name;
	}
	
	// 친구 리스트에 친구 추가
	public void addUserFriendList(Friend_Database input)
	{
		cUserFriendList_.Add(input);
	}

    // 나를 친구 추가한 유저 설정
    public void addUserFriendAddMeList(Friend_Database input)
    { 
        cUserFriendAddMeList_.Add(input);
    }

    // 친구 리스트에서 친구 삭제
    public void deleteUserFriendList(Friend_Database input)
    {
        // Remove drops only the first match by reference, and does nothing if the entry is absent;
        // the add methods allow duplicates.
        cUserFriendList_.Remove(input);
    }

    // 나를 친구추가한 유저 삭제
    public void deleteUserFriendAddMeList(Friend_Database input)
    { 
        cUserFriendAddMeList_.Remove(input);   
    }

    // 클라이언트에 보이는 유저 리스트 반환
	public List<Friend_Database> getUserViewFriendList()
	{
		// Returns the live list, so changes made by the caller alter this profile's view list
		// directly.
		return cUserViewFriendList_;
	}

    // 보이는 유저 리스트의 마지막에 유저를 추가한다.
	public void addUserViewFriendListLast(Friend_Database input)
	{
		cUserViewFriendList_.Add(input);
	}

    // 보이는 유저 리스트의 처음에 유저를 추가한다.
	public void addUserViewFriendListFront(Friend_Database input)
	{
		cUserViewFriendList_.Insert(0, input);
	}

    // 보이는 유저 리스트의 마지막의 유저를 삭제한다.
	public void deleteUserFriendListLast()
	{
		// The count check makes removal from an empty view list a no-op instead of throwing.
		if ( cUserViewFriendList_.Count != 0 )
		cUserViewFriendList_.RemoveAt( cUserViewFriendList_.Count-1 );

	}

    // 보이는 유저 리스트의 처음의 유저를 삭제한다.
	public void deleteUserFriendListFront()
	{
		// As with the last-entry removal, an empty list is left unchanged.
		if( cUserViewFriendList_.Count != 0 )
		cUserViewFriendList_.RemoveAt(0);

	}
	
	// 반환

	public string getUserID() {
		return cUserID_;
	}
	public string getUserName() {
		return cUserName_;
	}

	public List<Friend_Database> getUserFriendList() {
		return cUserFriendList_;
	}

    public List<Friend_Database> getUserFriendAddMeList()
    {
        return cUserFriendAddMeList_;
    }

    /// <summary>
    /// Compares each friend's string ID with the decimal text of iID, so 42 matches only "42", not
    /// "042"; returns null when no friend matches.
    /// </summary>
    public string getNickNameByID(int iID)
    {
        foreach (Friend_Database time in cUserFriendList_)
        {
            if (time.cUserID_ == iID.ToString()) return time.cUserName_;
        }
        return null;
    }

	public int getUserLevel()
	{
		return iUserLevel_;
	}

	public bool getIsPlayingThisGame()
	{
		return isPlayingThisGame;
	}
}
