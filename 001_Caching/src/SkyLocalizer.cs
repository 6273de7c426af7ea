/*
 * At Start, resolves textKey via GlobalVariables.texts and shows it on this object's UILabel, else
 * its TextMesh.
 */
using UnityEngine;

public class SkyLocalizer : MonoBehaviour
{
	//Your reference / text key.
	public string textKey;

	void Start ()
	{
		Text textValue=null;
		string textOutput;
		// A missing key leaves textValue null, so the raw key is shown.
		GlobalVariables.texts.TryGetValue(textKey,out textValue);
		if(textValue!=null)
		{
			textOutput=textValue.ToString();
		}
		else
		{
			textOutput=textKey;
		}
		Debug.Log("key of text is "+textOutput);
		UILabel uiLabel=GetComponent<UILabel>();
		if(uiLabel!=null)
		{
			uiLabel.text=textOutput;
			return;
		}
		Debug.Log("ui label is null");
		TextMesh textMesh=GetComponent<TextMesh>();
		if(textMesh!=null)
		{
			textMesh.text=textOutput;
		}
	}
}
