/*
 * When showBattlePoint is set while showBattlePointLastFrame is false, it writes battlePoint into
 * the label and sets the Animator's "animate" bool.
 */
using UnityEngine;

public class MenuSceneMatchPanelLoadingView : MonoBehaviour
{
    public UILabel battlePointLabel;
    private bool   showBattlePointLastFrame;
    public bool showBattlePoint;
    public int  battlePoint;
    public float timeSinceShowBattlePoint;

    private void Update()
    {
        if (this.showBattlePoint)
        {
            if (!this.showBattlePointLastFrame)
            {
                this.battlePointLabel.text = string.Empty + this.battlePoint;
                base.GetComponent<Animator>().SetBool("animate", true);
            }
        }
    }
}
