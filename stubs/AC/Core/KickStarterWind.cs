// Stand-in for Adventure Creator's KickStarter: the game's Wind, which its customised KickStarter hands out (AC stand-in; see README).
namespace AC
{
    public partial class KickStarter
    {
        public static Wind Wind { get { return FindObjectOfType<Wind>(); } }
    }
}
