/*
 * Lays out the game's ring of buttons. Awake sets the static instance, reads ring size and
 * touch-area size from PlayerPrefs (default 1), scales the ring and spaces the buttons evenly on a
 * circle of radius 10. UpdateDimensions reapplies both sizes after ringSize or touchAreaSize
 * change.
 */
using UnityEngine;

public class GameSceneRing : MonoBehaviour
{
	public const float radius = 10f;
	public const float spawnRadius = 2f;
	public const float missRadius = 13f;
	
	public static GameSceneRing instance;
	
	public SpriteRenderer spriteRenderer;
	private Animator animator;
	
	public bool testRotate;
	
	// Buttons
	public GameSceneRingButton[] buttons;
	
	public float ringSize;
	public float touchAreaSize;
	
	private void Awake()
	{
		instance = this;
		
		ringSize = PlayerPrefs.GetFloat("Settings/OutputRingSize", 1f);

		touchAreaSize = PlayerPrefs.GetFloat("Settings/TouchAreaSize", 1f);
		
		animator = GetComponent<Animator>();
		
		transform.localScale = new Vector3(ringSize, ringSize, 1f);
		
		AdaptButtonCount();
	}
	
	// Method to place the buttons and set their touch area size for button count
	public void AdaptButtonCount()
	{
		// With no song loaded, the layout falls back to 8 buttons offset by 22.5 degrees.
		int buttonCount = 8;
		float offset = 22.5f;
		if (SceneParameters.Game.song != null)
		{
			buttonCount = SceneParameters.Game.song.ButtonCount;
			offset = SceneParameters.Game.song.ButtonOffset;
			SkyLogger.Log("Button count: " + SceneParameters.Game.song.ButtonCount);
			for (int i = buttonCount; i < buttons.Length; i++)
			{//deactivate other 8-x buttons
				buttons[i].gameObject.SetActive(false);
			}
		}
		
		Vector3 buttonPos = new Vector3(0, 0, 0);
		// Buttons deactivated above are still numbered and placed here.
		for (int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].channelId = i;//make sure every button knows its own ID
			// Collider radius scales with the setting, so the default of 1 gives a radius of 4.
			buttons[i].GetComponent<CircleCollider2D>().radius = 4f * touchAreaSize;
			
			// Example with 8 buttons and offset 22.5: button 1 gets rotation -67.5, so x ≈ 9.24
			// and y ≈ 3.83, and successive buttons run clockwise from near the top.
			float rotation = -(((360f / buttonCount) * i) + offset);
			
			buttonPos = new Vector3(0, 0, 0);
			buttonPos.x = -Mathf.Sin(rotation * Mathf.Deg2Rad) * GameSceneRing.radius;
			buttonPos.y = Mathf.Cos(rotation * Mathf.Deg2Rad) * GameSceneRing.radius;
			buttons[i].transform.localPosition = buttonPos;
		}
	}
	
	private void Start()
	{
		// Beat is subscribed only if the metronome already exists at Start.
		if (GameSceneMetronome.instance != null)
			GameSceneMetronome.instance.beatListeners += Beat;
	}
	
	private void Update()
	{
	}
	
	public void UpdateDimensions()
	{
		// ring image
		transform.localScale = new Vector3(ringSize, ringSize, 1f);
		
		for (int i = 0; i < buttons.Length; ++i)
		{
			// circle collider
			buttons[i].GetComponent<CircleCollider2D>().radius = 4f * touchAreaSize;
		}
	}
	
	private void Beat()
	{
	}
}
