// Stand-in for Adventure Creator's Char, the game's edit: the sprite scaling levels of the character (a game class, so kept apart).
namespace AC
{
    public partial class Char
    {
        public CharacterSpriteScalingLevels ScalingLevels;
    }
}
