using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The robot scene's log: each line is printed and shown in the log label, newest last.
/// "&lt;RESET&gt;" starts a new round and clears the label.
/// </summary>
public class RobotSceneUI : MonoBehaviour
{
	public static RobotSceneUI instance;

	public UILabel logLabel;

	// The label keeps only the latest lines.
	public int maxLines = 30;

	private List<string> lines = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void Log(string message)
	{
		Debug.Log("[Robot] " + message);
		if (message == "<RESET>")
		{
			lines.Clear();
		}
		else
		{
			lines.Add(message);
			if (lines.Count > maxLines)
			{
				lines.RemoveAt(0);
			}
		}
		if (logLabel != null)
		{
			logLabel.text = string.Join("\n", lines.ToArray());
		}
	}
}
