/*
 * Shows the angry sprite and animation when pressed, ignoring further presses until OnAngryEnd
 * restores the normal sprite.
 */
using UnityEngine;

public class DownloadDialogMascot : MonoBehaviour
{
	public UI2DSprite sprite;
	public Sprite normalSprite;
	public Sprite angrySprite;

	public bool angry;

	public void OnPressed()
	{
		if (angry)
		{
			return;
		}
		angry = true;
		sprite.sprite2D = angrySprite;
		GetComponent<Animator>().SetTrigger("angry");
	}

	public void OnAngryEnd()
	{
		angry = false;
		sprite.sprite2D = normalSprite;
	}
}
