/*
 * Slides its own transform along local X from fromX to toX over the inherited duration, moving
 * fast at first and then slowing down. Y and Z keep the values cached by StartPlaying or Reset.
 * Reset places it at fromX, and no callback is raised when the slide finishes.
 */
using UnityEngine;

public class ResultSceneSlideInAnimator : ResultSceneAnimator {
    
    public float        fromX;
    public float        toX;
    
    private Transform   targetTransform;
    private Vector3     localPosition;
    
    protected override void StartPlaying() {
        this.targetTransform        = this.transform;
        this.localPosition          = this.targetTransform.localPosition;
        base.StartPlaying();
    }
    
    public override void Reset() {
        this.targetTransform        = this.transform;
        this.localPosition          = this.targetTransform.localPosition;
        
        this.localPosition.x        = fromX;
        
        this.targetTransform.localPosition = this.localPosition;
        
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
        }
        
        // The square root eases out: after a quarter of the duration the object has already
        // covered half the distance.
        float x  = Mathf.Lerp(fromX, toX, Mathf.Sqrt(progress));
        
        this.localPosition.x  = x;
        
        this.targetTransform.localPosition = this.localPosition;
    }
}
