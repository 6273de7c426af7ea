/*
 * Cross-fades the background between sprites and scales it to the camera. Start drops null
 * sprites, and with one sprite it shows only that one. Every interval seconds, Update puts the
 * next sprite on the second renderer and raises its alpha. At full alpha the main renderer takes
 * that sprite and the second renderer is hidden. AdaptAspectRatio fits the sprite to the screen
 * width and shifts it toward focusY.
 */
using UnityEngine;


public class GameSceneBackground : MonoBehaviour {
	public Sprite[] sprites;
	public int spriteCount;
	
	
	public SpriteRenderer secondRenderer;
	
	
	public float focusY = -1;
	
	public float fadingSpeed = 2;
	public float interval = 7;
	int currentIndex = 0;
	float fadingProgress = 1;
	float nextFade;
	
	public float widthDisplay;
	public float targetWidthDisplay;
	public float targetScaleDisplay;
	

	void Start() {
		fadingProgress = 1;
		nextFade = Time.realtimeSinceStartup + interval;

		// count available sprites
		spriteCount = 0;
		for (int i = 0; i < sprites.Length; i++) {
			if (sprites[i] != null) {
				spriteCount++;
			}
		}
		
		// clean null elements
		if (spriteCount != sprites.Length) {
			Sprite[] temp = new Sprite[spriteCount];
			for (int i = 0, j = 0; i < sprites.Length; i++) {
				if (sprites[i] != null) {
					temp[j] = sprites[i];
					j++;
				}
			}
			sprites = temp;
		}
		
		if (spriteCount == 1) {
			GetComponent<SpriteRenderer>().sprite = sprites[0];
			secondRenderer.enabled = false;
		}
	}

	void Update() {
		// With no sprites or one sprite there is nothing to cycle, and the modulo below needs a
		// non-empty array.
		if (spriteCount <= 1) return;
		if (fadingProgress < 1) {
			fadingProgress += fadingSpeed * Time.deltaTime;
			if (fadingProgress >= 1) {
				fadingProgress = 1;
				GetComponent<SpriteRenderer>().sprite = secondRenderer.sprite;
				secondRenderer.enabled = false;
				// The next interval starts when the fade ends, not when it began.
				nextFade = Time.realtimeSinceStartup + interval;
				return;
			}
			Color color;
			color = secondRenderer.color;
			color.a = fadingProgress;
			secondRenderer.color = color;
			secondRenderer.enabled = true;
		} else if (nextFade <= Time.realtimeSinceStartup) {
			fadingProgress = 0;
			do {
				currentIndex = (currentIndex + 1) % sprites.Length;
			} while (sprites[currentIndex] == null);
			secondRenderer.sprite = sprites[currentIndex];
		}
	}
	
	public void AdaptAspectRatio() {
		var r = base.gameObject.GetComponent<Renderer>();
		
		var spriteWidth = r.bounds.size.x;
		
		var screenWidth = Camera.main.orthographicSize * Camera.main.aspect * 2;
		
		var localScale = base.transform.localScale;
                
		// Scales the sprite to fill the screen width. For example, a screen 10 units wide, a
		// sprite 5 units wide and scale 1 give a scale of 2.
		var newLocalScale = screenWidth / spriteWidth * localScale.x;
		
		var screenHeightUnits = Camera.main.orthographicSize * 2;
		var spriteHeight = r.bounds.size.y;
		
        var targetHeight = spriteHeight * (screenWidth / spriteWidth);

        var needForH = (targetHeight - screenHeightUnits) / 2;
        // needForH is how far the scaled sprite overhangs the screen at the top and bottom. For
        // example, a height of 12 on a screen 10 units tall with focusY -1 gives -6, which is
        // clamped to -1.
        var focus = Mathf.Clamp(targetHeight / 2 * focusY, -needForH, needForH);

		base.transform.localScale = new Vector3(newLocalScale, newLocalScale, 0f);
        base.transform.localPosition = new Vector3(0, -focus, 10);
	}
}
