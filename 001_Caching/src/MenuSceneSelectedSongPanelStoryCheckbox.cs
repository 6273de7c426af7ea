/*
 * A Unity checkbox that flips on each press, plays a confirming sound and mirrors its state by
 * showing or hiding a light object.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneSelectedSongPanelStoryCheckbox : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public MenuSceneSelectedSongPanelStoryCheckbox()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Awake()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEnable()
	{
		// Re-enabling always starts unchecked, discarding any earlier toggles.
		this.isChecked = false;
		this.lightObject.SetActive(this.isChecked);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		this.isChecked = !this.isChecked;
		this.lightObject.SetActive(this.isChecked);
	}

	public bool isChecked;

	public GameObject lightObject;
}
