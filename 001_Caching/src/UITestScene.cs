/*
 * Loads the scene named TitleScene as soon as this component is enabled.
 */
using UnityEngine;

public class UITestScene : MonoBehaviour
{
    void OnEnable ()
    {
        Application.LoadLevel("TitleScene");
    }
}
