/*
 * Runs a hold-to-charge reward screen: holding the mouse button fills energy, and releasing at
 * full energy switches the screen on. After that a second value, postEnergy, ramps up to reveal
 * the song cover. Start hides the listed objects and caches the ring transforms and rotations, and
 * OnEnable fits the orthographic camera and applies the stored hint and volume preferences. Each
 * frame, Update reads input, advances energy and postEnergy, and maps both onto ring spin, scales,
 * alpha and volume. A tap once postEnergy reaches 2 dismisses the screen, and
 * OnDismissAnimationCompleted then calls dismissAction and destroys the object 0.1 s later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AwardScreen : MonoBehaviour
{
	public Camera camera;

	public int songId;

	public bool isNew;

	public List<GameObject> gameObjectsToDisable;

	public SpriteRenderer finalGlowRenderer;

	public Transform[] ringTransforms;

	private int ringCount;

	/// <summary>
	/// Accumulated Euler angles per ring, indexed like ringTransforms and angularSpeed; Update adds
	/// to the Z angle and writes it back every frame.
	/// </summary>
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

	public SpriteRenderer coverRenderer;

	private Transform coverRendererTransform;

	private Vector3 coverRendererPosition;

	public GameObject newTagObject;

	public SpriteRenderer holdHintRenderer;

	public GameObject flashBombObject;

	public bool pressed;

	public bool chargable;

	public float chargeSpeed;

	public float energy;

	/// <summary>
	/// After switching on, this eases toward 1 until 0.9, then grows linearly up to 10; a tap is
	/// accepted once it reaches 2.
	/// </summary>
	public float postEnergy;

	public float[] angularSpeed;

	/// <summary>
	/// Energy floored to a multiple of 0.2, for example 0.47 becomes 0.4.
	/// </summary>
	private float lastSubringLevelEnergy;

	/// <summary>
	/// Real time at which energy first reached 1; zero means the spark animation has not started.
	/// </summary>
	private float timeSinceSparkAppear;

	public float timeElapsedForSineFunction;

	public bool switchedOn;

	private bool playedNewSongSfx;

	public Action dismissAction;

	public Sprite[] holdHintSprite;

	public AudioClip layerSfx;

	public AudioClip explodeSfx;

	public AudioClip goldenSubringSfx;

	public AudioSource finalGlowSfxPlayer;

	public AudioSource goldenRingSfxPlayer;

	/// <summary>
	/// Highest 0.2 step already sounded during the current hold; reset to 0 whenever not charging.
	/// </summary>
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
		ringCount = ringTransforms.Length;
		eularRotations = new Vector3[ringCount];
		// Update indexes angularSpeed with the same i, so it needs at least ringCount entries.
		for (int i = 0; i < ringCount; i++)
		{
			eularRotations[i] = ringTransforms[i].eulerAngles;
		}
		midRingTransform = midRingRenderer.transform;
		midRingScale = midRingTransform.localScale;
		goldenRingTransform = goldenRingRenderer.transform;
		goldenSubringTransform = goldenSubringRenderer.transform;
		goldenCircleTransform = goldenCircleRenderer.transform;
		sparkTransform = sparkRenderer.transform;
		coverRendererTransform = coverRenderer.transform;
		SongCoverCache.Request(songId, coverRenderer);
		newTagObject.SetActive(isNew);
	}

	private void OnEnable()
	{
		float aspect = (float)Screen.width / (float)Screen.height;
		float logicalWidth = 2048f;
		float logicalHeight = logicalWidth / aspect;
		// Half of a 2048-wide logical height at 100 units per world unit; for example, at 16:9 the
		// height is 1152, so the size is 5.76.
		camera.orthographicSize = logicalHeight / 200f;
		// The default of 1 keeps the hint visible until the first successful charge stores 0.
		if (PlayerPrefs.GetInt("didShowHoldHint", 1) == 0)
		{
			holdHintRenderer.gameObject.SetActive(false);
		}
		else
		{
			// The language value is used directly as an index, so there must be one sprite per
			// language.
			holdHintRenderer.sprite = holdHintSprite[(int)GlobalVariables.language];
		}
		// Update later overwrites finalGlowSfxPlayer.volume every frame, so this lasting setting
		// only holds for goldenRingSfxPlayer.
		float @float = PlayerPrefs.GetFloat("didHoldHintBgmVolump", 0.7f);
		finalGlowSfxPlayer.volume = @float;
		goldenRingSfxPlayer.volume = @float;
	}

	public void OnEnterAnimationCompleted()
	{
		// Holding the button has no charging effect until this is called.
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
		GetComponent<Animator>().SetBool("isReady", false);
	}

	public void OnDismissAnimationCompleted()
	{
		// dismissAction runs now, and destruction follows 0.1 s later by name-based Invoke.
		Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
		if (dismissAction != null)
		{
			dismissAction();
		}
	}

	private void OnDismissAnimationCompletedDelayed()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		// This is checked before the charge logic, so the same frame's click cannot both switch on
		// and dismiss.
		if (switchedOn && postEnergy >= 2f && Input.GetMouseButtonDown(0))
		{
			Dismiss();
		}
		if (!switchedOn)
		{
			// The previous state gives the press and release edges used to start and stop the ring
			// sound.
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
				// Switching on happens only on release at full energy; an early release makes the
				// energy decay instead.
				if (energy >= 1f)
				{
					switchedOn = true;
					if (holdHintRenderer.gameObject.activeSelf)
					{
						PlayerPrefs.SetInt("didShowHoldHint", 0);
						PlayerPrefs.Save();
						holdHintRenderer.gameObject.SetActive(false);
					}
					energy = 0f;
					SoundEffectPlayer.instance.PlaySfx(explodeSfx);
				}
				else
				{
					// The energy decays at a rate of 3 per second; at 60 fps, an energy of 0.6
					// loses 0.03 in one frame.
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
				// The value eases toward 1; from 0 with a deltaTime of 0.1, it gains 0.3.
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
			coverRenderer.gameObject.SetActive(true);
		}
		for (int i = 0; i < ringCount; i++)
		{
			// The spin rate scales from 1x at energy 0 to 10x at energy 1.
			eularRotations[i].z += angularSpeed[i] * Time.deltaTime * (1f + energy * 9f);
			ringTransforms[i].eulerAngles = eularRotations[i];
		}
		timeElapsedForSineFunction += Time.deltaTime * (1f + energy * 4f);
		// Wrapping at 2π keeps the sin(6t) and sin(2t) waves continuous, since both complete whole
		// cycles.
		if (timeElapsedForSineFunction >= Mathf.PI * 2f)
		{
			timeElapsedForSineFunction -= Mathf.PI * 2f;
		}
		Color glowColor = finalGlowRenderer.color;
		if (switchedOn)
		{
			glowColor.a = 1f;
			finalGlowSfxPlayer.volume = energy;
		}
		else
		{
			float minAlpha = Mathf.Lerp(0f, 0.75f, energy);
			float maxAlpha = Mathf.Lerp(0f, 1f, energy);
			// The alpha pulses between minAlpha and maxAlpha; at energy 0.5 that range is 0.375 to
			// 0.5.
			glowColor.a = (Mathf.Sin(timeElapsedForSineFunction * 6f) + 1f) * ((maxAlpha - minAlpha) / 2f) + minAlpha;
			finalGlowSfxPlayer.volume = 0f;
		}
		// The volume follows the glow alpha squared, replacing the values set in both branches
		// above.
		finalGlowSfxPlayer.volume = glowColor.a * glowColor.a;
		finalGlowRenderer.color = glowColor;
		// The mid ring scale oscillates between 0.8 and 0.9.
		midRingScale.x = Mathf.Sin(timeElapsedForSineFunction * 6f) / 20f + 0.05f + 0.8f;
		midRingScale.y = midRingScale.x;
		midRingTransform.localScale = midRingScale;
		Color midRingColor = midRingRenderer.color;
		midRingColor.a = Mathf.Sin(Time.timeSinceLevelLoad * 8f) * 0.25f + 0.75f;
		midRingRenderer.color = midRingColor;
		Color holdHintColor = holdHintRenderer.color;
		holdHintColor.a = pressed ? 0f : (Mathf.Sin(Time.timeSinceLevelLoad * 8f) * 0.5f + 0.5f);
		holdHintRenderer.color = holdHintColor;
		goldenRingScale.x = Mathf.Lerp(1.5f, 0.165f, energy);
		goldenRingScale.y = goldenRingScale.x;
		goldenRingTransform.localScale = goldenRingScale;
		Color goldenRingColor = goldenRingRenderer.color;
		goldenRingColor.a = Mathf.Lerp(0.7f, 1f, energy);
		goldenRingRenderer.color = goldenRingColor;
		if (pressed && chargable)
		{
			// For example, energy 0.47 gives (int)2.35 = 2, so 0.4; the sound plays each time a
			// new 0.2 step is crossed while holding.
			lastSubringLevelEnergy = (int)(energy * 5f) / 5f;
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
		// Progress within the current step is scaled to 0..1; energy 0.47 at step 0.4 gives 0.35.
		float subringProgress = energy - lastSubringLevelEnergy;
		if (subringProgress < 0f)
		{
			subringProgress = 0f;
		}
		subringProgress *= 5f;
		goldenSubringScale.x = Mathf.Lerp(1.5f, 0.165f, subringProgress);
		goldenSubringScale.y = goldenSubringScale.x;
		goldenSubringTransform.localScale = goldenSubringScale;
		Color subringColor = goldenRingRenderer.color;
		subringColor.a = Mathf.Lerp(0.7f, 1f, subringProgress);
		goldenRingRenderer.color = subringColor;
		// Mathf.Lerp clamps t to [0,1], so above a postEnergy of 1 the circle stays at scale 1.5
		// and alpha 0.3.
		goldenCircleScale.x = Mathf.Lerp(0.165f, 1.5f, postEnergy);
		goldenCircleScale.y = goldenCircleScale.x;
		goldenCircleTransform.localScale = goldenCircleScale;
		Color goldenCircleColor = goldenCircleRenderer.color;
		goldenCircleColor.a = Mathf.Lerp(1f, 0.3f, postEnergy);
		goldenCircleRenderer.color = goldenCircleColor;
		if (timeSinceSparkAppear != 0f)
		{
			// The spark animates over 1/3 s: its scale grows along a square-root curve while its
			// alpha fades quadratically.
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
		Color white = whiteRenderer.color;
		if (postEnergy < 1f)
		{
			// The alpha is negative until postEnergy reaches about 0.41, and it reaches 1 at about
			// 0.82.
			white.a = Mathf.Lerp(-0.2f, 1f, postEnergy * postEnergy * 1.5f);
		}
		else
		{
			// The alpha fades from 1 at postEnergy 1.5 to 0 at 2.5, and falls below 0.5 just past
			// 2, where the one-time sound plays.
			white.a = Mathf.Lerp(1f, 0f, postEnergy - 1.5f);
			if (white.a < 0.5f && !playedNewSongSfx)
			{
				SoundEffectPlayer.instance.PlayGoodStunSfx();
				playedNewSongSfx = true;
			}
		}
		whiteRenderer.color = white;
		// The cover bobs vertically by up to 0.1 units.
		coverRendererPosition.y = Mathf.Sin(timeElapsedForSineFunction * 2f) * 0.1f;
		coverRendererTransform.localPosition = coverRendererPosition;
	}

	private void PlayLayerExpandedSoundEffect()
	{
		SoundEffectPlayer.instance.PlaySfx(layerSfx);
	}
}
