using UnityEngine;

public class GameSceneRingButton : MonoBehaviour
{
	public const float flashDuration = 0.25f;
	public const float showTouchAreaDuration = 2f;
	
	private static Color white, yellow, blue;

	public int channelId;
	
	public GameSceneLongNoteEffect longNoteEffect;
	public SpriteRenderer spriteRenderer;
	
	private bool showingTouchArea;
	public SpriteRenderer touchAreaRenderer;
	
	public bool flashing;
	private GameSceneLongNote longNoteToFlashFor;
	public SpriteRenderer lightRenderer;

	public float lastX, lastY, angle;
	public Quaternion noteRotation;
		
	static GameSceneRingButton()
	{
		white = Color.white;
		yellow = new Color(0.99215686f, 0.8509804f, 0.21568628f, 1f);
		blue = new Color(0.32941177f, 0.85490197f, 0.9843137f, 1f);
	}
	
	// Update is called once per frame
	void Update()
	{
		spriteRenderer.enabled = !longNoteEffect.effectEnabled;
		
		Vector3 localPosition = transform.localPosition;
		
		// only recalculate the rotation if the position changed
		if (lastX != localPosition.x || lastY != localPosition.y) {
			lastX = localPosition.x;
			lastY = localPosition.y;
			angle = EvaluateAngle (localPosition.x, localPosition.y);
			
			// set note rotation
			noteRotation = Quaternion.Euler(new Vector3(0, 0, angle));
			transform.localRotation = noteRotation;
		}

		if (flashing) {
			float lightAlpha = lightRenderer.color.a;
			// Alpha falls by 1 every 0.25 seconds, so a full white flash ends after a quarter
			// second.
			lightAlpha -= Time.deltaTime / flashDuration;
			if (lightAlpha <= 0) {
				flashing = false;
				lightRenderer.enabled = false;
			} else {
				// While a long note is held, the light never drops below half alpha: it is set
				// back to 0.8 until the note returns to Idle, and only then does it fade out.
				if (longNoteToFlashFor != null && lightAlpha < 0.5f) {
					if (longNoteToFlashFor.state == GameSceneLongNote.State.Idle)
						EndFlashingForLongNote();
					else
						lightAlpha = 0.8f;
				}
				Color tmpColor = lightRenderer.color;
				tmpColor.a = lightAlpha;
				lightRenderer.color = tmpColor;
			}
		}

		if (showingTouchArea) {
			float touchAlpha = touchAreaRenderer.color.a;
			touchAlpha -= Time.deltaTime / showTouchAreaDuration;
			
			// if stopped fading, hide touch area
			if (touchAlpha <= 0) {
				showingTouchArea = false;
				touchAreaRenderer.enabled = false;
			} else {
				Color touchTmp = touchAreaRenderer.color;
				touchTmp.a = touchAlpha;
				touchAreaRenderer.color = touchTmp;
			}
		}
	}
	
	public void ShowTouchArea()
	{
		float radius = GetComponent<CircleCollider2D>().radius; //touch area
		
		{
			// The touch-area sprite is scaled by the collider radius, so its unscaled sprite is
			// taken to be one collider unit across.
			touchAreaRenderer.transform.localScale = new Vector3(radius, radius, 1f);
			touchAreaRenderer.color = yellow;
		}
		
		touchAreaRenderer.enabled = true;
		showingTouchArea = true;
	}
	
	// Flash for tapping notes
	public void FlashForTapping()
	{
		// A tap flash ends any long-note hold, so the new flash fades normally.
		if (longNoteToFlashFor != null) {
			EndFlashingForLongNote();
		}
		
		flashing = true;
		lightRenderer.color = white;

		lightRenderer.enabled = true;
	}
	
	public void FlashForTapNote(GameSceneTapNote tapNote)
	{
		if (longNoteToFlashFor != null) {
			EndFlashingForLongNote();
		}

		flashing = true;
		lightRenderer.color = yellow;
		lightRenderer.enabled = true;
	}
	
	// Beginning the flash for long notes
	public void StartFlashingForLongNote(GameSceneLongNote longNote)
	{
		longNoteToFlashFor = longNote;
		
		flashing = true;
		lightRenderer.color = blue;

		lightRenderer.enabled = true;
	}
	
	// Ending the flash for long notes
	public void EndFlashingForLongNote()
	{
		longNoteToFlashFor = null;
	}
	
	private static float EvaluateAngle(float x, float y)
	{
		// Subtracting 90 degrees turns the sprite so its up axis points away from the ring centre;
		// a button at (0, 10) gets angle 0.
		return Mathf.Atan2(y, x) * Mathf.Rad2Deg - 90f;
	}
}
