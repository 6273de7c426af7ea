/*
 * Fades eight inner ring sprites in a repeating sweep over ringPeriod, capping each frame's time
 * step at 0.03 seconds.
 */
using UnityEngine;

public class DownloadDialogCoreView : MonoBehaviour{
	public UI2DSprite[] innerRingRenderers;
	public float ringPeriod;
	public float timeElapsed;
	
	void Update(){
		timeElapsed+=Mathf.Min(Time.deltaTime, 0.03f);
		float t=(timeElapsed%ringPeriod)/ringPeriod;
		for(var i=0;i<8;i++){
			innerRingRenderers[i].alpha=Mathf.Clamp01(Mathf.Abs((t*10f)-(i+1)));
		}
		if(timeElapsed>ringPeriod){
			timeElapsed-=ringPeriod;
		}
	}
}
