/*
 * Lets the player pick one of seven note speeds with buttons and slides a highlight under the
 * chosen button. On enable the speed is read from GameSceneNoteManager's noteTravellingTime. Each
 * press writes it back there and to GlobalVariables.
 */
using UnityEngine;

public class SpeedView : MonoBehaviour
{
    public Transform[] buttonTransforms;
    private float highlightTargetX;
    public Transform highlightTransform;
    private Vector3 highlightPosition;

    void OnEnable()
    {
        // On enable the highlight snaps straight to the current button instead of sliding. The
        // cached highlightPosition keeps its y and z.
        highlightPosition = highlightTransform.localPosition;
        int highlightIndex = SpeedToIndex(1.0f / GameSceneNoteManager.instance.noteTravellingTime);
        highlightTargetX = buttonTransforms[highlightIndex].localPosition.x;
        highlightPosition.x = highlightTargetX;
        highlightTransform.localPosition = highlightPosition;
    }

    void Update()
    {
        if (highlightPosition.x == highlightTargetX)
        {
            return;
        }
        // The highlight moves at most 1000 units per second. MoveTowards lands exactly on the
        // target, so the equality check ends the slide.
        highlightPosition.x = Mathf.MoveTowards(highlightPosition.x, highlightTargetX, 1000f * Time.deltaTime);
        highlightTransform.localPosition = highlightPosition;
    }

    void OnButtonPressed(int index)
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        highlightTargetX = buttonTransforms[index].localPosition.x;
        float noteSpeed = IndexToSpeed(index);
        GameSceneNoteManager.instance.noteTravellingTime = 1.0f / noteSpeed;
        GlobalVariables.SetNoteSpeed(noteSpeed);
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

    static public int SpeedToIndex(float speed)
    {
        // Speeds step by 0.25 from 1.0. A travelling time of 0.5 gives speed 2, which maps to
        // index 4 and back to 2.0.
        return Mathf.RoundToInt((speed - 1.0f) / 0.25f);
    }

    static public float IndexToSpeed(int index)
    {
        return 1.0f + index * 0.25f;
    }
}
