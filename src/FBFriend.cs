/*
 * Holds one friend's id, nickname and photo URL, and downloads the photo on demand. load starts
 * one WWW request and registers the friend with FriendManager. update returns true while that
 * request is pending, and false once it has finished or when none exists. Until a texture arrives,
 * photo falls back to the manager's temporary picture.
 */
using UnityEngine;

public class FBFriend {
	
	public string					sID_;
	public string					sNickname_;
	public string					sPhoto_;

	public Texture2D				pPhoto_;
	
	bool							bRequested_ = false;
	WWW								pPhotoRequest_;
	
	public FBFriend( string sID, string sNickname, string sPhoto )
	{
		sID_		= sID;
		sNickname_	= sNickname;
		sPhoto_		= sPhoto;
	}
	
	public Texture2D photo {
		get { return pPhoto_ != null ? pPhoto_ : FriendManager.shared.pTempFriendPhoto_; }
	}
	
	public void		load()
	{
		if ( !bRequested_ && pPhoto_ == null )
		{
			bRequested_		= true;
			
			pPhotoRequest_	= new WWW( sPhoto_ );
		
			FriendManager.shared.addFBPhotoRequest( this );
		}
	}
	
	public bool		update()
	{
		if ( !bRequested_ || pPhotoRequest_ == null ) return false;
		
		if ( !pPhotoRequest_.isDone ) return true;
		
		// A failed or empty download leaves pPhoto_ null, and bRequested_ is reset below, so a
		// later load call starts a fresh request.
		if ( pPhotoRequest_.texture != null )
		{
			pPhoto_		= pPhotoRequest_.texture;
		}
		
		pPhotoRequest_.Dispose();
		pPhotoRequest_	= null;
		bRequested_		= false;
		
		return false;
	}
	
	public void		release()
	{
		
	}
}
