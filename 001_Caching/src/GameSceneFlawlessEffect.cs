/*
 * Holds an audio clip and plays it through the shared SoundEffectPlayer instance when PlaySfx is
 * called, so the flawless effect object can trigger its own sound.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Jalvator;
using Jalvator.DailyAction;
using Jalvator.DailyAction.DailyCondition;
using Jalvator.DailyAction.DailyReward;
using Jalvator.Iap;
using Jalvator.DailyAction.ConnectionAction;
using Jalvator.Events;
using Jalvator.Datas;
using Jalvator.Lockstep;
using Jalvator.Lockstep.Views;
using Jalvator.Lockstep.Components;

public class GameSceneFlawlessEffect : MonoBehaviour {
	public AudioClip sfxClip;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlaySfx () {
		SoundEffectPlayer.instance.PlaySfx(sfxClip);
	}
}
