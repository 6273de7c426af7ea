/*
 * Plays a stamp effect on a UI2DSprite on the same object: the uniform X/Y scale and the alpha
 * both move from their from values to their to values over the inherited duration, easing in by
 * squaring progress. Reset shows the starting scale and alpha. StartPlaying caches the transform,
 * scale, sprite and color, and Update writes them back each frame. On completion the optional
 * sound plays, then onComplete runs.
 */
using UnityEngine;

public class ResultSceneStampAnimator : ResultSceneAnimator {
    
    public float            fromA;
    public float            toA;
    public float            fromScale;
    public float            toScale;
    public AudioClip        sfxClip;
    
    private Transform       targetTransform;
    private Vector3         localScale;
    
    private UI2DSprite      sprite;
    private Color           color;
    
    public System.Action    onComplete;
    
    protected override void StartPlaying() {
        this.targetTransform        = this.transform;
        this.localScale             = this.targetTransform.localScale;
        this.sprite                 = this.GetComponent<UI2DSprite>();
        // Only alpha is animated, so the RGB values captured here are written back every frame and
        // override any color changes made elsewhere during play.
        this.color                  = this.sprite.color;
        base.StartPlaying();
    }
    
    public override void Reset() {
        this.targetTransform        = this.transform;
        this.localScale             = this.targetTransform.localScale;
        
        this.localScale.x           = fromScale;
        this.localScale.y           = fromScale;
        
        this.targetTransform.localScale = this.localScale;
        
        this.sprite                 = this.GetComponent<UI2DSprite>();
        this.color                  = this.sprite.color;
        this.color.a                = fromA;
        this.sprite.color           = this.color;
        
        base.Reset();
    }
    
    void Update() {
        if (this.playing == false) {
            return;
        }
        
        this.elapsedTime += Time.deltaTime;
        
        // 経過時間割合
        float progress = this.elapsedTime / this.duration;
        
        if (progress >= 1.0f) {
            progress       = 1.0f;
            this.playing   = false;
            
            // The sound and the callback fire once, on the frame the duration is reached, before
            // the final scale and alpha are applied.
            if (this.sfxClip != null) {
                SoundEffectPlayer.instance.PlaySfx(sfxClip);
            }
            
            if (this.onComplete != null) {
                this.onComplete();
            }
        }
        
        float scale;
        
        // Example: with fromScale 3 and toScale 1, at half the duration t is 0.25 and the scale is
        // 2.5.
        scale              = Mathf.Lerp(this.fromScale, this.toScale, progress * progress);

        this.localScale.x  = scale;
        this.localScale.y  = scale;
    
        this.targetTransform.localScale = this.localScale;
        
        this.color.a       = Mathf.Lerp(this.fromA, this.toA, progress * progress);
        
        this.sprite.color  = this.color;
    }
}
