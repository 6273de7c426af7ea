/*
 * Shows one song entry in a menu list: cover art fetched through SongCoverCache, up to four
 * signal-light sprites set from a bit mask, and a press callback. When the cover is not cached,
 * the request is held back by a short random delay. After that, Update polls the cache at short
 * random intervals, reporting use while the cover stays cached and starting a new load if it is
 * gone. Once a sprite is assigned, the cover fades in.
 */
using UnityEngine;
public class MenuSceneSongItem : MonoBehaviour {

	public delegate void PressedListener(MenuSceneSongItem item);

	public PressedListener listener;

	public UI2DSprite coverRenderer;
	public UI2DSprite nameRenderer;
	public UILabel nameLabel;
	public UI2DSprite newRenderer;
	public UI2DSprite lockRenderer;
	public GameObject bookmarkObject;

	public int data;
	public SongMetaData songMetaData;

	public UI2DSprite[] signalLights;

	public bool waitingToLoadIcon = false;
	public float timeUntilLoadIcon = 0;
	public float fadeInProgress = 0;

	public float timeUntilNextCheck = 0;


	void OnEnable () {
		if (songMetaData != null) {
			LoadCover();
		}
	}

	

	void Start () {
		if (songMetaData != null) {
			LoadCover();
		} else {
			// An item with no metadata hides itself instead of drawing an empty entry.
			gameObject.SetActive(false);
			return;
		}
    }

	void LoadCover () {
		if (SongCoverCache.IsCached(songMetaData.id)) {
			SongCoverCache.Request(songMetaData.id, coverRenderer);
		} else {
			coverRenderer.sprite2D = null;
			coverRenderer.alpha = 0;
			fadeInProgress = 0;

			// A random 0.1–0.5 s delay means items enabled together don't all request covers in
			// the same frame.
			timeUntilLoadIcon = Random.Range(0.1f, 0.5f);
			waitingToLoadIcon = true;
		}

		timeUntilNextCheck = Random.Range(0.05f, 0.1f);
	}

	void CheckCoverStillLoaded () {
		if (SongCoverCache.IsCached(songMetaData.id)) {
			SongCoverCache.ReportUsage(songMetaData.id);
		} else {
			LoadCover();
		}
	}

	void Update () {


		if (waitingToLoadIcon) {
			timeUntilLoadIcon -= Time.deltaTime;
			if (timeUntilLoadIcon <= 0) {
				timeUntilLoadIcon = 0;
				SongCoverCache.Request(songMetaData.id, coverRenderer);
				waitingToLoadIcon = false;
			}
		} else {
			timeUntilNextCheck -= Time.deltaTime;
			if (timeUntilNextCheck <= 0) {
				timeUntilNextCheck = 0;
				CheckCoverStillLoaded();
				timeUntilNextCheck = Random.Range(0.05f, 0.1f);
			}
		}



		if (coverRenderer.sprite2D != null) {
			if (fadeInProgress < 1) {
				// Each frame adds at most 0.03 s times 3, so the fade takes at least about 0.33 s,
				// even after a long frame; at 60 fps, 0.0167 × 3 ≈ 0.05 per frame, so about 20
				// frames.
				fadeInProgress += Mathf.Min(Time.deltaTime, 0.03f)*3;
				if (fadeInProgress > 1) {
					fadeInProgress = 1;
				}
				Color c = coverRenderer.color;
				c.a = fadeInProgress;
				coverRenderer.color = c;
			}
		}

	}


	public void OnButtonPressed () {
		if (listener != null) {
			listener(this);
		}
	}

	public void SetSignalLights (byte data) {
		this.data = data;

		// Bit n toggles light n; for example, 5 (binary 0101) shows lights 0 and 2. signalLights
		// needs at least four elements.
		signalLights[0].enabled = ((data >> 0)&1) == 1;
		signalLights[1].enabled = ((data >> 1)&1) == 1;
		signalLights[2].enabled = ((data >> 2)&1) == 1;
		signalLights[3].enabled = ((data >> 3)&1) == 1;
	}
}
