/*
 * Runs a hold-to-charge reveal for an event award. Start hides the listed objects, asks the caches
 * for the cover or icon sprite and the collectible image, and stores the ring transforms. Each
 * Update reads the mouse button: holding raises energy, which speeds up the rings and shrinks the
 * golden rings. Releasing at full energy sets switchedOn, and postEnergy then grows to drive the
 * white flash, the golden circle and the cover reveal. Once postEnergy reaches 2, a click calls
 * Dismiss, and OnDismissAnimationCompleted later runs dismissAction and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionEventAwardScreen : MonoBehaviour
{
	public Camera camera;

	public int eventId; // Id of the collection event

	public int songId;

	public int itemId;

	public int coinAmount;

	public int collectibleAmount;

	public bool isNew;

	public List<GameObject> gameObjectsToDisable;

	public Action dismissAction;

	public SpriteRenderer collectibleRenderer;

	public SpriteRenderer finalGlowRenderer;

	public Transform[] ringTransforms;
	private int ringCount;
	/// <summary>
	/// A copy of each ring's angles, so z can add up frame after frame without reading eulerAngles
	/// back.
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
	public Sprite[] holdHintSprite;

	public AudioClip layerSfx;
	public AudioClip explodeSfx;
	public AudioClip goldenSubringSfx;
	public AudioSource finalGlowSfxPlayer;
	public AudioSource goldenRingSfxPlayer;

	public GameObject flashBombObject;

	public bool pressed;
	public bool chargable;
	public float chargeSpeed;
	/// <summary>
	/// Charge in the range 0 to 1; it rises while held, is clamped at 1 and decays after release.
	/// </summary>
	public float energy;
	/// <summary>
	/// Grows after switchedOn; Update checks it against 0.9, 1, 2 and 10.
	/// </summary>
	public float postEnergy;
	/// <summary>
	/// Read by ring index in Update, so it needs at least ringCount entries.
	/// </summary>
	public float[] angularSpeed;
	/// <summary>
	/// Energy rounded down to a step of 0.2.
	/// </summary>
	private float lastSubringLevelEnergy;
	/// <summary>
	/// Realtime stamp of the spark's start; zero means the spark has not started.
	/// </summary>
	private float timeSinceSparkAppear;
	private float lastSubringLevel;
	public float timeElapsedForSineFunction;
	public bool switchedOn;

	private bool playedNewSongSfx;

	void Start()
	{
		if( gameObjectsToDisable != null )
		{
			foreach( GameObject gameObject in gameObjectsToDisable )
			{
				gameObject.SetActive( false );
			}
		}
		ringCount = ringTransforms.Length;
		eularRotations = new Vector3[ringCount];
		for (int k = 0; k < ringCount; k++)
		{
			eularRotations[k] = ringTransforms[k].eulerAngles;
		}

		midRingTransform = midRingRenderer.transform;
		midRingScale = midRingTransform.localScale;

		goldenRingTransform = goldenRingRenderer.transform;

		goldenSubringTransform = goldenSubringRenderer.transform;

		goldenCircleTransform = goldenCircleRenderer.transform;

		sparkTransform = sparkRenderer.transform;
		coverRendererTransform = coverRenderer.transform;

		// Only one branch runs: songId comes before itemId, which comes before collectibleAmount.
		// If all three are zero, the cover is left unchanged.
		if (songId != 0) // Data is for a song
		{
			coverRendererTransform.localScale = Vector3.one;

			// Request song cover
			SongCoverCache.Request(songId, coverRenderer);

			newTagObject.SetActive(isNew);
		}
		else if (itemId != 0) // A music box item.
		{
			coverRendererTransform.localScale	  = new Vector3 (1.6f, 1.6f, 1.0f);

			// Request icon image
			ItemIconCache.Request (itemId, coverRenderer);
		}
		else if (collectibleAmount != 0)
		{
			coverRendererTransform.localScale = new Vector3 (1.6f, 1.6f, 1.0f);

			// If the icon is not ready, set null sprite to coverRenderer as default.
			coverRenderer.sprite = null;

			// Request image for event collectible icon
			CollectibleIconCache.RequestItemIcon (eventId, OnCollectibleIconReadyForCollectibleDrawn);
		}

		// Load image for event collectible
		CollectibleImageCache.RequestItemImage (eventId, OnCollectibleImageReady);
	}
		
	void OnEnable()
	{
		// The hint shows unless the pref is 0, and the first successful charge writes 0.
		if( PlayerPrefs.GetInt( "tutorial_tap_sparking", 1 ) == 0 )
		{
			holdHintRenderer.gameObject.SetActive(false);
		}
		else
		{
			// Needs one sprite for each language value.
			holdHintRenderer.sprite = this.holdHintSprite[(int)GlobalVariables.language];
		}

		// The visible width stays 20.48 world units at any aspect; at 1920x1080, size is 1152 and
		// orthographicSize is 5.76.
		int height = 2048;

		float aspect = Screen.width * 1.0f / Screen.height;
		float size = height / aspect;
		camera.orthographicSize = size / 200;
		finalGlowSfxPlayer.volume = PlayerPrefs.GetFloat( "sound_effect", 0.7f );
		goldenRingSfxPlayer.volume = PlayerPrefs.GetFloat( "sound_effect", 0.7f );
	}
		
	public void OnCollectibleImageReady (Sprite sprite)
	{
		collectibleRenderer.sprite = sprite;
		finalGlowRenderer.sprite = sprite;
	}
	public void OnCollectibleIconReadyForCollectibleDrawn (Sprite sprite)
	{
		coverRenderer.sprite = sprite;
	}
	// Handler for OnEnterAnimationCompleted
	public void OnEnterAnimationCompleted()
	{
		chargable = true;
	}

	private void Dismiss()
	{
		if( gameObjectsToDisable != null )
		{
			foreach( GameObject gameObject in gameObjectsToDisable )
			{
				gameObject.SetActive( true );
			}
		}

		// Dismiss only sets the animator flag; destruction waits for
		// OnDismissAnimationCompleted.
		GetComponent<Animator>().SetBool("isTouched", true);
	}
	// Handler for OnDismissAnimationCompleted
	public void OnDismissAnimationCompleted()
	{
		// Destruction waits 0.1 s, but dismissAction runs at once, before the object is destroyed.
		Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
		if( dismissAction != null )
		{
			dismissAction.Invoke();
		}
	}
	private void OnDismissAnimationCompletedDelayed()
	{
		Destroy(gameObject);
		
	}
		
	void Update()
	{
		// Once switched on, holding no longer charges, and a click only dismisses after postEnergy
		// reaches 2.
		if (switchedOn)
		{
			if( postEnergy >= 2 )
			{
				if( Input.GetMouseButtonDown(0))
				{
					Dismiss();
				}
			}
		}
		else
		{
			// Keeping the previous state lets press and release edges start and stop the golden
			// ring sound.
			bool wasPressed = pressed;
			if (pressed)
			{
				// Stays pressed until a button-up is seen.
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
				// Before OnEnterAnimationCompleted, holding plays the sound but adds no charge.
				if (chargable)
				{
					energy += chargeSpeed * Time.deltaTime;
					if (energy > 1)
					{
						energy = 1;
					}
				}
			}
			else
			{
				if (wasPressed)
				{
					goldenRingSfxPlayer.Stop();
				}
				// Energy only reaches 1 through the clamp, so the reveal needs a release after a
				// full charge.
				if (energy >= 1)
				{
					switchedOn = true;
					if( holdHintRenderer.gameObject.activeSelf )
					{
						PlayerPrefs.SetInt("tutorial_tap_sparking", 0);
						PlayerPrefs.Save();
						holdHintRenderer.gameObject.SetActive(false);
					}
					energy = 0f;
					SoundEffectPlayer.instance.PlaySfx (explodeSfx);
				}
				else
				{
					// Decays by about a factor of (1 - 3·dt) each frame.
					energy -= energy * Time.deltaTime * 3;
					if (energy < 0)
					{
						energy = 0f;
					}
				}
			}
		}

		if (switchedOn)
		{
			// Eases toward 1 until 0.9, then grows at twice chargeSpeed until 10. With chargeSpeed
			// 0.5, going from 0.9 to 2 takes 1.1 s.
			if (postEnergy < 0.9f)
			{
				postEnergy += (1 - postEnergy) * Time.deltaTime * 3;
			}
			else if (postEnergy < 10)
			{
				postEnergy += chargeSpeed * Time.deltaTime * 2;
			}
		}

		// Past 1, the flash bomb is hidden and the cover is shown.
		if (postEnergy > 1)
		{
			flashBombObject.SetActive(false);
			coverRenderer.gameObject.SetActive(true);
		}

		for (int i = 0; i < ringCount; i++)
		{
			// At full energy the rings turn 10 times faster.
			eularRotations[i].z += angularSpeed[i] * Time.deltaTime * (1 + energy * 9);
			ringTransforms[i].eulerAngles = eularRotations[i];
		}

		// The phase runs up to 5 times faster and wraps at 2π.
		timeElapsedForSineFunction += Time.deltaTime * (1 + energy * 4);
		if (timeElapsedForSineFunction >= Mathf.PI * 2.0f)
			timeElapsedForSineFunction -= Mathf.PI * 2.0f;

		var color = finalGlowRenderer.color;
		if (switchedOn)
		{
			color.a = 1.0f;
			finalGlowSfxPlayer.volume = energy;
		}
		else
		{
			float d, e;
			d = Mathf.Lerp(0, 0.75f, energy);
			e = Mathf.Lerp(0, 1.0f , energy);
			// The alpha swings between d and e. At energy 0.5, d is 0.375 and e is 0.5.
			color.a = (Mathf.Sin(timeElapsedForSineFunction * 6f) + 1f)*((e-d)*0.5f) + d ;
			finalGlowSfxPlayer.volume = 0f;
		}
		// This replaces the volume set in both branches with alpha squared.
		finalGlowSfxPlayer.volume = color.a * color.a;
		finalGlowRenderer.color = color;

		// The scale pulses between 0.8 and 0.9.
		midRingScale.x = 0.8f + 0.05f + (Mathf.Sin(timeElapsedForSineFunction * 6.0f) / 20.0f);
		midRingScale.y		= midRingScale.x;
		midRingTransform.localScale = midRingScale;

		var middleRendererColor = midRingRenderer.color;
		middleRendererColor.a = Mathf.Sin(Time.timeSinceLevelLoad * 8.0f) * 0.25f + 0.75f;
		midRingRenderer.color = middleRendererColor;

		// The hint is hidden while pressed and otherwise pulses from 0 to 1.
		holdHintRenderer.color = new Color(holdHintRenderer.color.r, holdHintRenderer.color.g, holdHintRenderer.color.b, (pressed ? 0.0f : (Mathf.Sin(Time.timeSinceLevelLoad * 8.0f) * 0.5f + 0.5f)));

		goldenRingScale.x = Mathf.Lerp(1.5f, 0.165f, energy);
		goldenRingScale.y = goldenRingScale.x;
		goldenRingTransform.localScale = goldenRingScale;

		var goldenRingRendererColor = goldenRingRenderer.color;
		goldenRingRendererColor.a = Mathf.Lerp(0.7f, 1.0f, energy);
		goldenRingRenderer.color = goldenRingRendererColor;

		if (pressed && chargable)
		{
			// Energy 0.47 gives (int)2.35 = 2, which is 0.4. A sound plays at each new 0.2 step
			// while held, and a release resets the level so the steps play again.
			lastSubringLevelEnergy = (int)(energy * 5) / 5.0f;
			if (lastSubringLevel < lastSubringLevelEnergy)
			{
				SoundEffectPlayer.instance.PlaySfx(goldenSubringSfx);
				lastSubringLevel = lastSubringLevelEnergy;
			}
		}
		else
		{
			lastSubringLevel = 0;
		}

		// Progress inside the current step, scaled to 0..1: energy 0.47 at step 0.4 gives 0.35.
		// The stored step is not reset on release, so this is clamped after decay.
		float subringLevel = energy - lastSubringLevelEnergy;
		if (subringLevel < 0)
		{
			subringLevel = 0;
		}
		subringLevel *= 5;

		goldenSubringScale.x = Mathf.Lerp(1.5f, 0.165f, subringLevel);
		goldenSubringScale.y = goldenSubringScale.x;
		goldenSubringTransform.localScale = goldenSubringScale;

		var goldenSubringRendererColor = goldenSubringRenderer.color;
		goldenSubringRendererColor.a = Mathf.Lerp(0.7f, 1.0f, subringLevel);
		goldenSubringRenderer.color = goldenSubringRendererColor;

		// Lerp clamps t, so the circle stays at 1.5 once postEnergy is 1 or more.
		goldenCircleScale.x = Mathf.Lerp(0.165f, 1.5f, postEnergy);
		goldenCircleScale.y = goldenCircleScale.x;
		goldenCircleTransform.localScale = goldenCircleScale;

		var goldenCircleRendererColor = goldenCircleRenderer.color;
		goldenCircleRendererColor.a = Mathf.Lerp(1, 0.3f, postEnergy);
		goldenCircleRenderer.color = goldenCircleRendererColor;

		// Starts when energy hits exactly 1, then scales up with sqrt easing and fades over 1/3 s.
		// The stamp is never cleared, so the spark plays once.
		if (timeSinceSparkAppear != 0)
		{
			float sparkTime = (Time.realtimeSinceStartup - timeSinceSparkAppear) * 3f;
			if (sparkTime > 1)
			{
				sparkTime = 1f;
			}
			sparkScale.x = Mathf.Lerp(0f, 1f, Mathf.Sqrt(sparkTime));
			sparkScale.y = sparkScale.x;
			sparkTransform.localScale = sparkScale;

			var sparkRendererColor = sparkRenderer.color;
			sparkRendererColor.a = Mathf.Lerp(1f, 0f, sparkTime * sparkTime);
			sparkRenderer.color = sparkRendererColor;
		}
		else if (energy == 1)
		{
			timeSinceSparkAppear = Time.realtimeSinceStartup;
		}

		var whiteRendererColor = whiteRenderer.color;
		if (postEnergy < 1)
		{
			// At postEnergy 0.5, t is 0.375 and the alpha is 0.25; small values give a negative
			// alpha.
			whiteRendererColor.a = Mathf.Lerp(-0.2f, 1f, postEnergy * postEnergy * 1.5f);
		}
		else
		{
			// Fades out from postEnergy 1.5 to 2.5. The alpha drops below 0.5 once postEnergy
			// passes 2, and the sound then plays once.
			whiteRendererColor.a = Mathf.Lerp(1.0f, 0.0f, postEnergy - 1.5f);
			if (whiteRendererColor.a < 0.5f)
			{
				if (!playedNewSongSfx)
				{
					SoundEffectPlayer.instance.PlayGoodStunSfx();
					playedNewSongSfx = true;
				}
			}
		}
		whiteRenderer.color = whiteRendererColor;

		// The cover bobs up and down by 0.1.
		coverRendererPosition.y = Mathf.Sin(timeElapsedForSineFunction * 2.0f) * 0.1f;
		coverRendererTransform.localPosition = coverRendererPosition;
	}
    void PlayLayerExpandedSoundEffect()
    {
        SoundEffectPlayer.instance.PlaySfx(layerSfx);
    }
}
