/*
 * Turns each frame's touches into note hits. CheckTouch converts every touch to a world point,
 * passes it to nearby waypoint notes, and on a new touch picks the nearest ring button under the
 * finger and asks the note manager for that channel's nearest note. The chosen note is stored per
 * finger id in touchingNotes, so later phases of that finger reach the same note until it ends or
 * is cancelled, or a long note returns to its default state. Awake must run first to set the layer
 * mask and the note manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class NoteTouchDetector : MonoBehaviour {

	public AbstractNoteManager noteManager;

	private Dictionary<int, GameSceneNote> touchingNotes = new Dictionary<int, GameSceneNote>();

	[HideInInspector]
	public int numberOfTouch;
	[HideInInspector]
	public Vector3 touchWorldPosition;
	public static int noteLayerMask = 0;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake () {

		// The static mask combines both named layers into one bitmask.
		noteLayerMask = 1 << LayerMask.NameToLayer("UnreadableLayerName238854");
		noteLayerMask |= 1 << LayerMask.NameToLayer("UnreadableLayerName246262") ;

		if(noteManager == null) {
			// Without an assigned manager, the scene singleton is used.
			noteManager = GameSceneNoteManager.instance;
		}

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CheckTouch () {

		Touch[] touches = Input.touches;
		numberOfTouch = Input.touches.Length;
		for(int i = 0; i < touches.Length; i ++) {
			Touch t = touches[i];
			Vector2 pos = t.position;

			Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);
			// Zeroing z keeps the point on the 2D play plane so distances ignore camera depth.
			worldPos.z = 0;
			touchWorldPosition = worldPos;

			List<GameSceneWaypointNote> wayPointnotes = noteManager.GetWaypointNotePool();
			int wayPointNoteCount = wayPointnotes.Count;
			for(int j = 0; j < wayPointNoteCount; j ++) {
				GameSceneWaypointNote n = wayPointnotes[j];
				if(n.state != default(GameSceneWaypointNote.State)) {
					Vector3 tailPos = n.GetGlobalPosition();
					// Squared distance, so the limit of 4 means a radius of 2 units: a touch at
					// (1,1) against a tail at (2,2) gives 1+1=2 and counts.
					float dis = (worldPos.x - tailPos.x) * (worldPos.x - tailPos.x) + (worldPos.y - tailPos.y) * (worldPos.y - tailPos.y);
					if(dis <= 4) {
						n.OnNoteTouched(TouchPhase.Moved, worldPos);
					}
				}
			}

			if(t.phase == TouchPhase.Began) { // 刚按下的对象找出其对应的note
				// 判断是否点击了ring区域
				int ringLayerMask = 1 << LayerMask.NameToLayer("UnreadableLayerName246290");
				Collider2D[] hits = Physics2D.OverlapPointAll(worldPos, ringLayerMask);

				Collider2D nearestBtn = null;
				float minDis = float.PositiveInfinity;
				for(int j = 0; j < hits.Length; j ++) {
					// On equal distances the first hit is kept.
					float dis = Vector3.Distance(hits[j].transform.position, worldPos);
					if(dis < minDis) {
						minDis = dis;
						nearestBtn = hits[j];
					}
				}

				if(nearestBtn == null) {
					// Touches that miss every ring collider are ignored for this frame.
					continue;
				}
				GameSceneRingButton ringbtn = nearestBtn.GetComponent<GameSceneRingButton>();
				if(ringbtn == null) {
					continue;
				}
				GameSceneNote n = noteManager.GetNearestNote(ringbtn.channelId);
				if(n != null) {
					// A finger id can hold only one note, so any earlier entry is replaced.
					if(touchingNotes.ContainsKey(t.fingerId)) {
						touchingNotes.Remove(t.fingerId);
					}
					touchingNotes.Add(t.fingerId, n);
					n.OnNoteTouched(t.phase, worldPos);
					if(n.GetType() == typeof(GameSceneTapNote)) {
						ringbtn.FlashForTapNote((GameSceneTapNote)n);
					} else if(n.GetType() == typeof(GameSceneLongNote)) {
						ringbtn.StartFlashingForLongNote((GameSceneLongNote)n);
					}
				} else {
					ringbtn.FlashForTapping();
				}
			} else if(touchingNotes.ContainsKey(t.fingerId)) { // 已经按下的对象继续处理
				GameSceneNote n = touchingNotes[t.fingerId];
				n.OnNoteTouched(t.phase, worldPos);
				if(n.GetType() == typeof(GameSceneLongNote)) {
					GameSceneLongNote ln = (GameSceneLongNote)n;
					// A long note back in its default state releases the finger and stops the
					// button flashing.
					if(ln.state == default(GameSceneLongNote.State)) {
						touchingNotes.Remove(t.fingerId);
						GameSceneRingButton ringbtn = GameSceneRing.instance.buttons[n.channel];
						ringbtn.EndFlashingForLongNote();
					}
				}

				// clear
				if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					touchingNotes.Remove(t.fingerId);
					if(n.GetType() == typeof(GameSceneLongNote)) {
						GameSceneRingButton ringbtn = GameSceneRing.instance.buttons[n.channel];
						ringbtn.EndFlashingForLongNote();
					}
				}
			}
		}
	}




}
