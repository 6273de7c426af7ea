/*
 * Drives a guide-line note through three states, using the audio time passed to UpdateNote each
 * frame. The note fades in from transparent at scale 2 while spawning. Once audio time reaches the
 * note's time minus the manager's travel time, it grows toward scale 10. When audio time reaches
 * the note's time, it reports a miss. Each step divides the distance still to cover by the time
 * still left, so the note reaches its target on schedule whatever the frame rate.
 */
using UnityEngine;

public class GameSceneGuideLineNote : GameSceneSystemNote {

   	public State state;

	public GuideLineNoteModel model;

	public Transform noteTransform;
	public SpriteRenderer noteRenderer;

	/// <summary>
	/// Reset in StartNote but never read or advanced in this class.
	/// </summary>
	private float stateElapsedTime;

	public override void StartNote(){

		base.StartNote();

		state = State.Spawning;

		stateElapsedTime = 0;

		base.transform.localPosition = Vector3.zero;
		base.transform.localScale = Vector3.one;

		noteRenderer.enabled = true;

		noteRenderer.color = new Color(1,1,1,0);

		noteTransform.localScale = new Vector3(2,2,1);
	}

	protected override void CleanUp(){
		
		state = State.Idle;
		
		noteRenderer.enabled = false;
		
		noteTransform.localScale = new Vector3(0,0,0);

	}

	public override void UpdateNote(double audioTime){


        if (state == State.Idle)
        {
            return;
        }

		if(state == State.Spawning){

			// Seconds left before the spawn phase must end; for example, with time 5.0, travel
			// time 2.0 and audio time 2.5, the note has 0.5 s to become fully opaque.
			double fadeTime = (model.time - noteManager.noteTravellingTime) - audioTime;

			if(fadeTime > 0){
				float transValue = noteRenderer.color.a;
				double diffValue = 1f - transValue;
				// With alpha 0.4 and 0.3 s left, the speed is 2 per second, so a 0.016 s frame
				// adds 0.032; the clamp absorbs overshoot on long frames.
				double fadeSpeed = diffValue / fadeTime;
				transValue += (float)(fadeSpeed * Time.deltaTime);

				if(transValue > 1){
					transValue = 1;
				}

				noteRenderer.color = new Color(	noteRenderer.color.r,
												noteRenderer.color.g,
												noteRenderer.color.b,
												transValue);
			}else{

				state = State.MovingToTargetPoint;

			}

			return;
		}

		double timeToWait = model.time - audioTime;

		if(timeToWait > 0){

			Vector3 scaleToAdd = noteTransform.localScale;
			float scaleValue = scaleToAdd.x;

			// The grow phase starts from the scale of 2 set in StartNote and aims for 10 by
			// model.time.
			double distanceToGo = 10f - scaleValue;

			double scaleSpeed = distanceToGo / timeToWait;

			scaleValue += (float)(scaleSpeed * Time.deltaTime);

			if(scaleValue > 10){
				scaleValue = 10;
			}

			noteTransform.localScale = new Vector3(scaleValue,scaleValue,1);

		}else{

			// This method does not change state here, so the event fires on every later update
			// until the state leaves MovingToTargetPoint.
			FireOnNoteMissedEvent();

		}

	}

   	public enum State
   	{
      Idle = 0,
      Spawning,
      MovingToTargetPoint,
   	}

}
