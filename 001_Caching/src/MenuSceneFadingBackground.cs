/*
 * Cross-fades the background through random sprites. After each interval the second renderer gets
 * a new sprite and fades in over this one; then this renderer takes that sprite and the second is
 * hidden.
 */
using UnityEngine;
public class MenuSceneFadingBackground : MonoBehaviour 
{
	public Sprite[] sprites;
	public SpriteRenderer secondRenderer;
	public float fadingSpeed;
	public float interval;
	
	int currentIndex;
	float fadingProgress;
	float nextFade;
	
	void Start ()
	{
		fadingProgress = 1;
		nextFade = Time.realtimeSinceStartup + interval;
	}
	
	void Update ()
	{
		if (secondRenderer == null)
			return;
		
		if (fadingProgress < 1)
		{
			fadingProgress += fadingSpeed * Time.deltaTime;
			if (fadingProgress >= 1)
			{
				fadingProgress = 1;
				GetComponent<SpriteRenderer>().sprite = secondRenderer.sprite;
				secondRenderer.enabled = false;
				nextFade = Time.realtimeSinceStartup + interval;
			}
			else
			{
				Color color = secondRenderer.color;
				color.a = fadingProgress;
				secondRenderer.color = color;
				secondRenderer.enabled = true;
			}
		}
		else if (nextFade <= Time.realtimeSinceStartup)
		{
			fadingProgress = 0;
			// Draws from one fewer slot and shifts up past currentIndex so the draw skips it. With
			// 4 sprites and currentIndex 1, a draw of 0 stays 0, 1 becomes 2, and 2 becomes 3;
			// null sprites are then stepped past.
			int nextIndex = Random.Range(0, sprites.Length - 1);
			if (nextIndex >= currentIndex)
				nextIndex++;
			currentIndex = nextIndex;
			while (sprites[currentIndex] == null)
				currentIndex = (currentIndex + 1) % sprites.Length;
			secondRenderer.sprite = sprites[currentIndex];
		}
	}
}
