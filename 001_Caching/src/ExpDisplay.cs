/*
 * Turns experience totals into a fraction, which Update applies to a fill bar and label once per
 * needUpdate flag.
 */
using UnityEngine;

public class ExpDisplay : MonoBehaviour
{
	public UI2DSprite contentRenderer;

	public UILabel label;

	public float value;

	public string labelString;

	public bool needUpdate;

	private void Update()
	{
		if (!needUpdate)
		{
			return;
		}
		// Maps 0..1 onto 0.026..0.984; exp 150 between 100 and 200 gives 0.5, so fill is 0.505.
		contentRenderer.fillAmount = 0.026f + value * 0.958f;
		label.text = labelString;
		needUpdate = false;
	}

	public void SetValue(int currentLevelExp, int currentExp, int levelUpExp)
	{
		value = (currentExp - currentLevelExp) * 1f / (levelUpExp - currentLevelExp);
		labelString = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(284348);
		needUpdate = true;
	}

	public void SetValue(Player player)
	{
		SetValue(player.currentLevelExp, player.exp, player.nextLevelExp);
	}
}
