/*
 * Keeps the game scene's note sprites behind a static instance and, when enabled, asks
 * CollectibleImageCache for the current play's collectible image and stores the sprite it
 * delivers.
 */
using UnityEngine;

public class GameSceneNoteSpriteHolder : MonoBehaviour
{
    public static GameSceneNoteSpriteHolder instance;
    public Sprite collectibleSprite;
    public Sprite waypointNoteSprite;
    public Sprite waypointNoteSpriteCharged;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Nothing is requested when no play is set or its collection event id is zero.
        if (GlobalVariables.play != null && GlobalVariables.play.collectionEventId != 0)
        {
            CollectibleImageCache.RequestItemImage(GlobalVariables.play.collectionEventId, OnCollectibleImageLoaded);
        }
    }

    void OnCollectibleImageLoaded(Sprite sprite)
    {
        collectibleSprite = sprite;
    }
}
