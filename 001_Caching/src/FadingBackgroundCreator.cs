/*
 * Adds a fading background behind this object the first time it is enabled. It chooses one of four
 * prefabs from Resources based on the memory profile and on whether the menu or music-select scene
 * is loaded. The new instance is parented under this transform. Later enables reuse the same
 * instance.
 */
using UnityEngine;

public class FadingBackgroundCreator : MonoBehaviour
{
    private GameObject fadingBackground;

    public void OnEnable()
    {
        // Unity's null check is also true after the object is destroyed, so a destroyed background
        // is rebuilt on the next enable.
        if (fadingBackground == null)
        {
            if (GlobalVariables.GetMemoryProfile() == GlobalVariables.MemoryProfile.Low)
            {
                // The menu and music-select scenes get their own variant: on a low-memory profile
                // it is MenuSceneLowMemory, otherwise Transparent.
                if (Application.loadedLevelName.Equals("MenuScene") || Application.loadedLevelName.Equals("MusicSelectScene"))
                {
                    fadingBackground = Instantiate(Resources.Load("Panel/FadingBackground/MenuSceneLowMemory", typeof(GameObject)))
                        as GameObject;
                }
                else
                {
                    fadingBackground = Instantiate(Resources.Load("Panel/FadingBackground/Normal", typeof(GameObject)))
                        as GameObject;
                }
            }
            else
            {
                if (Application.loadedLevelName.Equals("MenuScene") || Application.loadedLevelName.Equals("MusicSelectScene"))
                {
                    fadingBackground = Instantiate(Resources.Load("Panel/FadingBackground/Transparent", typeof(GameObject)))
                        as GameObject;
                }
                else
                {
                    fadingBackground = Instantiate(Resources.Load("Panel/FadingBackground/PanelStandard", typeof(GameObject)))
                        as GameObject;
                }
            }

            // Assigning transform.parent keeps the world transform, which changes the local scale.
            // Resetting localScale to one makes the background take on the parent's scale.
            fadingBackground.transform.parent = transform;
            fadingBackground.transform.localScale = Vector3.one;
        }
    }
}
