/*
 * Each Beat call grows the x and y scale from 1 up to maxSize and back to 1, ending the pulse
 * after 1/speed seconds.
 */
using UnityEngine;

public class TitleSceneLoadingViewAnimator : MonoBehaviour {
		
		public bool shouldBeat = false;
		public float progress = 0;
		private Transform myTransform;
		private Vector3 scale;
		private float speed;
		private float maxSize;
		
		void Start() {
				this.myTransform = this.transform;
				scale = this.myTransform.localScale;
		}
		
		public void Beat(float speed, float maxSize) {
				// Resetting progress restarts a pulse that is already running.
				this.progress = 0;
				this.speed = speed;
				this.maxSize = maxSize;
				this.shouldBeat = true;
		}
		
		void Update() {
				float scaleX;
				
				if(this.shouldBeat) {
						this.progress += Time.deltaTime * speed;
						if (this.progress >= 1) {
								this.progress = 1;
								this.shouldBeat = false;
						}
						// Progress 0.5 gives maxSize; progress 0 and 1 give 1.
						scaleX = Mathf.Lerp(1, maxSize, Mathf.Sin(this.progress * Mathf.PI));
						this.scale.x = scaleX;
						scale.y = scaleX;
						this.myTransform.localScale = scale;
				}
		}
		
}
