/*
 * Draws a slower star that drifts outward from a given start point and fades in and out with
 * distance instead of running off the screen. It reuses EffectStar's fields and its two-entry
 * trail. update sets fAlpha_ from the distance travelled and returns false past 310 units. Draw
 * scales each layer's alpha by fAlpha_.
 */
using UnityEngine;

public class FocusStar : EffectStar
{
	public Vector2 vStart_			= new Vector2();
    public float fAlpha_            = 0f;


	public FocusStar(Vector2 vStart, float fAngle)
    {
        float fRadian = 0.01745329f * fAngle; // angle to radian        
        vDir_ = new Vector2(Mathf.Cos(fRadian), Mathf.Sin(fRadian));

		vStart_ = vStart;
		vCenter_ = vStart;
		
		vCenter_.x += vDir_.x * Random.Range(0, Screen.width * 0.1f);
        vCenter_.y += vDir_.y * Random.Range(0, Screen.height * 0.1f);

        bLarge_ = ((Random.Range(0, 2) == 0) ? true : false);
        fSpeed_ = Random.Range(100f, 200f);  

        if (bLarge_)
        {   cRect_ = new Rect(vCenter_.x - 62f, vCenter_.y - 62f, 124f, 124f);    }
        else
        {   cRect_ = new Rect(vCenter_.x - 39f, vCenter_.y - 39f, 78f, 78f);      }   
    }


	public override bool update()
    {
		vCenter_ += (vDir_ * fSpeed_ * Time.deltaTime);
        cRect_.x = vCenter_.x - cRect_.width / 2;
        cRect_.y = vCenter_.y - cRect_.height / 2;
		
		
		// 안보일때까지 멀어지면 리턴
		float fDist = (vCenter_ - vStart_).magnitude;
		// Past 310 units from vStart_ the star ends. Between 300 and 310 it is already fully
		// transparent.
		if (fDist > 310)
		{	return false;	}
		
		// Fades in over the first 200 units and out over the next 100: a distance of 100 gives
		// 0.5, 200 gives 1, 250 gives 0.5, and 300 or more gives 0.
		if (fDist < 200)
		{	fAlpha_ = fDist * 0.005f;	}
		else if (fDist >= 200)
		{	fAlpha_ = 1f - (fDist - 200) * 0.01f;
			fAlpha_ = Mathf.Clamp01(fAlpha_);
		}
		
        fTime_ += Time.deltaTime;
        if (fTime_ > 0.1f)
        {
            fTime_ = 0f;
            pRects_.Insert(0, cRect_);

            if (pRects_.Count > 2)
            {   pRects_.RemoveRange(2, pRects_.Count - 2);  }
        }
        
		
        return true;
    }


    public override void Draw()
    {
        Texture2D pTex = null;
        if (bLarge_)
        {   pTex = QuestManager.shared.pEffectStarL_;   }
        else
        {   pTex = QuestManager.shared.pEffectStarS_;   }

        if (pRects_.Count >= 2)
        {
            GUI.color = new Color(1f, 1f, 1f, 0.2f * fAlpha_);
            UISprite.Draw((Rect) pRects_[1], 8, 2, 1, 2, pTex);
        }

        if (pRects_.Count >= 1)
        {
            GUI.color = new Color(1f, 1f, 1f, 0.4f * fAlpha_);
            UISprite.Draw((Rect) pRects_[0], 8, 2, 1, 2, pTex);
        }

        GUI.color = new Color(1f, 1f, 1f, 1f * fAlpha_);
        UISprite.Draw(cRect_, 8, 2, 1, 2, pTex);

        // Restores opaque white so later GUI drawing is not faded.
        GUI.color = new Color(1f, 1f, 1f, 1f);
    }
}
