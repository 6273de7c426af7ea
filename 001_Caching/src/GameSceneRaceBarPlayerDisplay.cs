/*
 * Animates one avatar marker on the race bar. Start caches the starting transform values and
 * colors. Each frame, Update eases the marker toward targetPosition, pulses or fades the fire by
 * hyper, and sets sorting orders so the local player's marker draws above the opponent's.
 * SetPlayer fills the avatar and headgear sprites through image-cache callbacks.
 */
using UnityEngine;

public class GameSceneRaceBarPlayerDisplay : MonoBehaviour {
	/// <summary>
	/// Update moves this serialized Transform field.
	/// </summary>
	public Transform transform;
	public Transform avatarDisplayTransform;
	public SpriteRenderer pointerRenderer;
	public SpriteRenderer pointerBaseRenderer;
	public SpriteRenderer avatarRenderer;
	public SpriteRenderer headgearRenderer;
	public SpriteRenderer fireRenderer;
	public float targetPosition;
	public bool hyper;
	public bool leading;
	public bool isSelf;

	Vector3 position;
	Vector3 avatarDisplayPosition;
	Vector3 avatarDisplayScale;
	Color pointerColor;
	Color fireColor;
	Vector3 fireScale;

	float hyperElapsedTime;

	/// <summary>
	/// The cached Vector3 and Color values are structs, so Update edits these copies and writes
	/// them back to the components.
	/// </summary>
	void Start () {
		position = transform.localPosition;
		avatarDisplayPosition = avatarDisplayTransform.localPosition;
		avatarDisplayScale = avatarDisplayTransform.localScale;
		pointerColor = pointerRenderer.color;
		fireColor = fireRenderer.color;
		fireScale = fireRenderer.transform.localScale;
	}

	void Update () {
		if(isSelf)
		{
			// Pulses the pointer alpha between 0 and 1, so it is fully transparent when
			// sin(time*4) is 1.
			pointerColor.a = (-Mathf.Sin(Time.time * 4) + 1) / 2;
            pointerRenderer.color = pointerColor;

            // Maps the 0..1 fraction onto local height: 0 gives -8.43, 1 gives 9.89, and 0.5 gives
            // 0.73.
            float height = -8.43f + 18.32f * targetPosition;

            // Covers 2*deltaTime of the remaining gap each frame, which is about 3.3% per frame at
            // 60 fps, so the marker slows as it nears the target.
            position.y += (height - position.y) * (2 * Time.deltaTime);
            transform.localPosition = position;

            if (hyper)
            {
                // Fire alpha cycles 0..1 from elapsed hyper time, and scale follows it: x goes
                // from 1.5 to 1.65 and y from 1.5 to 1.8.
                fireColor.a = (-Mathf.Cos(hyperElapsedTime * 10) + 1) / 2;
                fireScale.y = 1.5f + 0.3f * fireColor.a;
                fireScale.x = 1.5f + 0.15f * fireColor.a;
                hyperElapsedTime += Time.deltaTime;
                fireRenderer.color = fireColor;
                fireRenderer.transform.localScale = fireScale;
            }
            else if (fireColor.a > 0)
            {
                // When hyper ends, the fire fades at 2 alpha per second, clamped at 0, and the
                // timer resets so the next hyper pulse starts from alpha 0.
                fireColor.a -= 2 * Time.deltaTime;
                if (fireColor.a < 0)
                    fireColor.a = 0;
                fireRenderer.color = fireColor;
                hyperElapsedTime = 0;
            }

            // The local player's renderers use orders 30–34, above the opponent's 20–24.
            int order = 20;
            pointerBaseRenderer.sortingOrder = order + 10;
            pointerRenderer.sortingOrder = order + 11;
            fireRenderer.sortingOrder = order + 12;
            avatarRenderer.sortingOrder = order + 13;
            headgearRenderer.sortingOrder = order + 14;

            // Each frame, the avatar transform is reset to its cached start values.
            avatarDisplayTransform.localPosition = avatarDisplayPosition;
            avatarDisplayTransform.localScale = avatarDisplayScale;
		}
		else
		{
            float height = -8.43f + 18.32f * targetPosition;

            position.y += (height - position.y) * (2 * Time.deltaTime);
            transform.localPosition = position;

            if (hyper)
            {
                fireColor.a = (-Mathf.Cos(hyperElapsedTime * 10) + 1) / 2;
                fireScale.y = 1.5f + 0.3f * fireColor.a;
                fireScale.x = 1.5f + 0.15f * fireColor.a;
                hyperElapsedTime += Time.deltaTime;
                fireRenderer.color = fireColor;
                fireRenderer.transform.localScale = fireScale;
            }
            else if (fireColor.a > 0)
            {
                fireColor.a -= 2 * Time.deltaTime;
                if (fireColor.a < 0)
                    fireColor.a = 0;
                fireRenderer.color = fireColor;
                hyperElapsedTime = 0;
            }

            int order = 10;
            pointerBaseRenderer.sortingOrder = order + 10;
            pointerRenderer.sortingOrder = order + 11;
            fireRenderer.sortingOrder = order + 12;
            avatarRenderer.sortingOrder = order + 13;
            headgearRenderer.sortingOrder = order + 14;

            avatarDisplayTransform.localPosition = avatarDisplayPosition;
            avatarDisplayTransform.localScale = avatarDisplayScale;
		}
	}

	/// <summary>
	/// The image cache calls the listeners back with the sprites, possibly later. A null player
	/// clears both sprites at once.
	/// </summary>
	public void SetPlayer(Player player)
	{
		if(player != null)
		{
			ItemImageCache.RequestItemImage(player.cardAvatarTemplateId, new ItemImageCache.SpriteReadyListener(OnAvatarSpriteReady));
			ItemImageCache.RequestItemImage(player.cardHeadgearTemplateId, new ItemImageCache.SpriteReadyListener(OnHeadgearSpriteReady));
		}
		else
		{
			avatarRenderer.sprite = null;
			headgearRenderer.sprite = null;
		}
	}

	void OnAvatarSpriteReady(Sprite s)
	{
		avatarRenderer.sprite = s;
	}
	void OnHeadgearSpriteReady(Sprite s)
	{
		headgearRenderer.sprite = s;
	}
}
