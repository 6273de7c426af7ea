/*
 * On start, places a time label every labelInterval seconds from zero through maxSecond, at an x
 * equal to that second.
 */
using UnityEngine;


public class EditorSceneTimeRuler : MonoBehaviour
{
	public int maxSecond;
	public float labelInterval;
	public GameObject timeLabelPrefab;

	private void Start ()
	{
		for (float i = 0; i <= maxSecond; i += labelInterval)
		{
			GameObject timeLabelObject = (GameObject)Instantiate(timeLabelPrefab);
			timeLabelObject.transform.parent = transform;
			timeLabelObject.transform.localPosition = new Vector3(i, 0.2f, 0);

			// assign text
			TextMesh textMesh = timeLabelObject.GetComponent<TextMesh>();
			// Formats whole minutes and rounded seconds; for example, 75 becomes "01:15".
			textMesh.text = string.Format("{0:00}:{1:00}", (int)(i / 60), Mathf.RoundToInt(i % 60));
		}
	}
}
