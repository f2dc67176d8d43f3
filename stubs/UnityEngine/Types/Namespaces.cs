// Stand-in for Unity's UnityEngine.Rendering (SortingGroup), UnityEngine.Timeline and UnityEngine.Networking, which src/ names in using directives (engine stand-in; see README).
namespace UnityEngine.Rendering
{
    public partial class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.Timeline
{
    // Timelines are not played: the namespace only holds the asset type.
    public partial class TimelineAsset : ScriptableObject { }
}

namespace UnityEngine.Networking
{
    // No network: the namespace only holds URL escaping.
    public static partial class UnityWebRequest
    {
        public static string EscapeURL(string s) { return System.Uri.EscapeDataString(s ?? ""); }
    }
}
