/*
 * Spawns copies of the line prefab at this object's origin, at most one per frame, and pushes each
 * once along an angle picked from a random degree range.
 */
using UnityEngine;
using System.Collections.Generic;


public class TitleSceneLineShooter : MonoBehaviour {
		
		// Bake prefab with rigidbody2D
		public GameObject linePrefab;
		//parts emited each second
		public float rate;
		private float lastEmit;
		public List<Vector2> degreeRanges;
		
		void Update () {
				// Uses real time since startup, ignoring time scale; rate 4 gives one spawn per
				// 0.25 seconds.
				if (Time.realtimeSinceStartup - lastEmit > 1 / rate) {
						GameObject go = (GameObject)Instantiate (linePrefab);
						go.SetActive(true);
						go.transform.parent = transform;
						go.transform.localPosition = Vector3.zero;
						
						float speed = 10000;

						int index = Random.Range (0, degreeRanges.Count);
						Vector2 range = degreeRanges [index];
						float degree = Random.Range (range.x, range.y);
						// Sine feeds x and cosine feeds y, so 0 degrees pushes up and 90 pushes
						// right.
						go.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (Mathf.Sin (degree * Mathf.Deg2Rad) * speed, Mathf.Cos (degree * Mathf.Deg2Rad) * speed));
						
						lastEmit=Time.realtimeSinceStartup;
				}
		}
		
		
}
