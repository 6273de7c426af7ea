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
		int num = 0;
		Vector3 vector = new Vector3(275f, 0f, 0f);
		Vector3 vector2 = new Vector3(375f, 0f, 0f);
		for (int i = 0; i < creditList.count; i++)
		{
			// Each text line takes 60 units, and num counts lines already placed, so each entry
			// starts below the previous one.
			vector.y = (float)(-60 * num);
			vector2.y = (float)(-60 * num);
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.categoryTemplate);
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = vector;
			gameObject.transform.localScale = Vector3.one;
			UILabel uilabel = gameObject.GetComponent<UILabel>();
			uilabel.text = creditList.categories[i];
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.contentTemplate);
			gameObject2.transform.parent = base.transform;
			gameObject2.transform.localPosition = vector2;
			gameObject2.transform.localScale = Vector3.one;
			UILabel uilabel2 = gameObject2.GetComponent<UILabel>();
			uilabel2.text = creditList.contents[i];
			// One extra line leaves a gap between entries.
			num += CountLine(creditList.contents[i]) + 1;
		}
		// The templates are hidden only after cloning, so the clones stay active.
		this.categoryTemplate.SetActive(false);
		this.contentTemplate.SetActive(false);
		// The collider spans every placed line; its centre puts its top edge at y 0 and extends it
		// downward.
		this.collider.size = new Vector3(1000f, (float)(60 * num), 1f);
		this.collider.center = new Vector3(this.collider.size.x / 2f, -this.collider.size.y / 2f, 1f);
	}

	// Update is called once per frame
	void Update()
	{

	}

	private static int CountLine(object str)
	{
		// Counts the characters removed by trimming and stripping newlines, plus one: "a\nb" gives
		// 3 - 2 + 1 = 2.
		return ((string)str).Length - ((string)str).Trim().Replace("\n", string.Empty).Length + 1;
	}
}
