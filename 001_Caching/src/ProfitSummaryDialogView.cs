/*
 * Base for summary views driven by Unity's Update: UpdateProgress runs only while playing is set,
 * UpdateView runs every frame, and CanDismiss lets each subclass decide when closing is allowed.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public abstract class ProfitSummaryDialogView : MonoBehaviour
{
    public bool playing;

    public abstract bool CanDismiss();

    public virtual void Reset()
    {
        playing = false;
    }

    void Update()
    {
        if(playing)
        {
            UpdateProgress();
        }

        UpdateView();
    }

    protected virtual void UpdateProgress()
    {
    }

    protected virtual void UpdateView()
    {
    }
}
