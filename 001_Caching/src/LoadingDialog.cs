/*
 * A loading dialog that calls readyAction once its enter animation finishes. It can close in two
 * ways: through the base dismiss, or through DismissRetainMask, which drives a separate Animator
 * state that ends in OnDismissRetainMaskAnimationCompleted. The back button is ignored while it is
 * shown.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class LoadingDialog : Dialog
{
    public Action readyAction;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LoadingDialog() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnterAnimationCompleted()
    {
        if (this.readyAction != null)
        {
            this.readyAction();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDismissButtonPressed()
    {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DismissRetainMask()
    {
        // Clears the same Animator bool the other dialogs clear to close, and sets a second bool
        // to select the retain-mask variant of the closing animation.
        if (base.GetComponent<Animator>() != null)
        {
            base.GetComponent<Animator>().SetBool(StringTable.Get(161356), false);
            base.GetComponent<Animator>().SetBool(StringTable.Get(283364), true);
        }
        else
        {
            // With no Animator there is no animation to end, so the ordinary dismiss completion
            // runs at once instead.
            OnDismissAnimationCompleted();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDismissRetainMaskAnimationCompleted()
    {
        if (dismissAction != null)
        {
            dismissAction();
        }
    }
    
    /// <summary>
    /// The empty override keeps the base back-button handling from running while loading is shown.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleBackButton()
    {
    }
}
