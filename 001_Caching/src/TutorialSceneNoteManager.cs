using UnityEngine;

/// <summary>
/// The tutorial's demo play: the calibration scene's note manager in auto mode (the ring buttons
/// take no touches in the tutorial), with a hand shown on each button as its note is pressed.
/// </summary>
public class TutorialSceneNoteManager : CalibrationSceneNoteManager
{
	// CalibrationSceneNoteManager's Awake publishes this object; it is read back here as the
	// tutorial's manager.
	public static new TutorialSceneNoteManager instance
	{
		get { return CalibrationSceneNoteManager.instance as TutorialSceneNoteManager; }
	}

	public TutorialSceneHandManager handManager;

	public new void SpawnNotes(Song song)
	{
		autoMode = true;
		base.SpawnNotes(song);
	}

	public override void OnNoteArrived(GameSceneNote note)
	{
		if (handManager != null)
		{
			Vector3 position = ring.buttons[note.channel].transform.localPosition;
			TutorialSceneHand hand = null;
			if (note.GetType() == typeof(GameSceneTapNote))
			{
				hand = handManager.RequestForHandShort(position);
			}
			else if (note.GetType() == typeof(GameSceneLongNote))
			{
				hand = handManager.RequestForHandLong(position, ((GameSceneLongNote)note).model.duration);
			}
			if (hand != null)
			{
				// The hand fades out over half a second once its life span is over.
				Destroy(hand.gameObject, hand.lifeSpan + 0.5f);
			}
		}
		base.OnNoteArrived(note);
	}
}
