/*
 * Shows a value as "×" followed by the number, applied on the frame after SetValue.
 */
using UnityEngine;

public class WinDisplay : MonoBehaviour {

	public UILabel label;
	public int value;
	public bool needUpdate;

	void Update()
	{
		if (needUpdate) 
		{
			label.text = "×" + value;
			needUpdate = false;
		}
	}

	public void SetValue(int value)
	{
		this.value = value;
		needUpdate = true;
	}
}
