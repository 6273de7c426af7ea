// Stand-in for Unity's engine (UnityEngine): Input, Touch, TouchPhase and KeyCode, fed by Engine.Touch, Drag, Hold and PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public struct Touch
	{
		internal int fingerIdValue;
		internal Vector2 positionValue;
		internal TouchPhase phaseValue;
		internal Vector2 deltaValue;
		internal Vector2? moveTo;
		internal Vector2 holdFrom;
		internal float holdSeconds;
		internal float heldFor;

		public int fingerId => fingerIdValue;
		public Vector2 position => positionValue;
		public Vector2 deltaPosition => deltaValue;
		public TouchPhase phase => phaseValue;
	}

	public static class Input
	{
		static readonly List<Touch> pendingTouches = new List<Touch>();
		static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		static readonly List<Touch> current = new List<Touch>();
		static readonly List<KeyCode> keysDown = new List<KeyCode>();
		static Vector3 mouse;

		public static Touch[] touches => current.ToArray();

		public static Touch GetTouch(int index) => current[index];

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// The mouse follows the touches: button 0 goes down when a touch begins and up when it ends.
		public static bool GetMouseButtonDown(int button) => button == 0 && current.Exists(t => t.phaseValue == TouchPhase.Began);

		public static bool GetMouseButtonUp(int button) => button == 0 && current.Exists(t => t.phaseValue == TouchPhase.Ended);

		public static Vector3 mousePosition => mouse;

		internal static void AddTouch(Vector2 screenPoint, Vector2? moveTo = null, float holdSeconds = 0f) =>
			pendingTouches.Add(new Touch { positionValue = screenPoint, moveTo = moveTo, holdFrom = screenPoint, holdSeconds = holdSeconds });

		internal static void AddKey(KeyCode key) => pendingKeys.Add(key);

		// Touches that began last frame end now (or move first, if they drag); held ones stay (moving
		// evenly towards their end point, if any) until their game time has passed; pending ones begin.
		internal static void BeginFrame()
		{
			current.RemoveAll(t => t.phaseValue == TouchPhase.Ended);
			for (int i = 0; i < current.Count; i++)
			{
				Touch t = current[i];
				Vector2 was = t.positionValue;
				t.heldFor += Time.deltaTime;
				if (t.heldFor < t.holdSeconds - 1e-4f)
				{
					if (t.moveTo.HasValue)
						t.positionValue = t.holdFrom + (t.moveTo.Value - t.holdFrom) * (t.heldFor / t.holdSeconds);
					t.phaseValue = t.moveTo.HasValue ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				else
				{
					t.positionValue = t.moveTo ?? t.positionValue;
					t.phaseValue = t.moveTo.HasValue && t.holdSeconds == 0f ? TouchPhase.Moved : TouchPhase.Ended;
					t.moveTo = null;
				}
				t.deltaValue = t.positionValue - was;
				current[i] = t;
			}
			foreach (Touch p in pendingTouches)
			{
				int id = 0;
				while (current.Exists(t => t.fingerIdValue == id))
					id++;
				Touch t = p;
				t.fingerIdValue = id;
				t.phaseValue = TouchPhase.Began;
				current.Add(t);
				mouse = p.positionValue;
			}
			pendingTouches.Clear();
			keysDown.Clear();
			keysDown.AddRange(pendingKeys);
			pendingKeys.Clear();
		}

		internal static void EndFrame() => keysDown.Clear();

		internal static void Clear()
		{
			pendingTouches.Clear();
			pendingKeys.Clear();
			current.Clear();
			keysDown.Clear();
			mouse = Vector3.zero;
		}
	}
}
