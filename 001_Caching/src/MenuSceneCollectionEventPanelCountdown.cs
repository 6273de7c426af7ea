/*
 * Refreshes a countdown label from the event's remaining time about four times a second. It splits
 * whole seconds into days, hours, minutes and seconds and passes them to a localized format
 * string, using one format under a day and another from a day up.
 */
using UnityEngine;

public class MenuSceneCollectionEventPanelCountdown: MonoBehaviour {
	float timeElapsedSinceLastCountdownTick;

	public UILabel countdownLabel;
	public CollectionEvent collectionEvent;

	void Update() {
		const float REDRAW_INTERVAL = 0.25f;

		timeElapsedSinceLastCountdownTick += Time.deltaTime;

		// The redraw runs once more than 0.25 s has built up. The accumulator is then set to zero
		// rather than reduced by the interval, so any overshoot is dropped.
		if(timeElapsedSinceLastCountdownTick > REDRAW_INTERVAL) {
			timeElapsedSinceLastCountdownTick = 0.0f;

			// Cleared first so the label stays empty when no event is assigned.
			countdownLabel.text = "";

			if(collectionEvent != null) {
				//compute remaining time in seconds
				int remainingTimeS = Mathf.FloorToInt(collectionEvent.GetRemainingTime());
				// Because of the floor, anything under one second left counts as zero and shows
				// the over-time text.
				if(remainingTimeS > 0) {
					string format;
					if(remainingTimeS < 24 * 60 * 60) {
						format = Localization.Get("Parts/Collection_Preview_Count_Down");
					}
					else {
						format = Localization.Get("Parts/Collection_Event_Count_Down");
					}

					int days = 0;
					int hours = 0;
					int minutes = 0;
					int seconds = 0;

					// Example: 90061 s gives 1 day and leaves 3661, then 1 hour and leaves 61,
					// then 1 minute and 1 second; under a day, days stays 0.
					if(remainingTimeS >= 24 * 60 * 60) {
						days = remainingTimeS / (24 * 60 * 60);
						remainingTimeS %= (24 * 60 * 60);
					}
					if(remainingTimeS >= 60 * 60) {
						hours = remainingTimeS / (60 * 60);
						remainingTimeS %= (60 * 60);
					}
					minutes = remainingTimeS / 60;
					remainingTimeS %= 60;
					seconds = remainingTimeS;

					countdownLabel.text = string.Format(format, days, hours, minutes, seconds);
				}
				else {
					countdownLabel.text = Localization.Get("Parts/Collection_Event_Count_Down_OT");
				}
			}
		}
	}
}
