/*
 * Keeps reusable pools of hit-effect objects and hands them out when a note is judged, so a hit
 * does not need a new object. Start reads the player's scale and note-effect settings, then fills
 * the tap, path and waypoint pools (only when note effects are on) and the grade pool (always).
 * Each Request method asks its Obtain method for a free entry, where a component whose enabled
 * flag is false counts as free, then places that entry and calls PlayGrade on it. Tap and waypoint
 * requests are dropped when their pool is full, while the path and grade pools grow instead.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using Jalvator;
using Jalvator.DailyAction;
using Jalvator.DailyAction.DailyCondition;
using Jalvator.DailyAction.DailyReward;
using Jalvator.Iap;
using Jalvator.DailyAction.ConnectionAction;
using Jalvator.Events;
using Jalvator.Datas;
using Jalvator.Lockstep;
using Jalvator.Lockstep.Views;
using Jalvator.Lockstep.Components;

public class GameSceneEffectManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the instance that awoke last, giving other objects a direct handle to this
	/// manager.
	/// </summary>
	public static GameSceneEffectManager instance;

	/// <summary>
	/// Decided in Start. When false, the tap, waypoint and path pools are never built, and tap,
	/// waypoint and ripple requests return early.
	/// </summary>
	public bool enableNoteEffect;

	public int tapNoteEffectInitialCount;
	public List<GameSceneTapNoteEffect> tapNotePool;
	/// <summary>
	/// Round-robin cursor where the next search of tapNotePool starts. The modulo in
	/// ObtainTapNoteEffect keeps it within 0..Count-1.
	/// </summary>
	public int tapNotePoolIndex;

	public List<GameScenePathNoteEffect> pathNotePool;
	public int pathNotePoolIndex;

	public int waypointNoteEffectInitialCount;
	public List<GameSceneWaypointNoteEffect> waypointNotePool;
	public int waypointNotePoolIndex;

	public int gradeEffectInitialCount;
	public List<GameSceneGradeEffect> gradePool;
	public int gradePoolIndex;

	public GameObject tapNoteEffectPrefab;
	public GameObject waypointNoteEffectPrefab;
	public GameObject pathNoteEffectPrefab;
	public GameObject ringEffectPrefab;
	public GameObject rippleEffectPrefab;
	public GameObject gradeEffectPrefab;
	public GameObject ringObject;

	public Sprite perfectGradeSprite;
	public Sprite greatGradeSprite;
	public Sprite goodGradeSprite;
	public Sprite missGradeSprite;

	public Vector3 effectScale;
	public Transform worldTransform;

	[MethodImpl(MethodImplOptions.NoInlining)]
	void Awake () {
		instance = this;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	void Start () {
		// The same stored effect_scale is used for x and y while z stays 1. With no stored value
		// the scale is 1.
		effectScale = new Vector3(PlayerPrefs.GetFloat("effect_scale", 1f), PlayerPrefs.GetFloat("effect_scale", 1f), 1f);
		// A low memory profile turns note effects off, whatever the player setting is.
		if (GlobalVariables.GetMemoryProfile() == GlobalVariables.MemoryProfile.Low) {
			enableNoteEffect = false;
		} else {
			enableNoteEffect = PlayerPrefs.GetInt("show_note_effect", 1) == 0 ? false : true;
		}
		if (enableNoteEffect) {
			tapNotePool = new List<GameSceneTapNoteEffect>();
			for (int i = 0; i < tapNoteEffectInitialCount; i++) {
				GameSceneTapNoteEffect effect = CreateTapNoteEffect();
				effect.index = i;
				tapNotePool.Add(effect);
				effect.Preemit();
			}
			pathNotePool = new List<GameScenePathNoteEffect>();
			// The path pool starts at a fixed 25 entries rather than a configurable count, and
			// grows on demand later.
			for (int i = 0; i < 25; i++) {
				GameScenePathNoteEffect effect = CreatePathNoteEffect();
				effect.index = i;
				pathNotePool.Add(effect);
			}
			waypointNotePool = new List<GameSceneWaypointNoteEffect>();
			for (int i = 0; i < waypointNoteEffectInitialCount; i++) {
				GameSceneWaypointNoteEffect effect = CreateWaypointNoteEffect();
				effect.index = i;
				waypointNotePool.Add(effect);
			}
		}
		// Grade effects are pooled regardless of enableNoteEffect, so grade effects are still
		// prepared when note effects are off.
		gradePool = new List<GameSceneGradeEffect>();
		for (int i = 0; i < gradeEffectInitialCount; i++) {
			GameSceneGradeEffect effect = CreateGradeEffect();
			effect.index = i;
			gradePool.Add(effect);
		}
	}

	#region For Tap Note Effect

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameSceneTapNoteEffect CreateTapNoteEffect() {
		// New effects are parked at height 100 until a request moves them into place.
		GameObject gameObject = Instantiate(tapNoteEffectPrefab, new Vector3(0.0f, 100f, 0.0f), Quaternion.identity) as GameObject;
		gameObject.transform.localScale = effectScale;
		GameSceneTapNoteEffect retval = gameObject.GetComponent<GameSceneTapNoteEffect>();
		// Particle start size follows the horizontal effect scale. For example, a scale of 1.5
		// gives a start size of 3.
		retval.shellParticleSystem.startSize = 2f * effectScale.x;
		return retval;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameSceneTapNoteEffect ObtainTapNoteEffect() {
		// Scans at most Count slots starting at the cursor, wrapping with modulo. For Count 4 and
		// cursor 3 it checks slots 3, 0, 1, 2 in that order.
		for (int i = tapNotePoolIndex; i < tapNotePoolIndex + tapNotePool.Count; i++) {
			int index = i % tapNotePool.Count;
			if (!tapNotePool[index].enabled) {
				// The cursor moves one step past its old value, not past the slot that was found.
				// In the example above, finding slot 0 leaves the cursor at 0.
				tapNotePoolIndex = (tapNotePoolIndex + 1) % tapNotePool.Count;
				return tapNotePool[index];
			}
		}
		// When every tap effect is busy, or the pool is empty, the caller gets null and the effect
		// is skipped.
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestTapNoteEffect(int channel, Vector3 globalPosition, Quaternion globalRotation, NotePressedGrade grade) {
		if (!enableNoteEffect) {
			return;
		}
		GameSceneTapNoteEffect effect = ObtainTapNoteEffect();
		if (effect == null) {
			return;
		}
		effect.gameObject.transform.position = globalPosition;
		effect.gameObject.transform.rotation = globalRotation;
		effect.PlayGrade(grade);
	}

	#endregion

	#region For waypoints

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameSceneWaypointNoteEffect CreateWaypointNoteEffect() {
		GameObject gameObject = Instantiate(waypointNoteEffectPrefab, new Vector3(0.0f, 100f, 0.0f), Quaternion.identity) as GameObject;
		// Parented to the ring so the effect moves with the ring's transform.
		// GameSceneRing.instance must already exist when Start runs.
		gameObject.transform.parent = GameSceneRing.instance.transform;
		gameObject.transform.localScale = effectScale;
		GameSceneWaypointNoteEffect retval = gameObject.GetComponent<GameSceneWaypointNoteEffect>();
		retval.shellParticleSystem.startSize = 2f * effectScale.x;
		return retval;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameSceneWaypointNoteEffect ObtainWaypointNoteEffect() {
		for (int i = waypointNotePoolIndex; i < waypointNotePoolIndex + waypointNotePool.Count; i++) {
			int index = i % waypointNotePool.Count;
			if (!waypointNotePool[index].enabled) {
				waypointNotePoolIndex = (waypointNotePoolIndex + 1) % waypointNotePool.Count;
				return waypointNotePool[index];
			}
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestWaypointNoteEffect(Vector3 globalPosition, NotePressedGrade grade) {
		if (!enableNoteEffect) {
			return;
		}
		GameSceneWaypointNoteEffect effect = ObtainWaypointNoteEffect();
		if (effect == null) {
			return;
		}
		effect.gameObject.transform.position = globalPosition;
		effect.PlayGrade(grade);
	}

	#endregion

	#region For path note effect

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameScenePathNoteEffect CreatePathNoteEffect() {
		GameObject gameObject;
		gameObject = Instantiate(pathNoteEffectPrefab, new Vector3(0.0f, 100f, 0.0f), Quaternion.identity) as GameObject;
		gameObject.transform.parent = GameSceneRing.instance.transform;
		gameObject.transform.localScale = effectScale;
		return gameObject.GetComponent<GameScenePathNoteEffect>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameScenePathNoteEffect ObtainPathNoteEffect() {
		for (int i = pathNotePoolIndex; i < pathNotePoolIndex + pathNotePool.Count; i++) {
			int index = i % pathNotePool.Count;
			if (!pathNotePool[index].enabled) {
				pathNotePoolIndex = (pathNotePoolIndex + 1) % pathNotePool.Count;
				return pathNotePool[index];
			}
		}
		// A full path pool grows by one new effect instead of failing, and its index is its
		// position in the list.
		GameScenePathNoteEffect effect = CreatePathNoteEffect();
		effect.index = pathNotePool.Count;
		pathNotePool.Add(effect);
		return effect;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestPathNoteEffect(Vector3 position, NotePressedGrade grade) {
		GameScenePathNoteEffect effect = ObtainPathNoteEffect();
		// The incoming position is in the ring's local space and is converted to world space
		// before the effect is placed.
		effect.gameObject.transform.position = GameSceneRing.instance.transform.TransformPoint(position);
		effect.PlayGrade(grade);
	}

	#endregion

	#region FOr Grade Effect

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameSceneGradeEffect CreateGradeEffect() {
		GameObject gameObject = Instantiate(gradeEffectPrefab, new Vector3(0.0f, 100f, 0.0f), Quaternion.identity) as GameObject;
		gameObject.transform.localScale = effectScale;
		return gameObject.GetComponent<GameSceneGradeEffect>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameSceneGradeEffect ObtainGradeEffect() {
		for (int i = gradePoolIndex; i < gradePoolIndex + gradePool.Count; i++) {
			int index = i % gradePool.Count;
			if (!gradePool[index].enabled) {
				gradePoolIndex = (gradePoolIndex + 1) % gradePool.Count;
				return gradePool[index];
			}
		}
		// When all grade effects are busy the pool grows, so a grade request is never dropped.
		GameSceneGradeEffect effect = CreateGradeEffect();
		effect.index = gradePool.Count;
		gradePool.Add(effect);
		return effect;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestGradeEffect(Vector3 worldPosition, NotePressedGrade grade) {
		GameSceneGradeEffect effect = ObtainGradeEffect();
		effect.gameObject.transform.position = worldPosition;
		// Picks the sprite that matches the grade. Any other grade value leaves the renderer with
		// no sprite.
		if (grade == NotePressedGrade.Perfect) {
			effect.spriteRenderer.sprite = perfectGradeSprite;
		} else if (grade == NotePressedGrade.Great) {
			effect.spriteRenderer.sprite = greatGradeSprite;
		} else if (grade == NotePressedGrade.Good) {
			effect.spriteRenderer.sprite = goodGradeSprite;
		} else if (grade == NotePressedGrade.Miss) {
			effect.spriteRenderer.sprite = missGradeSprite;
		} else {
			effect.spriteRenderer.sprite = null;
		}
		effect.PlayGrade(grade);
	}

	#endregion

	#region For special effects


	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CreateRippleEffect(Vector3 position) {
		// Ripples are not pooled, so each call instantiates a fresh copy of the prefab.
		if (!enableNoteEffect) {
			return;
		}
		Instantiate(rippleEffectPrefab, position, Quaternion.identity);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CreateFlawlessEffect () {
		// Both full-combo and flawless effects load their prefab from Resources asynchronously
		// through the coroutine below.
		StartCoroutine(CreateEffectFromRes("Prefabs/effectFlawless"));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CreateFullComboEffect() {
		StartCoroutine(CreateEffectFromRes("Prefabs/effectFullCombo"));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	IEnumerator CreateEffectFromRes(string path) {
		ResourceRequest request = Resources.LoadAsync(path);
		// Yielding the request suspends the coroutine until the asset has finished loading.
		yield return request;
		GameObject go = request.asset as GameObject;
		GameObject effectClone = (GameObject)GameObject.Instantiate(go);
		// The clone is parented under worldTransform, which places it in that part of the scene
		// hierarchy.
		effectClone.transform.parent = worldTransform;
	}

	#endregion

}
