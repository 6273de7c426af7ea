/*
 * Plays its assigned clip through the shared sound effect player.
 */
using UnityEngine;

public class GameSceneFullComboEffect : MonoBehaviour
{
    public AudioClip sfxClip;

    public void PlaySfx()
    {
        SoundEffectPlayer.instance.PlaySfx(sfxClip);
    }
}
