/*
 * Scrolls a repeated text leftward with two identical labels, label2 always one label1 width
 * behind, so jumping label1 forward by its width keeps the strip seamless.
 */
using UnityEngine;


public class MarqueeBar: MonoBehaviour
{
	public UILabel label1;
	public UILabel label2;
	public string content;

	public Vector3 label1Pos;
	public Vector3 label2Pos;


	public float speed;

	// Use this for initialization
	void Start()
	{
		Reset();
		label1Pos = label1.transform.localPosition;
		label2Pos = label2.transform.localPosition;
	}

	public void Reset()
	{
		if (content == null || content.Length == 0)
		{
			content = "Super Black Jack";
		}
		label1.text = content + "   ";
		// Repeats the text enough to cover about 2048 units; a width of 512 adds 4 more copies.
		int repeatCount = Mathf.FloorToInt(2048f / label1.width);
		for (int i = 0; i < repeatCount; i++)
		{
			label1.text += content;
			label1.text += "   ";
		}
		label2.text = label1.text;
		label1Pos.x = -1024f;
		label1.transform.localPosition = label1Pos;
		label2Pos.x = label1.width;
		label2.transform.localPosition = label2Pos;
	}

	// Update is called once per frame
	void Update()
	{
		label1Pos.x -= speed * Time.deltaTime;
		// Once label1 is a full width past -1024, moving it back by that width puts it exactly
		// where label2 was.
		if (label1Pos.x < -1024 - label1.width)
		{
			label1Pos.x += label1.width;
		}
		label1.transform.localPosition = label1Pos;
		label2Pos.x = label1Pos.x + label1.width;
		label2.transform.localPosition = label2Pos;
	}
}
