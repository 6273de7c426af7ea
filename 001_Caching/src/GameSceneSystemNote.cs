/*
 * An abstract base that adds nothing to GameSceneNote; rotate-ring notes derive from it.
 */
using UnityEngine;

public abstract class GameSceneSystemNote : GameSceneNote
{
}
