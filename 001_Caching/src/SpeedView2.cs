/*
 * Chooses a note speed from a horizontally scrolling strip, either with direct buttons or with
 * left and right steps. The strip is offset 180 units per index and slides to the chosen entry.
 * Each choice is stored through GlobalVariables and pushed to GameSceneNoteManager when one
 * exists. currentIndex holds the chosen index for the step buttons.
 */
using UnityEngine;

public class SpeedView2 : MonoBehaviour
{
    public Transform scrollTransform;
    private Vector3 scrollPosition;
    private int scrollTargetX;
    private int currentIndex;

    void OnEnable()
    {
        float speed = GlobalVariables.GetNoteSpeed();
        scrollPosition = scrollTransform.localPosition;
        int index = SpeedToIndex(speed);
        // Index 3, speed 1.75, gives x = -540. On enable the strip is placed there without
        // sliding.
        scrollTargetX = -180 * index;
        scrollPosition.x = scrollTargetX;
        scrollTransform.localPosition = scrollPosition;
        currentIndex = SpeedToIndex(speed);
    }

    void Update()
    {
        if (scrollPosition.x == scrollTargetX)
        {
            return;
        }
        // The strip slides at up to 1000 units per second, so one 180-unit step takes about 0.18
        // s.
        scrollPosition.x = Mathf.MoveTowards(scrollPosition.x, scrollTargetX, 1000f * Time.deltaTime);
        scrollTransform.localPosition = scrollPosition;
    }

    void OnButtonPressed(int index)
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        scrollTargetX = -180 * index;
        float noteSpeed = IndexToSpeed(index);
        // When the note manager is absent, only the stored preference changes.
        if (GameSceneNoteManager.instance != null)
        {
            GameSceneNoteManager.instance.noteTravellingTime = 1.0f / noteSpeed;
        }
        currentIndex = index;
        GlobalVariables.SetNoteSpeed(noteSpeed);
    }

    public void OnLeftPressed()
    {
        // Left stops at index 0 and right at index 12, so stepping keeps speeds between 1.0 and
        // 4.0.
        if (currentIndex > 0)
        {
            OnButtonPressed(currentIndex - 1);
        }
    }

    public void OnRightPressed()
    {
        if (currentIndex < 12)
        {
            OnButtonPressed(currentIndex + 1);
        }
    }

    public void OnButton0Pressed()
    {
        OnButtonPressed(0);
    }

    public void OnButton1Pressed()
    {
        OnButtonPressed(1);
    }

    public void OnButton2Pressed()
    {
        OnButtonPressed(2);
    }

    public void OnButton3Pressed()
    {
        OnButtonPressed(3);
    }

    public void OnButton4Pressed()
    {
        OnButtonPressed(4);
    }

    public void OnButton5Pressed()
    {
        OnButtonPressed(5);
    }

    public void OnButton6Pressed()
    {
        OnButtonPressed(6);
    }

    public void OnButton7Pressed()
    {
        OnButtonPressed(7);
    }

    public void OnButton8Pressed()
    {
        OnButtonPressed(8);
    }

    public void OnButton9Pressed()
    {
        OnButtonPressed(9);
    }

    public void OnButton10Pressed()
    {
        OnButtonPressed(10);
    }

    public void OnButton11Pressed()
    {
        OnButtonPressed(11);
    }

    public void OnButton12Pressed()
    {
        OnButtonPressed(12);
    }

    public void OnButton13Pressed()
    {
        OnButtonPressed(13);
    }

    static public int SpeedToIndex(float speed)
    {
        return Mathf.RoundToInt((speed - 1.0f) / 0.25f);
    }

    static public float IndexToSpeed(int index)
    {
        return 1.0f + index * 0.25f;
    }
}
