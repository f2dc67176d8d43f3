// Stand-in for Adventure Creator's Sound, the game's edit: sound effects follow the game's shared SFX fade (SFXFading.FadeVolume). Kept apart as it needs a game class.
namespace AC
{
    public partial class Sound
    {
        partial void ApplyGameVolume(ref float volume)
        {
            if (soundType == SoundType.SFX)
            {
                volume *= SFXFading.FadeVolume;
            }
        }
    }
}
