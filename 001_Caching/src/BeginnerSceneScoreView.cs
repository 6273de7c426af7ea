/*
 * Slides a panel along the x axis between two fixed local positions and shows a percentage in its
 * label. Show and Hide set the direction of the slide and store one callback, replacing any
 * pending one. Update then moves progress toward 1 or 0 each frame. When progress reaches that
 * end, Update calls the callback once and then clears it. StartFlashing and StopFlashing turn the
 * two pointer objects on and off.
 */
using System;
using UnityEngine;

public class BeginnerSceneScoreView : MonoBehaviour{
	
	public Transform myTransform;
	Vector3 pos;
	public UILabel label;
	public bool show;
	public float progress;
	public float speed;
	
	public GameObject pointer1; 
	public GameObject pointer2;

	private Action completeListener;
	
	void Start(){
		// The starting position is cached so Update changes only x and keeps y and z.
		pos = myTransform.localPosition;
	}
	
	public void Show(Action completeListener){
		show = true;
		this.completeListener = completeListener;	
	}
	
	public void Hide(Action completeListener){
		show = false;
		this.completeListener = completeListener;	
	}

	public void StartFlashing(Color c1, Color c2) {
		pointer1.SetActive(true);
		pointer1.GetComponent<FlashingAnimator>().color1 = c1;
		pointer1.GetComponent<FlashingAnimator>().color2 = c2;
		pointer2.SetActive(true);
		pointer2.GetComponent<UI2DSprite>().color = c1;
	}
	
	public void StopFlashing(){
		pointer1.SetActive(false);
		pointer2.SetActive(false);
	}
	
	public void SetPercentage(float percentage){
		// Example: 87.456 becomes 8746, which is split into 87 and 46 to show "87.46".
		int roundedPercentage = Mathf.RoundToInt(percentage * 100);
		int integerPart = roundedPercentage/100;
		// A decimal part under 10 is padded to two digits, so 5.07 shows as "5.07".
		int decPart = roundedPercentage%100;
		label.text = integerPart + "."  + decPart.ToString("00");
	}
	
	void Update(){
		
		if(show){
			if(progress < 1) {
				// The frame time is capped at 0.03 s, so a slow frame advances progress by at most
				// speed × 0.03.
				progress+= speed * Mathf.Min(Time.deltaTime, 0.03f);
				if(progress >= 1) {
					progress = 1;
					if(completeListener != null) {
						completeListener();
						completeListener = null;
					}
				}
			} else {
				// Once the slide is at rest, this return skips rewriting the position.
				return;
			}
		}else{
			if(progress > 0) {
				progress-= speed * Mathf.Min(Time.deltaTime, 0.03f);
				if(progress <= 0) {
					progress = 0;
					if(completeListener != null) {
						completeListener();
						completeListener = null;
					}
				}
			} else {
				return;
			}
		}
		// The square root makes the panel move fast at first and slow near the end. For example,
		// progress 0.25 gives 0.5, so x = -1325.
		float newXPos = Mathf.Lerp(-1626, -1024, Mathf.Sqrt(progress));
		pos.x = newXPos;
		myTransform.localPosition = pos;
	}
}
