/*
 * Pressing A or Q sends the player walking to markerA's or markerQ's position.
 */
using UnityEngine;

namespace AC
{
    public class DebugWalkBetweenPoints : MonoBehaviour
    {
        public Transform markerA;
        public Transform markerQ;

        /// <summary>
        /// The keys are checked every frame, and both markers must be assigned.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                KickStarter.player.MoveToPoint(markerA.position);
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                KickStarter.player.MoveToPoint(markerQ.position);
            }
        }
    }
}
