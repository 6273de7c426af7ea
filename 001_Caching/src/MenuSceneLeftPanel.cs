/*
 * Switches the left panel between a profile view and a friend list by tabIndex, reapplying the
 * active view and tab sprite every frame.
 */
using UnityEngine;

public class MenuSceneLeftPanel : MonoBehaviour {
    public GameObject profileView;
    public GameObject friendListView;
    
    public UICard card;
    
    public UI2DSprite tabRenderer;
    /// <summary>
    /// Indexed by tabIndex, so it needs entries for 0 and 1.
    /// </summary>
    public Sprite[] tabSprites;
    
    public int tabIndex = 0;


    void Update() {
        profileView.SetActive(tabIndex == 0);
        friendListView.SetActive(tabIndex == 1);
        tabRenderer.sprite2D = tabSprites[tabIndex];
    }

    public void OnTab0Pressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        tabIndex = 0;
        // Flags the card to refresh when returning to the profile tab.
        card.needUpdate = true;
    }

    public void OnTab1Pressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        tabIndex = 1;
    }
}
