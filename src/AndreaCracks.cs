/*
 * Draws a cracks overlay matching the character's current sprite frame, pairing frames by name
 * after stripping each prefix. When a matching crack sprite appears or disappears, it fades the
 * overlay in or out and plays or stops the flame particles. When the crack frame changes, both
 * particle systems get it as their emission shape.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using PowerTools;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(SpriteFader))]
public class AndreaCracks : MonoBehaviour
{
    private const string CracksPrefix = "AndreaCracks";
    private const string CharacterPrefix = "Andrea";

    public SpriteRenderer CharacterSprite;
    public ParticleSystem CrackFlames;
    public ParticleSystem CrackSteam;
    public List<Sprite> CrackSprites;
    public string CrackSpritesFolder;

    private SpriteRenderer cracksRenderer;
    
    private Dictionary<string, Sprite> spriteToCracksMappings = new Dictionary<string, Sprite>();
    private bool cracksVisible;
    private SpriteFader spriteFader;

    private void Start()
    {
        cracksRenderer = GetComponent<SpriteRenderer>();
        spriteFader = GetComponent<SpriteFader>();

        // Keys are crack sprite names without the "AndreaCracks" prefix, so "AndreaCracksWalk3"
        // becomes "Walk3"; two sprites with the same stripped name make ToDictionary throw.
        spriteToCracksMappings = CrackSprites.ToDictionary(x => x.name.Remove(0, CracksPrefix.Length), y => y);
    }

    private void LateUpdate()
    {
        // "AndreaWalk3" becomes "Walk3" and looks up the matching crack; a frame with no crack
        // gives null, which hides the overlay.
        string characterSpriteName = CharacterSprite.sprite.name.Remove(0, CharacterPrefix.Length);
        Sprite cracksSprite = spriteToCracksMappings.GetValueOrDefault(characterSpriteName);

        if (cracksSprite == null && cracksVisible)
        {
            spriteFader.Fade(FadeType.fadeOut, 0.2f);
            cracksVisible = false;
            CrackFlames.Stop();
        }

        if (!cracksVisible && cracksSprite != null)
        {
            spriteFader.Fade(FadeType.fadeIn, 0.2f);
            CrackFlames.Play();
            cracksVisible = true;
        }

        // Runs before the renderer takes the new sprite at the end of the method, so the particle
        // shapes update only when the crack frame changes.
        if (cracksVisible && cracksSprite != null && cracksSprite != cracksRenderer.sprite)
        {
            // Walk frames use the "WalkCrop" crack of the same name as the emission shape; other
            // names look up the same key again.
            Sprite cracksSpriteForParticles =
                       spriteToCracksMappings.GetValueOrDefault(characterSpriteName.Replace("Walk", "WalkCrop"));
            MatchParticlesToCracks(CrackFlames, cracksSpriteForParticles);
            MatchParticlesToCracks(CrackSteam, cracksSpriteForParticles);
        }
        
        cracksRenderer.sprite = cracksSprite;
        cracksRenderer.flipX = CharacterSprite.flipX;
    }

    private void MatchParticlesToCracks(ParticleSystem particles, Sprite cracksSprite)
    {
        var shape = particles.shape;
        shape.sprite = cracksSprite;
        shape.texture = cracksSprite.texture;
        // The shape follows the parent's local scale, and the particle start size follows its x
        // component.
        shape.scale = CharacterSprite.transform.parent.localScale;

        var main = particles.main;
        main.startSize = shape.scale.x;
    }
}
