/*
 * A lighter loading dialog. It calls readyAction, if set, when its enter animation completes, and
 * it ignores the back button through an empty override.
 */
using System;
using System.Runtime.CompilerServices;

public class MinorLoadingDialog : Dialog
{
    public Action readyAction;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MinorLoadingDialog() { }

    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnterAnimationCompleted()
    {
        if (this.readyAction != null)
        {
            this.readyAction();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleBackButton()
    {
    }
}
