/*
 * Counts a result panel's judgement totals, max combo and percentage up from zero to their final
 * values over a set duration. StartPlaying must run first: it arms the ticker, restarts the clock
 * and copies the verdict from SceneParameters.Result, which Update reads every frame. Each label
 * fills in over its own staggered window, isOwn picks the player's or the opponent's numbers, and
 * onComplete fires once the duration has elapsed.
 */
using UnityEngine;

public class ResultSceneResultViewTicker : MonoBehaviour {

    public UILabel  perfectLabel;
    public UILabel  greatLabel; 
    public UILabel  goodLabel; 
    public UILabel  missLabel; 
    public UILabel  percentageLabel; 
    public UILabel  maxComboLabel;
    
    public bool     isOwn;
    
    public float        duration;
    public bool         playing;
    public float        elapsedTime;
    private Verdict     verdict;
    public System.Action   onComplete;
    
    public void StartPlaying() {
        playing     = true;
        elapsedTime = 0.0f;
        // The verdict is copied here, so changes to SceneParameters.Result after this call are not
        // shown.
        verdict = SceneParameters.Result.verdict;
    }

	// Update is called once per frame
	void Update () {
        if (playing == false) {
            return;
        }
        // Start offsets as fractions of the duration: perfect starts at 0, great and max combo at
        // 0.111, good at 0.222 and miss at 0.333.
        const float VISIBLE_GREAT   = 0.111f;
        const float VISIBLE_GOOD    = 0.222f;
        const float VISIBLE_MISS    = 0.333f;
        
        // Each count takes a third of the duration to reach its final value, so miss finishes at
        // about 0.666, while the percentage runs from 0 to 0.9.
        const float VISIBLE_DURATION = 0.333f;
        const float PERCENT_DURATION = 0.9f;
        
        this.elapsedTime += Time.deltaTime;
        
        // 経過時間割合
        float     progress      = this.elapsedTime / this.duration;
        
        if (progress >= 1.0f) {
            progress     = 1.0f;
            this.playing = false;
            
            // The callback runs before this frame's labels are written, but the labels below still
            // get their final values in the same frame.
            if (this.onComplete != null) {
                this.onComplete();
            }
        }
        
        // Example with 200 perfects at progress 0.2: 0.2 / 0.333 ≈ 0.6006, and 200 × 0.6006
        // truncates to 120.
        float     progressP     = Mathf.Clamp01(progress / VISIBLE_DURATION);
        float     progressG     = Mathf.Clamp01((progress - VISIBLE_GREAT)   / VISIBLE_DURATION);
        float     progressD     = Mathf.Clamp01((progress - VISIBLE_GOOD)    / VISIBLE_DURATION);
        float     progressM     = Mathf.Clamp01((progress - VISIBLE_MISS)    / VISIBLE_DURATION);
        float     progressC     = Mathf.Clamp01((progress - VISIBLE_GREAT)   / VISIBLE_DURATION);
        float     progressPerc  = Mathf.Clamp01(progress / PERCENT_DURATION);
        
        // A label stays blank until its window opens, then shows its count scaled by that label's
        // progress and truncated.
        this.perfectLabel.text   = progressP == 0.0f ? string.Empty : "" + (int)((isOwn ? verdict.ownPerfectCount : verdict.foePerfectCount)                  * progressP);
        this.greatLabel.text     = progressG == 0.0f ? string.Empty : "" + (int)((isOwn ? verdict.ownGreatCount   : verdict.foeGreatCount)                    * progressG);
        this.goodLabel.text      = progressD == 0.0f ? string.Empty : "" + (int)((isOwn ? verdict.ownGoodCount    : verdict.foeGoodCount)                    * progressD);
        this.missLabel.text      = progressM == 0.0f ? string.Empty : "" + (int)((isOwn ? verdict.ownMissCount    : verdict.foeMissCount)                    * progressM);
        if (progressC == 0.0f) {
            this.maxComboLabel.text = string.Empty;
        } else {
            this.maxComboLabel.text = string.Empty + (int)((isOwn ? verdict.ownMaxCombo     : verdict.foeMaxCombo)     * progressC);
        }
        float percentage = ((isOwn ? verdict.ownPercentage     : verdict.foePercentage    ) * progressPerc);
        // Both parts are truncated, not rounded, so 87.456 gives 87 and 8745 % 100 = 45, which
        // displays as "87.45%".
        this.percentageLabel.text =progressPerc == 0.0f ? string.Empty : string.Format("{0}.{1:00}%", (int)percentage, ((int)(percentage * 100) % 100));
	}
}
