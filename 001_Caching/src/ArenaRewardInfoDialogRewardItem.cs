/*
 * Holds a reward slot's icon, locked and got markers, and type label.
 */
using UnityEngine;

public class ArenaRewardInfoDialogRewardItem : MonoBehaviour
{
    public UI2DSprite iconRenderer;
    public GameObject lockObject;
    public GameObject gotObject;
    public UILabel typeLabel;
}
