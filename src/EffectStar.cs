/*
 * Draws a star that flies straight out from near the screen centre and leaves a two-image trail.
 * The constructor picks its direction, start offset, size and speed. update moves it each frame
 * and returns false once it is off-screen. Draw renders the stored trail rects more faintly than
 * the star itself.
 */
using UnityEngine;
using System.Collections;

public class EffectStar
{   
    public Rect     cRect_          = new Rect();
    public Vector2  vCenter_        = new Vector2();
    public Vector2  vDir_           = new Vector2();

    public float    fSpeed_         = 0f;
    public bool     bLarge_         = false;

    public float    fTime_          = 0f;

    /// <summary>
    /// Holds up to two earlier copies of cRect_, newest at index 0. Rect is a struct, so each entry
    /// is a snapshot.
    /// </summary>
    public ArrayList pRects_        = new ArrayList();

    
    public EffectStar()
    {
    }

    public EffectStar(float fAngle)
    {
        // For example, 90 degrees gives a direction of about (0, 1).
        float fRadian = 0.01745329f * fAngle; // angle to radian
        vDir_ = new Vector2(Mathf.Cos(fRadian), Mathf.Sin(fRadian));
        vCenter_ = new Vector2(Screen.width / 2, Screen.height / 2);
        vCenter_.x += vDir_.x * Random.Range(0, Screen.width * 0.1f);
        vCenter_.y += vDir_.y * Random.Range(0, Screen.height * 0.1f);

        // Integer Range excludes 2, so large (124 px) and small (78 px) are equally likely.
        bLarge_ = ((Random.Range(0, 2) == 0) ? true : false);
        fSpeed_ = Random.Range(400f, 700f);

        if (bLarge_)
        {   cRect_ = new Rect(vCenter_.x - 62f, vCenter_.y - 62f, 124f, 124f);    }
        else
        {   cRect_ = new Rect(vCenter_.x - 39f, vCenter_.y - 39f, 78f, 78f);      }
    }


    public virtual bool update()
    {
        vCenter_ += (vDir_ * fSpeed_ * Time.deltaTime);        
        cRect_.x = vCenter_.x - cRect_.width / 2;
        cRect_.y = vCenter_.y - cRect_.height / 2;

        // Returns false only once the rect is wholly outside the screen, e.g. a 78-wide rect at x
        // = -79.
        if (cRect_.x > Screen.width || cRect_.x < (0f - cRect_.width) || cRect_.y > Screen.height || cRect_.y < (0f - cRect_.height))
        {   return false;   }

        
        fTime_ += Time.deltaTime;
        // Every 0.1 s a snapshot is pushed to the front and the list is trimmed to two, so the
        // trail lags behind the star.
        if (fTime_ > 0.1f)
        {
            fTime_ = 0f;
            pRects_.Insert(0, cRect_);
            
            if (pRects_.Count > 2)
            {   pRects_.RemoveRange(2, pRects_.Count - 2);  }
        }
        

        return true;
    }


    //////////////////////////////////////////////////////////////////
    // draw
    //////////////////////////////////////////////////////////////////

    public virtual void Draw()
    {
        Texture2D pTex = null;
        if (bLarge_)
        {   pTex = QuestManager.shared.pEffectStarL_;   }
        else
        {   pTex = QuestManager.shared.pEffectStarS_;   }


        // The oldest image is drawn first at alpha 0.2, then the newer one at 0.4, so the opaque
        // current sprite lands on top.
        if (pRects_.Count >= 2)
        {
            GUI.color = new Color(1f, 1f, 1f, 0.2f);
            UISprite.Draw((Rect) pRects_[1], 8, 2, 1, 2, pTex);
        }

        if (pRects_.Count >= 1)
        {
            GUI.color = new Color(1f, 1f, 1f, 0.4f);
            UISprite.Draw((Rect) pRects_[0], 8, 2, 1, 2, pTex);
        }

        GUI.color = new Color(1f, 1f, 1f, 1f);
        UISprite.Draw(cRect_, 8, 2, 1, 2, pTex);
    }
}
