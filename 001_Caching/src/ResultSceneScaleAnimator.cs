/*
 * Grows or shrinks its own transform's X and Y scale from the from values to the to values over
 * the inherited duration, then calls onComplete. Reset snaps the scale to the from values.
 * StartPlaying caches the transform and its current scale, and the Z scale is kept as it is.
 */
using UnityEngine;

public class ResultSceneScaleAnimator : ResultSceneAnimator {
    
    public float        fromScaleX;
    public float        toScaleX;
    public float        fromScaleY;
    public float        toScaleY;
    
    private Transform   targetTransform;
    private Vector3     localScale;
    
    public System.Action   onComplete;
    
    protected override void StartPlaying() {
        this.targetTransform        = this.transform;
        this.localScale             = this.targetTransform.localScale;
        base.StartPlaying();
    }
    
    public override void Reset() {
        this.targetTransform        = this.transform;
        this.localScale             = this.targetTransform.localScale;
        
        this.localScale.x           = fromScaleX;
        this.localScale.y           = fromScaleY;
        
        this.targetTransform.localScale = this.localScale;
        
        base.Reset();
    }
    
    void Update() {
        if (this.playing == false) {
            return;
        }
        
        this.elapsedTime += Time.deltaTime;
        
        // 経過時間割合
        float progress = this.elapsedTime / this.duration;
        
        // onComplete runs before the final scale is written, which still happens in this same
        // frame.
        if (progress >= 1.0f) {
            progress       = 1.0f;
            this.playing   = false;
            
            if (this.onComplete != null) {
                this.onComplete();
            }
        }
        
        // Squaring the progress makes the change start slowly: halfway through, t is 0.25, so a
        // scale going from 0 to 2 is 0.5.
        this.localScale.x  = Mathf.Lerp(this.fromScaleX, this.toScaleX, progress * progress);
        this.localScale.y  = Mathf.Lerp(this.fromScaleY, this.toScaleY, progress * progress);
        
        this.targetTransform.localScale = this.localScale;
    }
}
