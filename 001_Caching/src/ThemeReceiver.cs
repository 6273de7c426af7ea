using UnityEngine;

public class ThemeReceiver : MonoBehaviour 
{
	public Component component;
	public string resourceName;

	// Use this for initialization
	void Start () 
	{
		// Passes the assigned component and resource name to ThemeHelper.ApplyResource once, on
		// Start.
		ThemeHelper.ApplyResource(component, resourceName);
	}
}
