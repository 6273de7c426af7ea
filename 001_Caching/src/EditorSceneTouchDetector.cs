/*
 * Turns touch input into navigation of the chart: one finger drags the camera along x, and two
 * fingers pinch to stretch or shrink the world's x scale. Pixel distances from touches are
 * converted to world units through the orthographic camera before use.
 */
using UnityEngine;


public class EditorSceneTouchDetector : MonoBehaviour
{
	public Camera    camera;
	public Transform worldTransform;

	public float     dragStartX;
	public float     draggedX;

	public void Update ()
	{
		Touch[] touches = Input.touches;

		if (Input.touches.Length == 1)
		{
			// Simple touch

			for(int i = 0; i < touches.Length; i++)
			{
				Touch touch = touches[i];
				Vector3 nextPosition = camera.transform.position;

				// Began only records dragStartX. Moved shifts the camera opposite to the finger's
				// delta, so the content follows the finger.
				if(touch.phase == TouchPhase.Began) 
				{
					// Cache the starting x position
					dragStartX = nextPosition.x;
				}
				else if(touch.phase == TouchPhase.Moved)
				{
					// Translate camera as needed
					nextPosition.x += -CovertPixelToPosition(touch.deltaPosition.x) ;
				}

				camera.transform.position = nextPosition;
			}
		}
		else if (touches.Length == 2)
		{
			// Zoom 

			Touch touch0 = Input.GetTouch(0);
			Vector2 touch0PreviousPosition = touch0.position - touch0.deltaPosition;

			Touch touch1 = Input.GetTouch(1);
			Vector2 touch1PreviousPosition = touch1.position - touch1.deltaPosition;

			Vector2 tmp = touch0.position - touch1.position;
			float currentTouchMagnitude = tmp.magnitude;

			tmp = touch1PreviousPosition - touch0PreviousPosition;
			float previousTouchMagnitude = tmp.magnitude;

			// Positive when the fingers move closer together, which lowers the x scale; half of
			// the converted distance is applied.
			float deltaMagnitude = previousTouchMagnitude - currentTouchMagnitude;

			Vector3 localScale = worldTransform.localScale;
			localScale.x -= CovertPixelToPosition(deltaMagnitude) / 2;
			if (localScale.x < 1)
			{
				// keep the world scale from shrinking below 1
				localScale.x = 1;
			}
			worldTransform.localScale = localScale;
		}

	}

	public float CovertPixelToPosition (float pixel)
	{
		// Example: a 1080-pixel-high screen with orthographicSize 5 shows 108 pixels per unit, so
		// 216 pixels become 2 units.
		return pixel / (Screen.height / (camera.orthographicSize * 2)) ;
		// Screen.height / (cameraPosition.orthographicSize * 2) 1 單位在螢幕上的 pixel 長度
		// 以 pixel intput 除以 pixel/position return 實際 position (單位)
	}
}
