/*
 * Lays a row of fake waypoint notes along a curve from startPoint to endPoint and spawns them one
 * by one as play time passes. Start fits the curve, measures its length, picks the spacing and
 * note count, and stores one model per note with its position, spawn time and rotation. Update
 * walks those models in order through noteIndex and instantiates each one once its share of
 * duration has elapsed. Pause and Resume switch the state of the set and of every spawned note,
 * and ShowHand and MoveHand hand note positions to the tutorial hand. Start must run before the
 * other methods, which index the lists it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class WaypointFakeNoteSet : MonoBehaviour
{
	public enum State
	{
		Playing,
		Paused
	}


	public State state;

	public GameObject notePrefab;

	public Vector3 startPoint;
	public Vector3 endPoint;

	public float duration;

	public Action onFirstNoteArrived;
	public Action onLastNoteArrived;

	public List<Vector2> interpolatedPoints;
	public List<Vector2> keyPoints;
	
	public List<WaypointNoteModel> noteModels;
	public List<Vector2> modelPositions;
	
	public int noteIndex;

	public List<WaypointFakeNote> notes;
	
	public float timeElapsed;


	public TutorialSceneHand hand;



	void Start ()
	{
		interpolatedPoints = new List<Vector2>();

		keyPoints = new List<Vector2>();


		// Both key points are divided by 10 before the curve is fitted, so every later position
		// and distance is in that scaled space.
		keyPoints.Add(startPoint / 10);

		keyPoints.Add(endPoint / 10);

		interpolatedPoints.AddRange( GameScenePathNote.MakeSmoothCurveBySpline(keyPoints, 100) );



		// Summing the straight segment lengths gives the length of the sampled curve.
		var totalDistance = 0f;

		for (int i = 1; i < interpolatedPoints.Count; i++)
		{
			totalDistance += Mathf.Sqrt( (interpolatedPoints[i].x - interpolatedPoints[i - 1].x) * (interpolatedPoints[i].x - interpolatedPoints[i - 1].x) + (interpolatedPoints[i].y - interpolatedPoints[i - 1].y) * (interpolatedPoints[i].y - interpolatedPoints[i - 1].y) );
		}


		var averageInterval = 2.75f;

		var interval = 0f;

		var modelsCount = 0;


		// The spacing is chosen from two splits of the curve, floor and floor+1 equal pieces,
		// whichever is closer to 2.75. For example, with length 10 the count is 10/2.75=3.63,
		// floorInterval is 3.33 and ceilInterval is 2.5. Since 2.5 is closer, interval becomes 2.5
		// and modelsCount becomes 3+2=5.
		var floorInterval = totalDistance / (int)(totalDistance / averageInterval);
		var ceilInterval = totalDistance / (int)(totalDistance / averageInterval + 1);

		if (Mathf.Abs(averageInterval - floorInterval) < Mathf.Abs(averageInterval - ceilInterval))
		{
			interval = floorInterval;
			modelsCount = Mathf.RoundToInt(totalDistance / averageInterval) + 1;
		}
		else
		{
			interval = ceilInterval;
			modelsCount = (int)(totalDistance / averageInterval) + 2;
		}



		var models = new List<WaypointNoteModel>();

		var pointsCount = interpolatedPoints.Count;
		
		var l = 0f;

		var modelIndex = 0;
		
		
		// This pass places a model wherever the next target distance, modelIndex*interval, falls
		// inside the current segment, so each segment gets at most one model. The final segment
		// always gets one, so t there can fall outside 0..1.
		for (var i = 1; i < pointsCount; i++)
		{
			var segmentEnd = interpolatedPoints[i];
			var segmentStart = interpolatedPoints[i - 1];
			
			var segmentDx = segmentEnd.x - segmentStart.x;
			var segmentDy = segmentEnd.y - segmentStart.y;
			
			var segmentLength = Mathf.Sqrt(segmentDx * segmentDx + segmentDy * segmentDy);

			var cd = modelIndex * interval;

			if (cd <= l + segmentLength || i == pointsCount - 1)
			{
				var t = (cd - l) / segmentLength;
				
				var g = new WaypointNoteModel();
				
				g.type = NoteModel.Type.WaypointNote;
				
				// Model k spawns at duration*k/modelsCount.
				g.time = duration * ((modelIndex * 1f) / modelsCount);
				
				g.positionX = segmentStart.x + segmentDx * t;
				g.positionY = segmentStart.y + segmentDy * t;
				
				g.index = modelIndex;

				models.Add(g);

				modelIndex++;
			}
			
			l += segmentLength;
		}



		
		modelPositions = new List<Vector2>();

		noteModels = new List<WaypointNoteModel>();

		notes = new List<WaypointFakeNote>();
		
		for (int i = 0; i < models.Count; i++)
		{
			var model = models[i];

			if (i < models.Count - 1)
			{
				// The angle points toward the next model, and the 90 degrees are subtracted so
				// that the note's up axis follows the path. The last model reuses the direction
				// from the previous one.
				model.rotation = Mathf.Atan2(models[i + 1].positionY - model.positionY, models[i + 1].positionX - model.positionX) * Mathf.Rad2Deg - 90;

				model.isLastOfGroup = false;
			}
			else
			{
				model.rotation = Mathf.Atan2(model.positionY - models[i - 1].positionY, model.positionX - models[i - 1].positionX) * Mathf.Rad2Deg - 90;

				model.isLastOfGroup = true;
			}

			modelPositions.Add(new Vector2(model.positionX, model.positionY));

			noteModels.Add(model);
		}
	}

	void Update ()
	{
		if (state == State.Playing)
		{
			timeElapsed += Time.deltaTime;




			var progress = timeElapsed / duration;
			


			// At most one note spawns per frame. With 5 models and progress 0.42, slots 0..2 are
			// due, so a lagging noteIndex catches up over the next frames.
			if (noteIndex <= (int)(progress * noteModels.Count) && noteIndex < noteModels.Count)
			{
				var model = noteModels[noteIndex];

				var note = InstantiateWaypointNote(model);



				// Only the first note hands its arrival to the external callback. Every other note
				// breaks itself with a Perfect grade.
				if (noteIndex == 0 && onFirstNoteArrived != null)
				{
					note.onArrived = onFirstNoteArrived;
				}
				else
				{
					note.onArrived = () => {
						note.Break(NotePressedGrade.Perfect);
					};
				}



				if (noteIndex == noteModels.Count - 1)
				{
					if (onLastNoteArrived != null)
					{
						// The += keeps the self-break and also fires onLastNoteArrived.
						note.onArrived += onLastNoteArrived;
					}

					note.isLastOfGroup = true;
				}
				

				notes.Add(note);
				

				noteIndex++;
			}
		}
	}



	WaypointFakeNote InstantiateWaypointNote(WaypointNoteModel model)
	{
		var i = Instantiate(notePrefab);

		i.name = "Fake Waypoint Note";

		i.transform.parent = transform;

		i.transform.localScale = Vector3.one;


		i.transform.localPosition = new Vector3(model.positionX, model.positionY, 0);

		i.transform.localRotation = Quaternion.Euler(0, 0, model.rotation);


		i.tag = "FakeNote";


		return i.GetComponent<WaypointFakeNote>();
	}



	public void Pause()
	{
		SkyLogger.Log("[DEBUG] WAYPOINT PAUSE ----------");


		state = State.Paused;



		// Spawned notes follow the set's state: Idle while paused and Spawning on resume.
		foreach (var note in notes)
		{
			note.state = WaypointFakeNote.State.Idle;
		}
	}

	public void Resume()
	{
		state = State.Playing;


		foreach (var note in notes)
		{
			note.state = WaypointFakeNote.State.Spawning;
		}
	}



	public void BreakFirstNote()
	{
		notes[0].Break(NotePressedGrade.Perfect);
	}






	public void ShowHand()
	{
		// The two path points differ only in z and the life span is infinite, so the hand stays on
		// the first spawned note.
		hand.lifeSpan = Mathf.Infinity;


		var startPosition = notes[0].transform.localPosition;
		startPosition.z = 0;

		var endPoint = notes[0].transform.localPosition;
		endPoint.z = 10000;

		hand.path = new List<Vector3>() {
			startPosition,
			endPoint,
		};


		hand.gameObject.SetActive(true);
	}

	public void MoveHand()
	{
		// MoveHand restarts the hand over the whole duration, along every model position, with
		// that model's spawn time in z.
		hand.lifeSpan = duration;
		hand.timeElapsed = 0;


		var path = new List<Vector3>();

		for (int i = 0, count = noteModels.Count; i < count; ++i)
		{
			var model = noteModels[i];
			
			var endPoint = new Vector3(model.positionX, model.positionY, model.time);
			
			path.Add(endPoint);
		}

		hand.path = path;



		hand.gameObject.SetActive(true);
	}
}
