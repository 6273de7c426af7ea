/*
 * Runs a two-pass tap-timing calibration. The first pass is a demo that flashes the hand on each
 * beat. The second is the real pass, which records button taps. CalibratorAudioSource drives it by
 * calling OnBeat as playback crosses each beat and OnCalibratorTrackEnd when the clip stops.
 * StartCalibration stores the completion callback and starts the demo, and the demo's end starts
 * the real pass. The real pass ends either in onFail or in onFinish with the averaged offset.
 * Update polls touches, fades the hand, and reports countdown or progress while the real pass
 * plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class Calibrator : MonoBehaviour
{
    public delegate void CalibratorCompletedListener(float delay);
    public delegate void CountdownListener(float countdown);

    public GameSceneTapNoteEffect effect;
    public SpriteRenderer handRenderer;
    public Color handColor;
    public Collider2D buttonCollider;

    public CalibratorAudioSource audio;
    public bool isDemo;
    public List<float> pressTime;

    public GameObject demoIndicatorObject;

    public CalibratorCompletedListener onFinish;
    public System.Action onFail;

    public CountdownListener onDuringRealCountdown;
    public System.Action onDuringReal;

    protected void Start()
    {
        handColor = handRenderer.color;
    }

    protected void Update()
    {
        CheckTouch();
        // Alpha drops by one per second, so after FlashHand sets it to 1 the hand fades out over
        // about one second.
        handColor.a -= 1f * Time.deltaTime;
        handRenderer.color = handColor;

        demoIndicatorObject.SetActive(audio.playing && isDemo);

        if (!audio.playing) return;

        if (isDemo) return;
        // Before the first beat of the real pass, listeners get the seconds left; at time 1.2 with
        // the first beat at 4.0 they receive 2.8.
        if (audio.GetTime() < CalibratorAudioSource.beatTimes[0])
        {
            if (onDuringRealCountdown != null) onDuringRealCountdown(CalibratorAudioSource.beatTimes[0] - audio.GetTime());
        }
        else
        {
            if (onDuringReal != null) onDuringReal();
        }
    }

    public void StartCalibration(CalibratorCompletedListener onFinish)
    {
        this.onFinish = onFinish;
        StartDemo();
    }

    private void OnButtonPressed()
    {
        if (!audio.playing) return;
        if (isDemo) return;
        SkyLogger.Log("" + audio.GetTime());
        // Presses count from half a second before the first beat, so with the first beat at 4.0 a
        // press at 3.6 is kept and one at 3.4 is dropped.
        if (audio.GetTime() + 0.5f >= CalibratorAudioSource.beatTimes[0])
        {
            pressTime.Add(audio.GetTime());
            effect.PlayGrade(NotePressedGrade.Perfect);
        }
    }

    private void StartDemo()
    {
        isDemo = true;
        audio.Play();
    }

    private void StartReal()
    {
        pressTime = new List<float>();
        isDemo = false;
        audio.Play();
    }

    public void OnCalibratorTrackEnd()
    {
        if (isDemo)
        {
            StartReal();
            return;
        }
        // The press count must equal the beat count, since presses are paired with beats by index;
        // more or fewer presses end the run through onFail, which is then cleared along with
        // onFinish.
        if (pressTime.Count > CalibratorAudioSource.beatTimes.Length)
        {
            if (onFail != null)
            {
                onFail();
                onFinish = null;
                onFail = null;
            }
            return;
        }
        else if (pressTime.Count < CalibratorAudioSource.beatTimes.Length)
        {
            if (onFail != null)
            {
                onFail();
                onFinish = null;
                onFail = null;
            }
            return;
        }

        float[] delays = new float[CalibratorAudioSource.beatTimes.Length];
        float delayTotal = 0f;
        for (int delayIndex = 0; delayIndex < CalibratorAudioSource.beatTimes.Length; delayIndex++)
        {
            // Each press is matched to the beat with the same index; presses at 4.1, 5.1 … 11.1
            // against beats 4.0 … 11.0 give a delay of 0.1 each.
            delays[delayIndex] = pressTime[delayIndex] - CalibratorAudioSource.beatTimes[delayIndex];
            delayTotal += delays[delayIndex];
        }
        float delay = delayTotal / CalibratorAudioSource.beatTimes.Length;
        SkyLogger.Log("" + delay);

        if (onFinish != null)
        {
            // The mean delay is passed negated, so the example above reports -0.1; clearing
            // onFinish makes it fire once.
            onFinish(-delay);
            onFinish = null;
        }
    }

    private void FlashHand()
    {
        handColor.a = 1f;
    }

    public void OnBeat()
    {
        if (!isDemo) return;
        FlashHand();
        effect.PlayGrade(NotePressedGrade.Perfect);
    }

    private void CheckTouch()
    {
        Touch touch;
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            touch = touches[i];
            if (touch.phase != TouchPhase.Began) continue;

            Vector2 touchPosition = touch.position;
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touchPosition);
            worldPosition.z = 0f;

            Collider2D nearestCollider = null;
            int layerMask = 1 << LayerMask.NameToLayer("AwardScreen");
            Collider2D[] results = Physics2D.OverlapPointAll(worldPosition, layerMask);
            float distance = float.PositiveInfinity;
            for (int resultIndex = 0; resultIndex < results.Length; resultIndex++)
            {
                float checkDistance = Vector3.Distance(results[resultIndex].transform.position, worldPosition);
                if (checkDistance < distance)
                {
                    distance = checkDistance;
                    nearestCollider = results[resultIndex];
                }
            }
            // A press counts only when the nearest collider on the AwardScreen layer is the
            // button, and the return limits it to one press per frame even with several new
            // touches.
            if (nearestCollider == buttonCollider)
            {
                OnButtonPressed();
                return;
            }
        }
    }
}
