/*
 * A touch marker that grows from nothing and fades out; InteractionManager updates it each frame
 * and removes it once update returns false.
 */
using UnityEngine;
public class TouchEffect {
    private Vector2 vPosition_;
    private float fScale_;
    private float fAlpha_;
    private Vector2 vSize_ = new Vector2(40, 40);
    private Vector2 vDrawSize_;
    public TouchEffect(Vector2 vPos) {
        vPosition_ = vPos;
        // Flips input's bottom-left origin to GUI's top-left origin.
        vPosition_.y = Screen.height - vPosition_.y;
        fAlpha_ = 1.0f;
        vSize_ = GUIManager.GetPosition(vSize_);
        vDrawSize_ = vSize_;
    }
    public bool update() {
        // Eases alpha toward 0 and scale toward 3; at 60 fps alpha shrinks by about 5% a frame, so
        // it fades below 0.01 in about 1.5 s.
        fAlpha_ += (0-fAlpha_) * Time.deltaTime * 3;
        fScale_ += (3-fScale_) * Time.deltaTime * 2;
        vDrawSize_ = vSize_ * fScale_;
        return fAlpha_ > 0.01f;
    }
    public void draw() {
        GUI.color = new Color(1.0f, 1.0f, 1.0f, fAlpha_);
        GUI.DrawTexture(new Rect(
            vPosition_.x - vDrawSize_.x * 0.5f, 
            vPosition_.y - vDrawSize_.y * 0.5f, 
            vDrawSize_.x, vDrawSize_.y),
            InteractionManager.shared.pTouchEffectTex_);
        // Restores opaque white so later GUI drawing is not tinted.
        GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
}
