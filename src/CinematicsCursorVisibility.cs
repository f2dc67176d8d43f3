/*
 * Keeps AC's cursor system off while this object is active and the game isn't paused. It
 * re-evaluates on every game-state change and whenever the component is enabled or disabled.
 * Destroying it re-enables the cursor system and unsubscribes.
 */
using AC;
using UnityEngine;

public class CinematicsCursorVisibility : MonoBehaviour
{
    void Start()
    {
        KickStarter.eventManager.OnEnterGameState += UpdateVisibility;
    }

    void OnDestroy()
    {
        // The checks let teardown proceed even when AC's managers are already gone.
        if (KickStarter.stateHandler)
            KickStarter.stateHandler.SetCursorSystem(true);
        
        if (KickStarter.eventManager)
            KickStarter.eventManager.OnEnterGameState -= UpdateVisibility;
    }

    void OnEnable()
    {
        UpdateVisibility(KickStarter.stateHandler.gameState);
    }
    
    void OnDisable()
    {
        UpdateVisibility(KickStarter.stateHandler.gameState);
    }

    /// <param name="gameState">The game's state (normal, cutscene or paused)</param>
    public void UpdateVisibility(GameState gameState)
    {
        KickStarter.stateHandler.SetCursorSystem(!gameObject.activeSelf || // If this not enabled, then completly disable the cursor system
                                               gameState == GameState.Paused // if game is paused, leave the cursor system enabled
                                                );
    }
}
