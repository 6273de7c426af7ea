/*
 * Draws an ellipse with the LineRenderer on the same GameObject each time the component is
 * enabled, with points in local space and the last point closing the loop.
 */
using UnityEngine;

public class CircleDrawing : MonoBehaviour
{
	public int segments;
	public float xradius;
	public float yradius;
	private LineRenderer line;
	
	void OnEnable()
	{
		line = gameObject.GetComponent<LineRenderer>();
		
		line.SetVertexCount (segments + 1);
		
		line.useWorldSpace = false;
		
		CreatePoints();
	}
	
	void CreatePoints ()
	{
		float x;
		float y;
		float z = 0f;
		
		float angle = 20f;
		
		// The loop places segments + 1 points, 360 / segments degrees apart and starting at 20
		// degrees, so the last point lands back on the first.
		for (int i = 0; i < (segments + 1); i++)
		{
			x = Mathf.Sin (Mathf.Deg2Rad * angle) * xradius;
			y = Mathf.Cos (Mathf.Deg2Rad * angle) * yradius;
			
			line.SetPosition (i, new Vector3(x,y,z));
			
			angle += (360f / segments);
		}
	}
}
