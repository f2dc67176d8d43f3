using UnityEngine;

namespace AC
{
    public class DebugWalkBetweenPoints : MonoBehaviour
    {
        public Transform markerA;
        public Transform markerQ;

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                Vector3 vec = markerA.position;
                KickStarter.player.MoveToPoint(vec);
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                Vector3 vec = markerQ.position;
                KickStarter.player.MoveToPoint(vec);
            }
        }
    }
}
