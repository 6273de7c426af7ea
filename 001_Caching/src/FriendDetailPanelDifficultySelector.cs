/*
 * Tracks which of four difficulty buttons is selected for the song the song selector is pointing
 * at. Every frame, Update reads that song and UpdateForSong shows a lock overlay on each
 * difficulty the player's progress has not unlocked. A press goes through OnDiffButtonPressed,
 * which accepts only unlocked difficulties, or any difficulty when no song is known. It then swaps
 * the button sprites and slides the arrow to the chosen button.
 */
using UnityEngine;

public class FriendDetailPanelDifficultySelector : MonoBehaviour
{
	public FriendDetailPanelSongSelector songSelector;
	public Sprite[] buttonSprites;
	public UIButton[] buttons;
	public UI2DSprite[] buttonRenderers;
	public GameObject[] lockObjects;
	public int selectedDifficulty;
	public SlidingCodedAnimator arrowAnimator;
	
	public SongMetaData currentMeta;
	
	// Use this for initialization
	void Start ()
	{
		// At Start currentMeta is still null, so Easy is always accepted here.
		OnDiffButtonPressed(0);
		
		RefreshDisplay();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(songSelector != null)
		{
			UpdateForSong(songSelector.GetCurrentPointerSongMeta());
		}
	}
	
	public void UpdateForSong(SongMetaData meta)
	{
		if(currentMeta != meta)
		{
			// A null song yields null progress, which locks all four difficulties below.
			PlayerSongProgress progress = meta != null ? GlobalVariables.songProgresses[meta.id] : null;
			
			for(int i = 0; i < 4; i++)
			{
				lockObjects[i].SetActive(progress == null || !progress.IsUnlocked(i));
			}
			
			currentMeta = meta;
		}
	}
	
	public void OnDiffButtonPressed(int diff)
	{
		if(currentMeta == null || GlobalVariables.songProgresses[currentMeta.id].IsUnlocked(diff))
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
			
			selectedDifficulty = diff;
			
			RefreshDisplay();
			
			arrowAnimator.enabled = false;
			// The slide starts from wherever the arrow sits now, so a press during a slide
			// continues from that point.
			arrowAnimator.fromX = arrowAnimator.transform.localPosition.x;
			arrowAnimator.toX = buttons[diff].transform.localPosition.x;
			arrowAnimator.enabled = true;
		}
	}
	
	public void OnEasyButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		
		OnDiffButtonPressed (0);
	}
	
	public void OnNormalButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		
		OnDiffButtonPressed (1);
	}
	
	public void OnHardButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		
		OnDiffButtonPressed (2);
	}
	
	public void OnExtremeButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		
		OnDiffButtonPressed (3);
	}
	
	public void RefreshDisplay()
	{
		for(int i = 0; i < 4; i++)
		{
			// Sprites 0-3 are the unselected looks and 4-7 the selected ones; with
			// selectedDifficulty 2, button 2 gets sprite 6 and button 1 gets sprite 1.
			Sprite sprite = buttonSprites[i + (selectedDifficulty != i ? 0 : 4)];
			
			buttons[i].hoverSprite2D = sprite;
			buttons[i].normalSprite2D = sprite;
			buttons[i].pressedSprite2D = sprite;
			
			buttonRenderers[i].sprite2D = sprite;
			buttonRenderers[i].nextSprite = sprite;
		}
	}
}
