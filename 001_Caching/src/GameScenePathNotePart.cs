/*
 * Chains path note parts. Trigger shows a part through its Animator, an animation event then
 * triggers the next part, and another animation event destroys the part's object after it
 * disappears.
 */
using UnityEngine;

public class GameScenePathNotePart : MonoBehaviour
{
    public GameScenePathNotePart next;

    public int index;

    public void Trigger()
    {
        GetComponent<Animator>().SetBool("Show", true);
    }

    public void Disappear()
    {
        GetComponent<Animator>().SetBool("Show", false);
    }

    // Animation events

    public void OnShouldCallTriggerNextPart()
    {
        if (next != null)
            next.Trigger();
    }

    public void OnDisappearAnimationFinished()
    {
        Destroy(gameObject);
    }
}
