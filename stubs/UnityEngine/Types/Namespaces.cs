// Stand-in for Unity's UnityEngine.Rendering, UnityEngine.Timeline and UnityEngine.Networking, which src/ names in using directives
// but whose types it does not use: each namespace holds one empty type so that it exists (engine stand-in; see README).
namespace UnityEngine.Rendering
{
    public partial class SortingGroup : Behaviour { }
}

namespace UnityEngine.Timeline
{
    public partial class TimelineAsset : ScriptableObject { }
}

namespace UnityEngine.Networking
{
    public static partial class UnityWebRequest { }
}
