/*
 * On a left mouse press, the pointer is mapped to a world point and 2D physics reports a collider
 * under it on the TouchArea layer; if that is this object's own collider, the tutorial UI's exit
 * handler runs. Start must run first to set up the buffer, mask and collider.
 */
using UnityEngine;

public class TutorialSceneExitButton : MonoBehaviour
{
	private Collider2D[] collidersForOverlap;
	private int layerMask;
	private Collider2D collider;
	
	// Use this for initialization
	void Start () 
	{
		// A one-slot buffer means at most one hit collider is stored per click.
		collidersForOverlap = new Collider2D[1];
		collider = this.GetComponent<Collider2D>();
		
		layerMask = 1 << LayerMask.NameToLayer("TouchArea");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				
			Physics2D.OverlapPointNonAlloc(worldPos, collidersForOverlap, layerMask);
				
			int i = 0;
			while (i < collidersForOverlap.Length)
			{
				if (collidersForOverlap[i] == collider)
				{
					// Clearing the slot stops this stored hit from matching again, since the loop
					// reads the buffer without checking the count the overlap call returns.
					collidersForOverlap[i] = null;
					TutorialSceneUI.instance.OnExitButtonPressed();
					break;
				}
				
				i++;	
			}
		}
	}
}
