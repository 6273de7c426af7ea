/// <summary>
/// Plays the arena reward sequence: after a short delay it shows an award screen for winCount, then
/// a profit summary dialog, then sets the animator's "GoBack" flag, and when that animation reports
/// completion it deactivates the panel.
/// </summary>
public class MenuSceneArenaAwardPanel : MenuScenePanel
{
	public int winCount;

	public System.Collections.Generic.List<ProfitSummary> profits;

	public MenuSceneArenaAwardPanel()
	{
	}

	private void OnReadyForAwardScreen()
	{
		// Invoke finds the method by its name string, so renaming the target method silently
		// breaks this call.
		Invoke("OnReadyForAwardScreenDelayed", 0.1f);
	}

	private void OnReadyForAwardScreenDelayed()
	{
		SpecialScreenCreator.instance.CreateArenaAwardScreen(winCount, OnAwardScreenDismissed);
		// The music stop flag stays set only while the award screen is up; it is cleared once the
		// screen is dismissed.
		MenuSceneMusicPlayer.instance.shouldStopMusic = true;
	}

	private void OnAwardScreenDismissed()
	{
		DialogCreator.instance.CreateProfitSummaryDialog(profits, OnProfitSummaryDialogDismissed);
		MenuSceneMusicPlayer.instance.shouldStopMusic = false;
	}

	private void OnProfitSummaryDialogDismissed()
	{
		GetComponent<UnityEngine.Animator>().SetBool("GoBack", true);
	}

	public void OnDismissAnimationCompleted()
	{
		Invoke("SetInactive", 0.1f);
	}

	private void SetInactive()
	{
		gameObject.SetActive(false);
	}

	public void OnDismissButtonPressed()
	{
	}
}
