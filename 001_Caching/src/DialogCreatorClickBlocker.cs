/*
 * Polls dialogCreatorTransform every 0.1 s with a coroutine that restarts itself. It turns its own
 * GameObject off after the creator has had at most one child on two checks.
 */
using UnityEngine;
using System.Collections;

public class DialogCreatorClickBlocker : MonoBehaviour
{
    public Transform dialogCreatorTransform;

    private bool noChildSinceLastTime;

    private void OnEnable()
    {
        StartCoroutine(UpdatePerHalfSecond());
        // Reset on each enable. The first check only runs after the 0.1 s wait, so this reset
        // comes first.
        noChildSinceLastTime = false;
    }

    IEnumerator UpdatePerHalfSecond()
    {
        yield return new WaitForSeconds(0.1f);
        if (dialogCreatorTransform.childCount > 1)
        {
            StartCoroutine(UpdatePerHalfSecond());
        }
        else
        {
            if (noChildSinceLastTime)
            {
                gameObject.SetActive(false);
            }
            else
            {
                noChildSinceLastTime = true;
                StartCoroutine(UpdatePerHalfSecond());
            }
        }
    }

    public void DoNothing()
    {
    }
}
