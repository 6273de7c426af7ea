/*
 * Component holding the single and two multiple tap note sprites.
 */
using UnityEngine;

public class NoteResourceSet : MonoBehaviour
{
    public Sprite tapNoteSingleSprite;

    public Sprite tapNoteMultipleSprite1;

    public Sprite tapNoteMultipleSprite2;
}
