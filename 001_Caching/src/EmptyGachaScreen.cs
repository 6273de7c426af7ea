/*
 * Runs a hold-to-charge reveal effect: holding the mouse button fills energy, and releasing it at
 * full charge switches to a post phase where postEnergy rises until the screen dismisses. Update
 * derives every ring's rotation, scale and alpha each frame from energy, postEnergy and a wrapped
 * sine timer. Start must cache the transforms and initial rotations before Update runs. Dismissal
 * passes through the Animator: Dismiss clears a bool, and OnDismissAnimationCompleted runs
 * dismissAction and schedules a delayed call.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmptyGachaScreen : MonoBehaviour
{
	public Camera camera;

	public int collectionEventId;

	public GameObject backgroundObject;

	public List<GameObject> gameObjectsToDisable;

	public System.Action dismissAction;

	public SpriteRenderer finalGlowRenderer;

	public Transform[] ringTransforms;

	private int ringCount;

	private Vector3[] eularRotations;

	public SpriteRenderer midRingRenderer;

	private Transform midRingTransform;

	private Vector3 midRingScale;

	public SpriteRenderer goldenRingRenderer;

	private Transform goldenRingTransform;

	private Vector3 goldenRingScale;

	public SpriteRenderer goldenSubringRenderer;

	private Transform goldenSubringTransform;

	private Vector3 goldenSubringScale;

	public SpriteRenderer goldenCircleRenderer;

	private Transform goldenCircleTransform;

	private Vector3 goldenCircleScale;

	public SpriteRenderer sparkRenderer;

	private Transform sparkTransform;

	private Vector3 sparkScale;

	public SpriteRenderer whiteRenderer;

	public SpriteRenderer holdHintRenderer;

	public GameObject flashBombObject;

	public bool pressed;

	public bool chargable;

	public float chargeSpeed;

	public float energy;

	public float postEnergy;

	public float[] angularSpeed;

	private float lastSubringLevelEnergy;

	private float timeSinceSparkAppear;

	public float timeElapsedForSineFunction;

	public bool switchedOn;

	private bool playedNewSongSfx;

	public Sprite[] holdHintSprite;

	public AudioClip layerSfx;

	public AudioClip explodeSfx;

	public AudioClip goldenSubringSfx;

	public AudioSource finalGlowSfxPlayer;

	public AudioSource goldenRingSfxPlayer;

	public SpriteRenderer hachiIconRenderer;

	public SpriteRenderer collectibleIconRenderer;

	private float lastSubringLevel;

	private void Start()
	{
		if (gameObjectsToDisable != null)
		{
			foreach (GameObject item in gameObjectsToDisable)
			{
				item.SetActive(false);
			}
		}
		// Rotations are accumulated in eularRotations instead of read back from each transform.
		// angularSpeed needs at least ringCount entries.
		ringCount = ringTransforms.Length;
		eularRotations = new Vector3[ringCount];
		for (int i = 0; i < ringCount; i++)
		{
			eularRotations[i] = ringTransforms[i].eulerAngles;
		}
		midRingTransform = midRingRenderer.transform;
		goldenRingTransform = goldenRingRenderer.transform;
		goldenSubringTransform = goldenSubringRenderer.transform;
		goldenCircleTransform = goldenCircleRenderer.transform;
		sparkTransform = sparkRenderer.transform;
		midRingScale = midRingTransform.localScale;
		if (collectionEventId != 0)
		{
			collectibleIconRenderer.gameObject.SetActive(true);
			hachiIconRenderer.gameObject.SetActive(false);
			// SetRendererSprite is the callback that receives the sprite for this event id.
			CollectibleImageCache.RequestItemImage(collectionEventId, SetRendererSprite);
		}
		else
		{
			collectibleIconRenderer.gameObject.SetActive(false);
			hachiIconRenderer.gameObject.SetActive(true);
		}
	}

	private void OnEnable()
	{
		// The camera is sized so the view is always 2048 px wide at 100 px per unit. For example,
		// at 1920x1080 the aspect is about 1.778, the height is 1152 and the size is 5.76, giving
		// a visible width of 20.48 units.
		int referenceWidth = 2048;
		float aspect = (float)Screen.width * 1f / (float)Screen.height;
		float referenceHeight = (float)referenceWidth / aspect;
		camera.orthographicSize = referenceHeight / 200f;
		// When the stored flag is nonzero, which is the default of 1, the hint is shown in the
		// current language. Update writes 0 after the first successful charge.
		if (PlayerPrefs.GetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(238186), 1) != 0)
		{
			holdHintRenderer.sprite = holdHintSprite[(int)GlobalVariables.language];
		}
		else
		{
			holdHintRenderer.gameObject.SetActive(false);
		}
		float volume = PlayerPrefs.GetFloat(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(238218), 0.7f);
		finalGlowSfxPlayer.volume = volume;
		goldenRingSfxPlayer.volume = volume;
	}

	public void OnEnterAnimationCompleted()
	{
		chargable = true;
	}

	private void Dismiss()
	{
		if (gameObjectsToDisable != null)
		{
			foreach (GameObject item in gameObjectsToDisable)
			{
				item.SetActive(true);
			}
		}
		GetComponent<Animator>().SetBool(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(161356), false);
	}

	public void OnDismissAnimationCompleted()
	{
		// The delay is 0.1 seconds of scaled time. dismissAction runs immediately, before that
		// delay ends.
		Invoke(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(238114), 0.1f);
		if (dismissAction != null)
		{
			dismissAction();
		}
	}

	private void OnDismissAnimationCompletedDelayed()
	{
		Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		// Dismiss runs on every frame once postEnergy reaches 1, not only on the first.
		if (switchedOn && postEnergy >= 1f)
		{
			Dismiss();
		}
		if (!switchedOn)
		{
			// pressed stays true from the button-down frame until the button-up frame. wasPressed
			// catches the press and release edges, which start and stop the looping sound.
			bool wasPressed = pressed;
			if (pressed)
			{
				pressed = !Input.GetMouseButtonUp(0);
			}
			else
			{
				pressed = Input.GetMouseButtonDown(0);
			}
			if (pressed)
			{
				if (!wasPressed)
				{
					goldenRingSfxPlayer.Play();
				}
				if (chargable)
				{
					energy += chargeSpeed * Time.deltaTime;
					if (energy > 1f)
					{
						energy = 1f;
					}
				}
			}
			else
			{
				if (wasPressed)
				{
					goldenRingSfxPlayer.Stop();
				}
				// Releasing at full charge switches the screen on. Energy drops to 0, so the rings
				// slow and the golden ring grows back.
				if (energy >= 1f)
				{
					switchedOn = true;
					if (holdHintRenderer.gameObject.activeSelf)
					{
						PlayerPrefs.SetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(238186), 0);
						PlayerPrefs.Save();
						holdHintRenderer.gameObject.SetActive(false);
					}
					energy = 0f;
					SoundEffectPlayer.instance.PlaySfx(explodeSfx);
				}
				else
				{
					// This is exponential decay. At 60 fps energy is multiplied by about 0.95 each
					// frame.
					energy -= energy * Time.deltaTime * 3f;
					if (energy < 0f)
					{
						energy = 0f;
					}
				}
			}
		}
		if (switchedOn)
		{
			if (postEnergy < 0.9f)
			{
				// Below 0.9 the value eases toward 1. Above that it climbs linearly and stops
				// changing at 10.
				postEnergy += (1f - postEnergy) * Time.deltaTime * 3f;
			}
			else if (postEnergy < 10f)
			{
				postEnergy += chargeSpeed * Time.deltaTime * 2f;
			}
		}
		if (postEnergy > 1f)
		{
			flashBombObject.SetActive(false);
		}
		for (int i = 0; i < ringCount; i++)
		{
			// Energy scales ring speed from 1x at rest to 10x at full charge.
			eularRotations[i].z += angularSpeed[i] * Time.deltaTime * (1f + energy * 9f);
			ringTransforms[i].eulerAngles = eularRotations[i];
		}
		timeElapsedForSineFunction += Time.deltaTime * (1f + energy * 4f);
		// Wrapping at 2π is seamless because the timer is multiplied by 6 inside sin, and 2π is a
		// whole number of sin(6t) periods.
		if (timeElapsedForSineFunction >= 6.2831855f)
		{
			timeElapsedForSineFunction -= 6.2831855f;
		}
		Color glowColor = finalGlowRenderer.color;
		if (switchedOn)
		{
			glowColor.a = 1f;
		}
		else
		{
			// At energy 0.5 the alpha pulses between 0.375 and 0.5. Volume follows alpha squared.
			float minAlpha = Mathf.Lerp(0f, 0.75f, energy);
			float maxAlpha = Mathf.Lerp(0f, 1f, energy);
			glowColor.a = (Mathf.Sin(timeElapsedForSineFunction * 6f) + 1f) * ((maxAlpha - minAlpha) / 2f) + minAlpha;
		}
		finalGlowSfxPlayer.volume = glowColor.a * glowColor.a;
		finalGlowRenderer.color = glowColor;
		// The mid ring breathes between scales 0.8 and 0.9.
		midRingScale.x = Mathf.Sin(timeElapsedForSineFunction * 6f) / 20f + 0.05f + 0.8f;
		midRingScale.y = midRingScale.x;
		midRingTransform.localScale = midRingScale;
		Color midRingColor = midRingRenderer.color;
		midRingColor.a = Mathf.Sin(Time.timeSinceLevelLoad * 8f) * 0.25f + 0.75f;
		midRingRenderer.color = midRingColor;
		Color hintColor = holdHintRenderer.color;
		hintColor.a = ((!pressed) ? (Mathf.Sin(Time.timeSinceLevelLoad * 8f) * 0.5f + 0.5f) : 0f);
		holdHintRenderer.color = hintColor;
		goldenRingScale.x = Mathf.Lerp(1.5f, 0.165f, energy);
		goldenRingScale.y = goldenRingScale.x;
		goldenRingTransform.localScale = goldenRingScale;
		if (pressed && chargable)
		{
			// Energy is floored to steps of 0.2. For example, 0.47 becomes 0.4, and a sound plays
			// each time a new step is reached while holding.
			lastSubringLevelEnergy = (float)(int)(energy * 5f) / 5f;
			if (lastSubringLevel < lastSubringLevelEnergy)
			{
				SoundEffectPlayer.instance.PlaySfx(goldenSubringSfx);
				lastSubringLevel = lastSubringLevelEnergy;
			}
		}
		else
		{
			lastSubringLevel = 0f;
		}
		// lastSubringLevelEnergy is not reset on release, so decaying energy can drop below it.
		// The clamp keeps progress at 0 until the next hold. For example, 0.47 gives (0.47 − 0.4)
		// × 5 = 0.35.
		float subringProgress = energy - lastSubringLevelEnergy;
		if (subringProgress < 0f)
		{
			subringProgress = 0f;
		}
		subringProgress *= 5f;
		goldenSubringScale.x = Mathf.Lerp(1.5f, 0.165f, subringProgress);
		goldenSubringScale.y = goldenSubringScale.x;
		goldenSubringTransform.localScale = goldenSubringScale;
		Color goldenRingColor = goldenRingRenderer.color;
		goldenRingColor.a = Mathf.Lerp(0.7f, 1f, subringProgress);
		goldenRingRenderer.color = goldenRingColor;
		goldenCircleScale.x = Mathf.Lerp(0.165f, 1.5f, postEnergy);
		goldenCircleScale.y = goldenCircleScale.x;
		goldenCircleTransform.localScale = goldenCircleScale;
		Color goldenCircleColor = goldenCircleRenderer.color;
		goldenCircleColor.a = Mathf.Lerp(1f, 0.3f, postEnergy);
		goldenCircleRenderer.color = goldenCircleColor;
		// Zero means the spark has not started. It starts when energy reaches exactly 1, which the
		// clamp at charge makes reachable. This class never resets it, so the spark plays once,
		// over 1/3 second of real time.
		if (timeSinceSparkAppear != 0f)
		{
			float sparkProgress = (Time.realtimeSinceStartup - timeSinceSparkAppear) * 3f;
			if (sparkProgress > 1f)
			{
				sparkProgress = 1f;
			}
			sparkScale.x = Mathf.Lerp(0f, 1f, Mathf.Sqrt(sparkProgress));
			sparkScale.y = sparkScale.x;
			sparkTransform.localScale = sparkScale;
			Color sparkColor = sparkRenderer.color;
			sparkColor.a = Mathf.Lerp(1f, 0f, sparkProgress * sparkProgress);
			sparkRenderer.color = sparkColor;
		}
		else if (energy == 1f)
		{
			timeSinceSparkAppear = Time.realtimeSinceStartup;
		}
		Color whiteColor = whiteRenderer.color;
		if (postEnergy < 1f)
		{
			// Lerp clamps t, so alpha starts at −0.2 (invisible) and reaches 1 once postEnergy² ×
			// 1.5 ≥ 1, at about 0.816. The background is then destroyed once.
			whiteColor.a = Mathf.Lerp(-0.2f, 1f, postEnergy * postEnergy * 1.5f);
			if (whiteColor.a == 1f && backgroundObject != null)
			{
				Object.Destroy(backgroundObject);
				backgroundObject = null;
			}
		}
		else
		{
			// The white overlay holds at 1 until postEnergy reaches 1.5, then fades to 0 by 2.5.
			whiteColor.a = Mathf.Lerp(1f, 0f, postEnergy - 1.5f);
		}
		whiteRenderer.color = whiteColor;
	}

	private void PlayLayerExpandedSoundEffect()
	{
		SoundEffectPlayer.instance.PlaySfx(layerSfx);
	}

	private void SetRendererSprite(Sprite s)
	{
		collectibleIconRenderer.sprite = s;
	}
}
