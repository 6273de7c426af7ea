/*
 * Runs an award popup in steps. Crown tokens are switched on one by one, then flown one at a time
 * to a fixed point while the center circle's count rises. After that the animator flag is cleared.
 * When OnDismissAnimationCompleted is called, the dismiss callback runs and the object is
 * destroyed. The steps are chained by coroutines and Invoke calls whose method names are held in
 * Constants.
 */
using UnityEngine;
using System.Collections;

public class ArenaAwardScreen : MonoBehaviour {

    public Camera camera;
    public int winCount;
    public ArenaAwardScreenCenterCircle centerCircle;
    public ArenaAwardScreenCrownToken[] crownTokens;

    public System.Action dismissAction;

    public AudioClip popup2Sfx;
    public AudioClip explosionSfx;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable() {
        float aspect = Screen.width * 1f / Screen.height;
        int definition = 2048;
        // This keeps the visible width at 2 × 2048 / 200 = 20.48 units for any aspect ratio. For
        // example, at 16:9 the size is 5.76.
        camera.orthographicSize = definition / aspect / 200f;
    }

    public void StartSpawningCrownTokens() {
        StartCoroutine(Constants.STR_102);
    }

    IEnumerator SpawnCrownTokens() {
        // Needs at least winCount tokens. The waits add up to 0.75 s, so three wins space the
        // tokens 0.25 s apart. With zero wins the loop is skipped and nothing is divided.
        for (int i = 0; i < winCount; ++i) {
            crownTokens[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.75f / winCount);
        }

        Invoke(Constants.STR_103, 1);
    }

    void OnSpawnCrownTokensCompleted() {
        StartDeliveringCrownTokens();
    }


    public void StartDeliveringCrownTokens() {
        StartCoroutine(Constants.STR_104);
    }

    IEnumerator DeliverCrownTokens() {
        Vector3 targetPosition = new Vector3(-2.96f, -0.87f, 0f);

        for (int i = 0; i < winCount; ++i) {
            crownTokens[i].MoveToPosition(targetPosition);

            // Checks every 0.1 s until the token stops, and always waits at least once.
            do {
                yield return new WaitForSeconds(0.1f);
            } while (crownTokens[i].moving);

            crownTokens[i].dying = true;
            // Set after each arrival, so the circle counts 1, 2, and so on up to winCount.
            centerCircle.crownCount = i + 1;
        }

        Invoke(Constants.STR_106, 0.1f);
    }

    void OnCoinTokensDeliverCompleted() {
        GetComponent<Animator>().SetBool(Constants.STR_63, false);
    }

    void OnDismissAnimationCompleted() {
        Invoke(Constants.STR_107, 0.1f);
    }

    void OnDismissAnimationCompletedDelayed() {
        if (dismissAction != null)
        {
            dismissAction();
            // Cleared so the callback runs at most once.
            dismissAction = null;
        }
        Destroy(gameObject);
    }

    public void PlayPopUpSfx() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
    }

    public void PlayPopUp2Sfx() {
        SoundEffectPlayer.instance.PlaySfx(popup2Sfx);
    }

    public void PlayExplosionSfx() {
        SoundEffectPlayer.instance.PlaySfx(explosionSfx);
    }
}
