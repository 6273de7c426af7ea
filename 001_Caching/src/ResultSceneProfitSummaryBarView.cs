/*
 * Slides a view along x to a target, then calls a one-time callback.
 */
using UnityEngine;

public abstract class ResultSceneProfitSummaryBarView : MonoBehaviour {

	private Transform myTransform;
	public Vector3 pos;
	public bool moving;
	public float targetX;
	public System.Action onFinish;
	public abstract int GetWidth();

	// Use this for initialization
	void Start () {
		myTransform=transform;
		pos=myTransform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if(!moving)
		{
			return;
		}
		// Moves 4096 units per second, and at least 0.03 per frame.
		pos.x=Mathf.MoveTowards(pos.x, targetX, Mathf.Max(0.03f, Time.deltaTime*4096));
		myTransform.localPosition=pos;
		// Within 0.1 units the view counts as arrived and stops moving.
		if(Mathf.Abs(pos.x-targetX)<0.1f)
		{
			if(onFinish!=null)
			{
				onFinish();
				onFinish=null;
			}
			moving=false;
		}
	}

	public void MoveTo(float targetX, System.Action onFinish)
	{
		this.targetX=targetX;
		this.onFinish=onFinish;
		moving=true;
	}
}
