// The start program's stand-in for an Animator clip of a scene or prefab file, whose event the
// game's code waits for: once its parameter reaches the value (a trigger is fired; or, with no
// parameter, once the object is enabled), it runs for duration seconds of game time, moving its
// curves' fields from 0 to 1, then calls its event (if it has one) on the receiver.
using UnityEngine;

public class ClipEvent : MonoBehaviour
{
	public MonoBehaviour receiver;
	public string parameter;
	/// 0: the enter clip; 1: a trigger; 2: the bool set false; 3: the bool set true; 4: the state
	/// the receiver's field named parameter reads as `state` (a clip its own state machine plays).
	public int mode;
	public string state;
	public string message;
	public float duration;
	public string[] curves;
	float elapsed = -1f;
	bool was;
	int fired;

	public static ClipEvent On(MonoBehaviour receiver, string parameter, bool? value, string message, float duration, string[] curves = null)
	{
		var clip = receiver.gameObject.AddComponent<ClipEvent>();
		clip.receiver = receiver;
		clip.parameter = parameter;
		clip.mode = parameter == null ? 0 : value == null ? 1 : value.Value ? 3 : 2;
		clip.message = message;
		clip.duration = duration;
		clip.curves = curves ?? new string[0];
		return clip;
	}

	public static ClipEvent OnState(MonoBehaviour receiver, string field, object state, string message, float duration)
	{
		var clip = On(receiver, field, true, message, duration);
		clip.mode = 4;
		clip.state = state.ToString();
		return clip;
	}

	void OnEnable()
	{
		elapsed = mode == 0 ? 0f : -1f;
		was = Reached();
	}

	/// A bool clip plays when the bool turns to its value, a trigger clip when the trigger fires again.
	bool Reached()
	{
		var animator = GetComponent<Animator>();
		if (mode == 1)
		{
			int count;
			animator.Triggers.TryGetValue(parameter, out count);
			bool more = count > fired;
			fired = count;
			return more;
		}
		if (mode == 4) return receiver.GetType().GetField(parameter).GetValue(receiver).ToString() == state;
		bool on;
		return mode > 1 && animator.Bools.TryGetValue(parameter, out on) && on == (mode == 3);
	}

	void Update()
	{
		if (mode > 0)
		{
			bool now = Reached();
			if (now && (!was || mode == 1)) elapsed = 0f;
			was = now;
		}
		if (elapsed < 0f) return;
		elapsed += Time.deltaTime;
		foreach (var curve in curves) receiver.GetType().GetField(curve).SetValue(receiver, Mathf.Clamp01(elapsed / duration));
		if (elapsed < duration) return;
		elapsed = -1f;
		if (!string.IsNullOrEmpty(message)) receiver.Invoke(message, 0f);
	}
}
