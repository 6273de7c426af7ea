/*
 * Pulses the object's x and y scale between 0.8 and 0.9 once per second, keeping the z scale
 * captured at Start.
 */
using UnityEngine;

public class CalibrationSceneAutoButtonFocusRingAnimator : MonoBehaviour 
{
	Transform myTransform;
	Vector3 scale;
	float t;

	void Start () 
	{
		myTransform = transform;
		scale = myTransform.localScale;
	}

	void Update () 
	{
		t += Time.deltaTime;
		float k = (Mathf.Cos(t * Mathf.PI * 2f) + 1f) / 2f;
		scale.x = scale.y = Mathf.Lerp(0.8f, 0.9f, k);
		myTransform.localScale = scale;
	}
}
