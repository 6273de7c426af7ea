/*
 * Fades the sprite out while any dialog is open and back in otherwise.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneDifficultyPanelCross : MonoBehaviour
{
	private Color color;

	private UI2DSprite sprite;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		sprite = GetComponent<UI2DSprite>();
		color = sprite.color;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		if (DialogCreator.instance.AnyDialogActive())
		{
			color.a -= 2f * Time.deltaTime;
		}
		else
		{
			color.a += 2f * Time.deltaTime;
		}
		// At 2 units per second, a full fade takes half a second. The clamp keeps alpha within 0
		// to 1.
		color.a = Mathf.Clamp01(color.a);
		sprite.color = color;
	}
}
