// Stand-in for PowerTools' SpriteAnimNodes (node positions in sprite pixels, given in world space) (package stand-in; see README).
using UnityEngine;

namespace PowerTools
{
    public partial class SpriteAnimNodes : MonoBehaviour
    {
        public const int NUM_NODES = 10;

        [SerializeField] private Vector2[] m_nodes = new Vector2[NUM_NODES];

        // For the host (Engine.SetSpriteAnimNode): sets a node's offset from the pivot in sprite pixels (what the clip's curves would set).
        internal void SetPositionRaw(int nodeId, Vector2 position)
        {
            m_nodes[nodeId] = position;
        }

        public Vector2 GetPositionRaw(int nodeId)
        {
            return m_nodes[nodeId];
        }

        public Vector3 GetPosition(int nodeId)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            float ppu = sr != null && sr.sprite != null && sr.sprite.pixelsPerUnit > 0f ? sr.sprite.pixelsPerUnit : 100f;
            Vector2 p = m_nodes[nodeId] / ppu;
            if (sr != null && sr.flipX)
            {
                p.x = -p.x;
            }
            return transform.TransformPoint(p);
        }
    }
}
