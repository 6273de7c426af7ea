/*
 * Copies the four sprites assigned in the inspector into static fields on Awake, so other code can
 * read them without a reference; until then they are null.
 */
using UnityEngine;

public class CurrencyIconHolder : MonoBehaviour
{
    public Sprite coin;
    public Sprite diamond;
    public Sprite songToken;
    public Sprite battlePoint;

    static public Sprite coinIcon;
    static public Sprite diamondIcon;
    static public Sprite songTokenIcon;
    static public Sprite battlePointIcon;

    void Awake()
    {
        coinIcon = coin;
        diamondIcon = diamond;
        songTokenIcon = songToken;
        battlePointIcon = battlePoint;
    }
}
