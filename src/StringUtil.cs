/*
 * Tests characters for Hangul. IsHangeul checks the precomposed syllable block, and the other
 * three compare a string against the tables of initial, medial and final jamo.
 */
using System;

class StringUtil
{
	static
		string[] sChosungs = {
							 "ㄱ", "ㄲ", "ㄴ", "ㄷ", "ㄸ", 
							 "ㄹ", "ㅁ", "ㅂ", "ㅃ", "ㅅ", 
							 "ㅆ", "ㅇ", "ㅈ", "ㅉ", "ㅊ", 
							 "ㅋ", "ㅌ", "ㅍ", "ㅎ" 
							 };
	static 
		string[] sJungSungs = {  
							  "ㅏ", "ㅐ", "ㅑ", "ㅒ", "ㅓ", 
							  "ㅔ", "ㅕ", "ㅖ", "ㅗ", "ㅘ", 
							  "ㅙ", "ㅚ", "ㅛ", "ㅜ", "ㅝ", 
							  "ㅞ", "ㅟ", "ㅠ", "ㅡ", "ㅢ", "ㅣ" };
	static 
		string[] sJongSungs = {  
							  "", "ㄱ", "ㄲ", "ㄳ", "ㄴ", 
							  "ㄵ", "ㄶ", "ㄷ", "ㄹ", "ㄺ", 
							  "ㄻ", "ㄼ", "ㄽ", "ㄾ", "ㄿ", 
							  "ㅀ", "ㅁ", "ㅂ", "ㅄ", "ㅅ", 
							  "ㅆ", "ㅇ", "ㅈ", "ㅊ", "ㅋ", 
							  "ㅌ", "ㅍ", "ㅎ"};
	
	static
		int iUnicodeHangeulStart_ = 0xAC00;
	static
		int iNumChosungs_ = 19;
	static 
		int iNumJungsungs_ = 21;
	static
		int iNumJongsungs_ = 28;
	/// <summary>
	/// 19 × 21 × 28 gives 11172 syllables, so IsHangeul accepts code points 0xAC00 through 0xD7A3.
	/// </summary>
	static 
		int iNumHangeuls_ = iNumChosungs_ * iNumJungsungs_ * iNumJongsungs_;
	
	public static bool IsHangeul(System.Char iChar)
	{
		return (iUnicodeHangeulStart_ <= iChar && iChar < iUnicodeHangeulStart_ + iNumHangeuls_);
	}
	
	/// <summary>
	/// Uses whole-string equality, so only a single-jamo string can match.
	/// </summary>
	public static bool IsChosung(string sChar)
	{
		foreach (string cur_ in sChosungs)
		{
			if ( sChar == cur_ )
				return true;
		}
		return false;
	}
	
	public static bool IsJungsung(string sChar)
	{
		foreach (string cur_ in sJungSungs)
		{
			if ( sChar == cur_ )
				return true;
		}
		return false;
	}
	
	public static bool IsJongsung(string sChar)
	{
		foreach (string cur_ in sJongSungs)
		{
			if ( sChar == cur_ )
				return true;
		}
		return false;
	}
}
