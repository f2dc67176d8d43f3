// Stand-in for Adventure Creator's Char, the game's edit: the sprite scaling levels of the character, and its lines passed through its TelvoraChar before they are shown (game classes, so kept apart).
namespace AC
{
    public partial class Char
    {
        public CharacterSpriteScalingLevels ScalingLevels;

        public string ProcessSpeech(string text)
        {
            TelvoraChar telvora = GetComponent<TelvoraChar>();
            return telvora != null ? telvora.ProcessSpeech(text) : text;
        }
    }
}
