/*
 * Base for game managers: shared game state, required GameOver, optional countdown hook.
 */
using UnityEngine;

public abstract class AbstractGameManager : MonoBehaviour {
	public GameState gameState; // publicly available game state
	public abstract void GameOver();
	
	public virtual void OnCountdownCompleted() {}
}
