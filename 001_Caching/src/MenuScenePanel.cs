using UnityEngine;

/// <summary>
/// Parent class meant to serve as super class for some menu ctrls and that's it.
/// Subclasses are responsible for what they do with these methods.
/// OnLanguageChanged should not be handled glocally.
/// </summary>
public abstract class MenuScenePanel : MonoBehaviour
{
    /// <summary>
    /// Empty by default; each panel applies its own language change.
    /// </summary>
    public virtual void OnLanguageChanged()
    {
    }

    /// <summary>
    /// Empty by default, so the back button does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void HandleBackButton()
    {
    }
}
