/*
 * Plays a timed reveal on the MenuSceneMatchPanel attached to the same GameObject. OnEnable resets
 * the clock, fills opponent and arena labels, and decides whether to spin: spinning builds a list
 * of cover ids ending in the matched song, otherwise the final cover is requested at once. Update
 * advances timeElapsed and gives each panel element its own time window, easing positions and
 * fading alphas from that window's progress. Elements after the spin start two seconds later when
 * spinning, and once the last window ends the panel is notified and the component disables itself.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using YarnMessage = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ;

public class MenuSceneMatchPanelSongSpinningAnimator : MonoBehaviour {
	public const float spinDuration = 2f;
	private MenuSceneMatchPanel panel;
	/// <summary>
	/// Played when the spin reaches a new cover index: doneSfx for the last index, which is the
	/// matched song, and tickSfx for every earlier one.
	/// </summary>
	public AudioClip tickSfx;
	public AudioClip doneSfx;
	/// <summary>
	/// Seconds since the component was enabled; every window in Update is measured from it, and
	/// both OnEnable and OnDisable set it back to zero.
	/// </summary>
	public float timeElapsed;
	/// <summary>
	/// Cover index last requested during the spin; OnEnable sets it to -1 so index 0 still counts
	/// as a change.
	/// </summary>
	private int lastSpinIndex;
	/// <summary>
	/// When spinning, holds eight ids: seven random songs followed by the matched song, so the spin
	/// always stops on the real one.
	/// </summary>
	public int[] songIds;
	public bool doSpin;
	public Sprite[] diffSprite;
	public MenuSceneMatchPanelChildrenAlphaChanger noCollectionViewAlphaChanger;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEnable() {
		timeElapsed = 0.0f;
		lastSpinIndex = -1;
		panel = GetComponent<MenuSceneMatchPanel>();
		panel.background.Expand(1700f, null);
		// Only multiplayer matches assign the opponent to the right card and set its needUpdate
		// flag.
		if (panel.isMultiplayer) {
			panel.rightCard.player = panel.manager.opponentPlayer;
			panel.rightCard.needUpdate = true;
			// When the game mode matches this fixed string both win counts are written; for any
			// other mode both arena win displays are hidden, though Update still moves their
			// transforms.
			if (panel.gameMode.Equals(YarnMessage.AiVF0Wc6T(261354))) {
				panel.leftArenaWinLabel.text = YarnMessage.AiVF0Wc6T(101164) + (GlobalVariables.arenaTicket == null ? 0 : GlobalVariables.arenaTicket.win);
				panel.rightArenaWinLabel.text = YarnMessage.AiVF0Wc6T(101164) + panel.manager.opponentArenaWin;
			} else {
				panel.leftArenaWinDisplayTransform.gameObject.SetActive(false);
				panel.rightArenaWinDisplayTransform.gameObject.SetActive(false);
			}
		}
		// Spinning happens only for the Arena target action, or always when the panel has no
		// manager.
		if (panel.manager != null)
			doSpin = panel.manager.targetAction == MenuScenePhotonManager2.TargetAction.Arena;
		else
			doSpin = true;
		int songId = panel.manager != null ? int.Parse(panel.manager.songId) : 1;
		if (doSpin) {
			songIds = new int[8];
			// Fills slots 0 to 6 only, leaving slot 7 for the matched song; if picking a random
			// song throws, that slot gets id 1.
			for (int index = 0; index < 7; ++index) {
				try {
					songIds[index] = GlobalVariables.GetRandomSongMetaData().id;
				} catch (Exception) {
					songIds[index] = 1;
				}
			}
			songIds[7] = songId;
		} else {
			SongCoverCache.Request(songId, panel.coverRenderer);
		}
		// Without a manager the difficulty sprite is left as it is, and the parsed difficulty
		// must be a valid index into diffSprite.
		if (panel.manager != null)
			panel.difficultyRenderer.sprite2D = diffSprite[int.Parse(panel.manager.difficulty)];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnDisable() => timeElapsed = 0.0f;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update() {
		timeElapsed += Time.deltaTime;
		// Two seconds when spinning, zero otherwise; added to the start of every window that must
		// wait for the spin to finish.
		float spinOffset = doSpin ? 2f : 0.0f;

		// searching bar slides up and fades out
		float searchingBarStart = 0.0f;
		float searchingBarEnd = searchingBarStart + 0.25f;
		// Each window maps timeElapsed to 0..1 over 0.25 s and clamps, so before the start it
		// stays 0 and after the end it stays 1.
		float searchingBarProgress = Mathf.Clamp01((timeElapsed - searchingBarStart) / (searchingBarEnd - searchingBarStart));
		// Square root of progress gives a fast start then slow settle: at 0.0625 s progress is
		// 0.25 and its root 0.5, so y = -8 + 0.5 × 300 = 142 and alpha = 1 - 0.0625 = 0.9375.
		float searchingBarY = Mathf.Lerp(-8f, 292f, Mathf.Sqrt(searchingBarProgress));
		Vector3 searchingBarPosition = panel.searchingBarTransform.localPosition;
		searchingBarPosition.y = searchingBarY;
		panel.searchingBarTransform.localPosition = searchingBarPosition;
		panel.searchingBarTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = 1f - searchingBarProgress * searchingBarProgress;

		// speed view slides up and fades out
		float speedViewStart = 0.2f;
		float speedViewEnd = speedViewStart + 0.25f;
		float speedViewProgress = Mathf.Clamp01((timeElapsed - speedViewStart) / (speedViewEnd - speedViewStart));
		float speedViewY = Mathf.Lerp(-128f, 170f, Mathf.Sqrt(speedViewProgress));
		Vector3 speedViewPosition = panel.speedViewTransform.localPosition;
		speedViewPosition.y = speedViewY;
		panel.speedViewTransform.localPosition = speedViewPosition;
		panel.speedViewTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = 1f - speedViewProgress * speedViewProgress;

		// collection toggle view slides up and fades out
		Transform collectionToggleViewTransform = panel.collectionToggleViewTransform;
		float collectionStart = 0.4f;
		float collectionEnd = collectionStart + 0.25f;
		float collectionProgress = Mathf.Clamp01((timeElapsed - collectionStart) / (collectionEnd - collectionStart));
		float collectionY = Mathf.Lerp(-342f, -42f, Mathf.Sqrt(collectionProgress));
		Vector3 collectionPosition = collectionToggleViewTransform.localPosition;
		collectionPosition.y = collectionY;
		collectionToggleViewTransform.localPosition = collectionPosition;
		collectionToggleViewTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = 1f - collectionProgress * collectionProgress;

		// cover slides in and fades in
		Transform coverTransform = panel.coverRenderer.transform;
		float coverStart = 0.5f;
		float coverEnd = coverStart + 0.25f;
		float coverProgress = Mathf.Clamp01((timeElapsed - coverStart) / (coverEnd - coverStart));
		float coverY = Mathf.Lerp(-220f, 40f, Mathf.Sqrt(coverProgress));
		Vector3 coverPosition = coverTransform.localPosition;
		coverPosition.y = coverY;
		coverTransform.localPosition = coverPosition;
		panel.coverRenderer.enabled = true;
		panel.coverRenderer.alpha = coverProgress * coverProgress;

		// spinning through random song covers
		if (doSpin) {
			float spinStart = 1f;
			float spinEnd = spinStart + 2f;
			float spinProgress = Mathf.Clamp01((timeElapsed - spinStart) / (spinEnd - spinStart));
			if (spinStart < timeElapsed) {
				// The index runs over 0..7 across seconds 1 to 3: at 2.0 s progress is 0.5 and
				// floor(7 × 0.5) = 3; index 7 needs progress 1, so the matched cover and doneSfx
				// come only at 3 s or later.
				int spinIndex = Mathf.FloorToInt((songIds.Length - 1) * spinProgress);
				// Requests and sounds happen only on a change of index, not every frame; an index
				// skipped by a long frame is never requested.
				if (spinIndex != lastSpinIndex) {
					SongCoverCache.Request(songIds[spinIndex], panel.coverRenderer);
					if (spinIndex == songIds.Length - 1)
						SoundEffectPlayer.instance.PlaySfx(doneSfx);
					else
						SoundEffectPlayer.instance.PlaySfx(tickSfx);
					lastSpinIndex = spinIndex;
				}
			}
		}

		// difficulty slides in and fades in
		Transform difficultyTransform = panel.difficultyRenderer.transform;
		// With a spin the difficulty starts at 3 s, just as the spin ends; without one it starts
		// at 1 s.
		float difficultyStart = 1f + spinOffset;
		float difficultyEnd = difficultyStart + 0.25f;
		float difficultyProgress = Mathf.Clamp01((timeElapsed - difficultyStart) / (difficultyEnd - difficultyStart));
		float difficultyY = Mathf.Lerp(-400f, -325f, Mathf.Sqrt(difficultyProgress));
		Vector3 difficultyPosition = difficultyTransform.localPosition;
		difficultyPosition.y = difficultyY;
		difficultyTransform.localPosition = difficultyPosition;
		panel.difficultyRenderer.enabled = true;
		panel.difficultyRenderer.alpha = difficultyProgress * difficultyProgress;

		// upper frame
		Transform upperFrameTransform = panel.upperFrameTransform;
		float upperFrameStart = 1.1f + spinOffset;
		float upperFrameEnd = upperFrameStart + 0.25f;
		float upperFrameProgress = Mathf.Clamp01((timeElapsed - upperFrameStart) / (upperFrameEnd - upperFrameStart));
		float upperFrameY = Mathf.Lerp(442f, 342f, Mathf.Sqrt(upperFrameProgress));
		// The frame is only written from its start until one second after its window ends; since
		// progress is clamped to 1 by then, the last state written is fully placed and opaque.
		if (upperFrameStart <= timeElapsed && timeElapsed <= upperFrameEnd + 1f) {
			Vector3 upperFramePosition = upperFrameTransform.localPosition;
			upperFramePosition.y = upperFrameY;
			upperFrameTransform.localPosition = upperFramePosition;
			panel.upperFrameRenderer.enabled = true;
			panel.upperFrameRenderer.alpha = upperFrameProgress * upperFrameProgress;
		}

		// lower frame
		Transform lowerFrameTransform = panel.lowerFrameTransform;
		float lowerFrameStart = 1.1f + spinOffset;
		float lowerFrameEnd = lowerFrameStart + 0.25f;
		float lowerFrameProgress = Mathf.Clamp01((timeElapsed - lowerFrameStart) / (lowerFrameEnd - lowerFrameStart));
		float lowerFrameY = Mathf.Lerp(-442f, -342f, Mathf.Sqrt(lowerFrameProgress));
		if (lowerFrameStart <= timeElapsed && timeElapsed <= lowerFrameEnd + 1f) {
			Vector3 lowerFramePosition = lowerFrameTransform.localPosition;
			lowerFramePosition.y = lowerFrameY;
			lowerFrameTransform.localPosition = lowerFramePosition;
			panel.lowerFrameRenderer.enabled = true;
			panel.lowerFrameRenderer.alpha = lowerFrameProgress * lowerFrameProgress;
		}

		// no collection view fades in
		MenuSceneMatchPanelChildrenAlphaChanger noCollectionAlphaChanger = noCollectionViewAlphaChanger;
		float noCollectionStart = 1.1f + spinOffset;
		float noCollectionEnd = noCollectionStart + 0.25f;
		float noCollectionProgress = Mathf.Clamp01((timeElapsed - noCollectionStart) / (noCollectionEnd - noCollectionStart));
		if (noCollectionStart <= timeElapsed && timeElapsed <= noCollectionEnd + 1f)
			noCollectionAlphaChanger.alpha = noCollectionProgress;

		bool isMultiplayer = panel.isMultiplayer;
		// Single-player matches move the left card and the right searching view outward;
		// multiplayer matches slide the right card in and raise both arena win displays.
		if (!isMultiplayer) {
			// left card holder slides out
			Transform leftCardHolderTransform = panel.leftCardHolderTransform;
			float leftCardStart = 0.0f;
			float leftCardEnd = leftCardStart + 0.5f;
			float leftCardProgress = Mathf.Clamp01((timeElapsed - leftCardStart) / (leftCardEnd - leftCardStart));
			// Card slides use progress squared, so they start slow and accelerate, the opposite of
			// the square-root easing above; each finishes at 0.5 s.
			float leftCardX = Mathf.Lerp(-750f, -1280f, leftCardProgress * leftCardProgress);
			Vector3 leftCardPosition = leftCardHolderTransform.localPosition;
			leftCardPosition.x = leftCardX;
			leftCardHolderTransform.localPosition = leftCardPosition;

			// right card searching view slides out
			Transform rightCardSearchingViewTransform = panel.rightCardSearchingViewTransform;
			float rightSearchingStart = 0.0f;
			float rightSearchingEnd = rightSearchingStart + 0.5f;
			float rightSearchingProgress = Mathf.Clamp01((timeElapsed - rightSearchingStart) / (rightSearchingEnd - rightSearchingStart));
			float rightSearchingX = Mathf.Lerp(750f, 1280f, rightSearchingProgress * rightSearchingProgress);
			Vector3 rightSearchingPosition = rightCardSearchingViewTransform.localPosition;
			rightSearchingPosition.x = rightSearchingX;
			rightCardSearchingViewTransform.localPosition = rightSearchingPosition;
		} else {
			// right card holder slides in
			Transform rightCardHolderTransform = panel.rightCardHolderTransform;
			float rightCardStart = 0.0f;
			float rightCardEnd = rightCardStart + 0.5f;
			float rightCardProgress = Mathf.Clamp01((timeElapsed - rightCardStart) / (rightCardEnd - rightCardStart));
			float rightCardX = Mathf.Lerp(1280f, 750f, rightCardProgress * rightCardProgress);
			Vector3 rightCardPosition = rightCardHolderTransform.localPosition;
			rightCardPosition.x = rightCardX;
			rightCardHolderTransform.localPosition = rightCardPosition;

			// left arena win display
			Transform leftArenaWinDisplayTransform = panel.leftArenaWinDisplayTransform;
			float leftArenaStart = 0.5f;
			float leftArenaEnd = leftArenaStart + 0.25f;
			float leftArenaProgress = Mathf.Clamp01((timeElapsed - leftArenaStart) / (leftArenaEnd - leftArenaStart));
			float leftArenaY = Mathf.Lerp(300f, 400f, Mathf.Sqrt(leftArenaProgress));
			Vector3 leftArenaPosition = leftArenaWinDisplayTransform.localPosition;
			leftArenaPosition.y = leftArenaY;
			leftArenaWinDisplayTransform.localPosition = leftArenaPosition;

			// right arena win display
			Transform rightArenaWinDisplayTransform = panel.rightArenaWinDisplayTransform;
			float rightArenaStart = 0.5f;
			float rightArenaEnd = rightArenaStart + 0.25f;
			float rightArenaProgress = Mathf.Clamp01((timeElapsed - rightArenaStart) / (rightArenaEnd - rightArenaStart));
			float rightArenaY = Mathf.Lerp(300f, 400f, Mathf.Sqrt(rightArenaProgress));
			Vector3 rightArenaPosition = rightArenaWinDisplayTransform.localPosition;
			rightArenaPosition.y = rightArenaY;
			rightArenaWinDisplayTransform.localPosition = rightArenaPosition;
		}

		// Completion comes at 3 s without a spin and 5 s with one, after every window has ended.
		if (timeElapsed < 3f + spinOffset)
			return;
		panel.OnSongSpinningAnimationCompleted();
		enabled = false;
	}
}
