/*
 * Lets the player choose one of five display languages. Each button handler follows the same steps
 * in order. It sets the GlobalVariables language enum, points Localization at the matching
 * language key, and stores a matching value under one shared PlayerPrefs key. It then saves
 * PlayerPrefs, calls GlobalVariables.ReadPerferedLanguage and dismisses the dialog. The handlers
 * differ only in the enum value and the two looked-up strings, so a new language needs a handler
 * of the same shape. The negative-button handler has an empty body, so that button changes nothing
 * and leaves the dialog open.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LanguageDialog : Dialog
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public LanguageDialog() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEngButtonPressed()
    {
        GlobalVariables.language = GlobalVariables.Language.Eng;
        Localization.language = StringTable.Get(201358);
        // Every handler writes under the same key (StringTable entry 246640), so a later choice
        // overwrites an earlier one; only the stored value differs per language.
        PlayerPrefs.SetString(StringTable.Get(246640), StringTable.Get(246660));
        // Saving writes the choice to disk at once rather than waiting for Unity's save on quit,
        // so it survives the app closing early.
        PlayerPrefs.Save();
        // Runs only after the enum, Localization and the stored preference have all been set to
        // the new language.
        GlobalVariables.ReadPerferedLanguage();
        Dismiss();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnChtButtonPressed()
    {
        GlobalVariables.language = GlobalVariables.Language.Cht;
        Localization.language = StringTable.Get(246670);
        PlayerPrefs.SetString(StringTable.Get(246640), StringTable.Get(263616));
        PlayerPrefs.Save();
        GlobalVariables.ReadPerferedLanguage();
        Dismiss();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnChsButtonPressed()
    {
        GlobalVariables.language = GlobalVariables.Language.Chs;
        Localization.language = StringTable.Get(246710);
        PlayerPrefs.SetString(StringTable.Get(246640), StringTable.Get(263626));
        PlayerPrefs.Save();
        GlobalVariables.ReadPerferedLanguage();
        Dismiss();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnJpnButtonPressed()
    {
        GlobalVariables.language = GlobalVariables.Language.Jpn;
        Localization.language = StringTable.Get(246748);
        PlayerPrefs.SetString(StringTable.Get(246640), StringTable.Get(263636));
        PlayerPrefs.Save();
        GlobalVariables.ReadPerferedLanguage();
        Dismiss();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnKorButtonPressed()
    {
        GlobalVariables.language = GlobalVariables.Language.Kor;
        Localization.language = StringTable.Get(246768);
        PlayerPrefs.SetString(StringTable.Get(246640), StringTable.Get(263646));
        PlayerPrefs.Save();
        GlobalVariables.ReadPerferedLanguage();
        Dismiss();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnNegativeButtonPressed()
    {
    }
}
