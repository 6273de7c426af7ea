/*
 * Builds the credits screen from SceneParameters.Menu.creditList: each entry gets a cloned
 * category label at x 275 and a content label at x 375, stacked downward at 60 units per line.
 * Afterwards the templates are hidden and the collider is sized to cover the whole list.
 */
using System;
using UnityEngine;

public class MenuSceneCreditList: MonoBehaviour
{
	public GameObject categoryTemplate;
	public GameObject contentTemplate;
	public BoxCollider collider;
	public UIWidget widget;

	// Use this for initialization
	void Start()
	{
		CreditList creditList = SceneParameters.Menu.creditList;
		int lineCount = 0;
		Vector3 categoryPosition = new Vector3(275f, 0f, 0f);
		Vector3 contentPosition = new Vector3(375f, 0f, 0f);
		for (int i = 0; i < creditList.count; i++)
		{
			// Each text line takes 60 units, and lineCount counts lines already placed, so each
			// entry starts below the previous one.
			categoryPosition.y = -60 * lineCount;
			contentPosition.y = -60 * lineCount;
			GameObject categoryObject = UnityEngine.Object.Instantiate<GameObject>(this.categoryTemplate);
			categoryObject.transform.parent = base.transform;
			categoryObject.transform.localPosition = categoryPosition;
			categoryObject.transform.localScale = Vector3.one;
			UILabel categoryLabel = categoryObject.GetComponent<UILabel>();
			categoryLabel.text = creditList.categories[i];
			GameObject contentObject = UnityEngine.Object.Instantiate<GameObject>(this.contentTemplate);
			contentObject.transform.parent = base.transform;
			contentObject.transform.localPosition = contentPosition;
			contentObject.transform.localScale = Vector3.one;
			UILabel contentLabel = contentObject.GetComponent<UILabel>();
			contentLabel.text = creditList.contents[i];
			// The +1 leaves a blank line between entries: a two-line content moves the next entry
			// 180 units down.
			lineCount += CountLine(creditList.contents[i]) + 1;
		}
		this.categoryTemplate.SetActive(false);
		this.contentTemplate.SetActive(false);
		this.collider.size = new Vector3(1000f, 60 * lineCount, 1f);
		// Centering at half the size, shifted downward, puts the box's top-left corner at the list
		// origin.
		this.collider.center = new Vector3(this.collider.size.x / 2f, -this.collider.size.y / 2f, 1f);
	}

	// Update is called once per frame
	void Update()
	{

	}

	private static int CountLine(object str)
	{
		// Counts the characters that trimming and newline removal take away, plus one: "A\nB"
		// gives 3 - 2 + 1 = 2 lines, and leading or trailing spaces also add to the count.
		return ((string)str).Length - ((string)str).Trim().Replace("\n", string.Empty).Length + 1;
	}
}
