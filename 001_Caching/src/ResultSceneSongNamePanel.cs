/*
 * Shows the large song-name sprite from SceneParameters.Result each time this panel is enabled.
 */
using UnityEngine;

public class ResultSceneSongNamePanel : MonoBehaviour {
    
    public UI2DSprite   titleRenderer;
    
    void OnEnable () {
        this.titleRenderer.sprite2D = SceneParameters.Result.largeNameSprite;
    }
}
