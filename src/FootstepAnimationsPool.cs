/*
 * A footstep effect pool created on first use. The first Play loads the prefab from Resources,
 * names it, and keeps it across scene loads. Every Play takes a pooled element, moves it to the
 * given position and starts it with the given data.
 */
using UnityEngine;

public class FootstepAnimationsPool : PoolBase<PlayFootstepAnimation>
{
    static readonly string ResourceName = "FootstepAnimationsPool";

    static FootstepAnimationsPool instance;
    static FootstepAnimationsPool Instance
    {
        get
        {
            if (instance == null)
            {
                var pool = Instantiate(Resources.Load(ResourceName)) as GameObject;
                pool.name = ResourceName;
                instance = pool.GetComponent<FootstepAnimationsPool>();
                DontDestroyOnLoad(pool);
            }
            return instance;
        }
    }

    public static void Play(Vector3 position, FootstepAnimationsData data)
    {
        var e = Instance.GetAvailable();
        e.transform.position = position;
        e.GetComponent<PlayFootstepAnimation>().Play(data);
    }
}
