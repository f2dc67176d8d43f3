// Stand-in for Adventure Creator's KickStarter: the game's own objects that its customised KickStarter hands out (AC stand-in; see README).
using UnityEngine;

namespace AC
{
    public partial class KickStarter
    {
        public static HotspotHighlightsSwitcher hotspotHighlights { get { return FindObjectOfType<HotspotHighlightsSwitcher>(); } }
    }
}
