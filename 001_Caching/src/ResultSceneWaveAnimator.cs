/*
 * Moves the object sideways at speed each frame and shifts x back by warpingLength once it passes
 * ±warpingLength, so it loops. It also fades the UIPanel alpha toward targetAlpha at 0.5 per
 * second.
 */
using UnityEngine;

public class ResultSceneWaveAnimator : MonoBehaviour {
	
	public float speed;
	public float warpingLength;
	public float targetAlpha;
	
	private Transform targetTransform;
	private Vector3 localPosition;
	private UIPanel panel;
	
	void OnEnable () {
		panel = GetComponent<UIPanel>();
		targetTransform = transform;
		localPosition = transform.localPosition;
	}
	
	void Update () {
		localPosition.x += speed * Time.deltaTime;
		if(localPosition.x < -warpingLength) localPosition.x += warpingLength;
		else if(localPosition.x > warpingLength) localPosition.x -= warpingLength;
		targetTransform.localPosition = localPosition;
		panel.alpha = Mathf.MoveTowards(panel.alpha, targetAlpha, 0.5f * Time.deltaTime);
	}
}
