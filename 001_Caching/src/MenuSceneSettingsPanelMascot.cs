/*
 * Picks a random localized line for the label on enable and clears an Animator bool on Dismiss.
 */
using System;
using UnityEngine;
using YarnMessage = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ;
using System.Runtime.CompilerServices;

public class MenuSceneSettingsPanelMascot : MonoBehaviour
{
	public UILabel label;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable() {
		// Integer Random.Range excludes 6, so suffixes run 1 to 5.
		this.label.text = Localization.Get(YarnMessage.AiVF0Wc6T(265560) + UnityEngine.Random.Range(1, 6));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Dismiss() {
		GetComponent<Animator>().SetBool(YarnMessage.AiVF0Wc6T(161356), false);
	}
}
