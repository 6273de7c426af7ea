// Stand-in for Unity's engine (UnityEngine): Camera, Renderer, SpriteRenderer, LineRenderer, TextMesh, ParticleSystem, ParticleEmitter, Animator and Rigidbody2D (plain state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// Width over height of the camera's viewport on the screen.
		public float aspect => Screen.height * rect.height > 0f ? Screen.width * rect.width / (Screen.height * rect.height) : 1f;

		// The first live, enabled camera in the scene.
		public static Camera main
		{
			get
			{
				foreach (Behaviour b in Engine.behaviours)
					if (b is Camera c && c.isActiveAndEnabled && c.gameObject.InScene)
						return c;
				return null;
			}
		}

		// Orthographic: the viewport spans 2 * orthographicSize vertically around the camera's position.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float left = rect.x * Screen.width, bottom = rect.y * Screen.height;
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float vx = w > 0f ? (position.x - left) / w : 0f;
			float vy = h > 0f ? (position.y - bottom) / h : 0f;
			Vector3 p = transform.position;
			return new Vector3(p.x + (vx * 2f - 1f) * orthographicSize * aspect, p.y + (vy * 2f - 1f) * orthographicSize, p.z + position.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		// The sprite's size in world units, scaled by the transform.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 scale = transform.lossyScale;
				float ppu = sprite.pixelsPerUnit > 0f ? sprite.pixelsPerUnit : 100f;
				var size = new Vector3(Math.Abs(sprite.rect.width / ppu * scale.x), Math.Abs(sprite.rect.height / ppu * scale.y), 0f);
				return new Bounds(transform.position, size);
			}
		}
	}

	public sealed class LineRenderer : Renderer
	{
		readonly List<Vector3> positions = new List<Vector3>();

		public bool useWorldSpace { get; set; } = true;

		public void SetVertexCount(int count)
		{
			while (positions.Count < count)
				positions.Add(Vector3.zero);
			if (positions.Count > count)
				positions.RemoveRange(count, positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	// Particles are only counted: particleCount is how many were emitted.
	public sealed class ParticleSystem : Component
	{
		int emitted;

		public int particleCount => emitted;

		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public float emissionRate { get; set; } = 10f;

		public void Emit(int count) => emitted += count;
	}

	public sealed class ParticleEmitter : Component
	{
		int emitted;

		public int particleCount => emitted;

		public Vector3 rndVelocity { get; set; }

		public void Emit(int count) => emitted += count;
	}

	// Parameters as plain state; Triggers counts SetTrigger calls per name. Disabling the object resets
	// the bools to the controller's defaults: those set before the animator was first enabled.
	public sealed class Animator : Behaviour
	{
		public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
		public readonly Dictionary<string, int> Triggers = new Dictionary<string, int>();
		Dictionary<string, bool> defaults;

		void OnEnable() => defaults ??= new Dictionary<string, bool>(Bools);

		void OnDisable()
		{
			Bools.Clear();
			foreach (var pair in defaults)
				Bools[pair.Key] = pair.Value;
		}

		public void SetBool(string name, bool value) => Bools[name] = value;

		public bool GetBool(string name) => Bools.TryGetValue(name, out bool value) && value;

		public void SetTrigger(string name) => Triggers[name] = Triggers.TryGetValue(name, out int n) ? n + 1 : 1;
	}

	public sealed class Rigidbody2D : Component
	{
		internal Vector2 force;

		public void AddForce(Vector2 force) => this.force += force;
	}
}
