/*
 * Drives a mirrored copy of a character's sprite. Each LateUpdate reads the character's current
 * clip and works out the facing seen in the mirror. It then plays the matching state on the
 * reflection's own animator at the same normalized time, and positions, scales and tints the
 * reflection. The three ReflectionEffect fields go through GetEffectValue, which measures how far
 * along a rotated line from ReflectionLinePosition the character stands and blends each effect's
 * start and end values by that distance. Start must run first, because it caches the animators,
 * the renderer and the base color, position and scale.
 */
using System.Collections.Generic;

using AC;
using UnityEngine;

using Object = UnityEngine.Object;

public class MirrorReflection : MonoBehaviour
{
    public Char Character;
    public SpriteRenderer CharacterRenderer;
    public Transform reflectionSprite;

    public Vector3 ReflectionLinePosition;
    public float ReflectionLineRotation;

    public ReflectionEffect ScalingEffect = new ReflectionEffect();
    public ReflectionEffect AlphaEffect = new ReflectionEffect();
    public ReflectionEffect YShift = new ReflectionEffect();

    private SpriteRenderer reflectionRenderer;
    private Animator reflectionAnimator;
    private SpriteFader reflectionFader;

    private Animator characterAnimator;

    private Color baseColor = Color.white;
    private Vector3 basePosition;
    private float baseScale;

    private Quaternion LineRotationQuaternion => Quaternion.Euler(0, 0, ReflectionLineRotation);

    /// <summary>
    /// Maps direction suffixes to angles in degrees, with S at 0 and steps of 45 through SW, W, NW
    /// and N, round to SE.
    /// </summary>
    private readonly Dictionary<string, float> directionAngles = new Dictionary<string, float> {
        { "N", 180.0f },
        { "NE", 225.0f },
        { "E", 270.0f },
        { "SE", 315.0f },
        { "S", 0.0f },
        { "SW", 45.0f },
        { "W", 90.0f },
        { "NW", 135.0f },
    };

    private void Start()
    {
        reflectionAnimator = reflectionSprite.GetComponent<Animator>();
        reflectionRenderer = reflectionSprite.GetComponent<SpriteRenderer>();

        // This is done to prevent onAnimationComplete from triggering more than it should.
        reflectionAnimator.fireEvents = false;

        reflectionFader = reflectionSprite.GetComponent<SpriteFader>();

        characterAnimator = Character.GetAnimator();

        // These base values are taken once here, and LateUpdate builds each frame's color,
        // position and scale from them.
        baseColor = reflectionRenderer.color;
        basePosition = reflectionSprite.localPosition;
        baseScale = reflectionSprite.localScale.x;
    }

    public void FadeIn(float time)
    {
        if (reflectionFader)
        {
            reflectionFader.Fade(FadeType.fadeIn, time, 0, CalculateReflectionColor().a);
        }
    }

    public void FadeOut(float time)
    {
        if (reflectionFader)
        {
            reflectionFader.Fade(FadeType.fadeOut, time, reflectionRenderer.color.a, 0);
        }
    }

    private void LateUpdate()
    {
        if (CharacterRenderer == null) return;

        // Only the first clip on layer 0 is read.
        string currentClip = characterAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        AnimationData animationData = GetAnimationData(currentClip);
        string animationName = animationData.Animation;
        // When the clip name does not end in a known direction, for example because it ends in a
        // lowercase letter, the reflection is left as it is this frame.
        if (string.IsNullOrEmpty(animationName) || !directionAngles.ContainsKey(animationData.Direction))
        {
            return;
        }

        // get angle from character's direction and shift with effect
        float angle = directionAngles[animationData.Direction];
        // With a line rotation of 0, S (0) gets mult 1 and a shifted angle of 180, and N (180)
        // gets 0. E (270) gets mult 0 and stays at 270, while SE (315) gets mult -0.5 and becomes
        // 225. So north and south swap and east and west keep their side.
        angle += ReflectionLineRotation * 6;

        // a number between -1 and 1 that counteracts the change in side
        var mult = (1 - Mathf.Abs(angle - 180) / 90f) * (angle < 180 ? -1 : 1);
        // get the shifted angle that applies to the Sprite Direction
        float shiftedAngle = (angle + 180 * mult + 360) % 360;

        // get suffix from sprite directions and do lazy mirror substitution where needed
        string directionalSuffix = Character.spriteDirectionData.GetDirectionalSuffix(shiftedAngle);
        // On every frame that gets this far, the renderer is flipped on X and R and L are
        // exchanged in the suffix, so the art for the opposite side is shown mirrored.
        directionalSuffix = FlipHorizontal(directionalSuffix);

        // hash full animation name and play that
        int hashedName = Animator.StringToHash($"{animationName}_{directionalSuffix}");
        // Only play if there exists a state with that name, otherwise I assume
        // it's a non-directional animation (eg talking)
        if (reflectionAnimator.HasState(0, hashedName))
        {
            // Sync animation frame with source character
            AnimatorStateInfo currentStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
            reflectionAnimator.Play(hashedName, 0, currentStateInfo.normalizedTime);
        }

        // Speed is copied whether or not a state was played above.
        reflectionAnimator.speed = characterAnimator.speed;

        // Something weird happens when you set the Animation's position value or when the animation
        // has position values: for some reason it translates that value to world space, so need to
        // correct with -(transform.position) afterwards. To prevent headaches, just update the animator
        // and set local position to 0
        reflectionAnimator.Update(0);
        reflectionSprite.transform.localPosition = new Vector3(0, 0);

        // update whatever property from effect
        float scale = baseScale * GetEffectValue(ScalingEffect) * Character.spriteScale;
        if (Character.ScalingLevels != null)
        {
            // The scale is snapped to the levels allowed for the sprite the reflection animator
            // has just set; for example, a raw 0.85 with levels {0.6, 0.8, 1} becomes 0.8.
            scale = Character.ScalingLevels.GetClosestLevel(reflectionRenderer.sprite, scale);
        }
        // The reflection is hidden whenever the character's sprite object is inactive in the
        // hierarchy.
        reflectionRenderer.enabled = CharacterRenderer.gameObject.activeInHierarchy;
        reflectionRenderer.color = CalculateReflectionColor();

        // apply rotated Y shift
        Transform reflectionTransform = reflectionRenderer.transform;
        float yShift = GetEffectValue(YShift);
        Vector3 shift = LineRotationQuaternion * new Vector3(0, yShift);
        // The position is rebuilt each frame from the character's world position, plus the base
        // offset and the Y shift turned to follow the line.
        reflectionTransform.position = (Character.transform.position + basePosition + shift).SnapToPixels();
        reflectionTransform.localScale = scale * Vector3.one;
    }

    private Color CalculateReflectionColor()
    {
        // The character's color multiplies the starting reflection color, and the alpha effect
        // then scales the alpha; FadeIn fades up to this alpha.
        Color color = baseColor * CharacterRenderer.color;
        color.a *= GetEffectValue(AlphaEffect);
        return color;
    }

    private string FlipHorizontal(string oppositeDirection)
    {
        reflectionRenderer.flipX = true;
        // Only one swap runs: a suffix containing R has every R turned into L, and otherwise every
        // L becomes R.
        if (oppositeDirection.Contains("R"))
        {
            oppositeDirection = oppositeDirection.Replace("R", "L");
        }
        else if (oppositeDirection.Contains("L"))
        {
            oppositeDirection = oppositeDirection.Replace("L", "R");
        }

        return oppositeDirection;
    }

    private AnimationData GetAnimationData(string currentClip)
    {
        string direction = "";
        // Reads backwards from the end while the characters are uppercase, so walkNE gives the
        // animation walk and the direction NE. A name that ends in lowercase gives an empty
        // direction.
        for (int i = currentClip.Length - 1; i >= 0; i--)
        {
            if (!char.IsUpper(currentClip[i]))
            {
                break;
            }

            direction = currentClip[i].ToString() + direction;
        }

        return new AnimationData()
        {
            Animation = currentClip.Substring(0, currentClip.Length - direction.Length),
            Direction = direction
        };
    }

    private float GetEffectValue(ReflectionEffect effect)
    {
        Vector3 a = ReflectionLinePosition;
        // b is the far end of the effect line, EndDistance along the rotated up direction from
        // ReflectionLinePosition.
        Vector3 b = DoReflectionRotation(Vector3.up * effect.EndDistance);
        Vector3 point = Character.transform.position;

        // The character is projected onto that segment and then brought back into the line's
        // unrotated frame, where y is the distance along the line.
        Vector3 closestPoint = ClosestPointOnLine(a, b, point);
        closestPoint = UndoReflectionRotation(closestPoint);

        // For example, an EndDistance of 2 and a distance of 0.5 give t = 0.25, so a start of 1
        // and an end of 0 yield 0.75. Points before the start or past the end clamp to the start
        // and end values.
        float t = Mathf.InverseLerp(0.0f, effect.EndDistance, closestPoint.y);

        return Mathf.Lerp(effect.StartValue, effect.EndValue, t);
    }

    public Vector3 DoReflectionRotation(Vector3 position)
    {
        return ReflectionLinePosition + LineRotationQuaternion * position;
    }

    public Vector3 UndoReflectionRotation(Vector3 position)
    {
        return Quaternion.Inverse(LineRotationQuaternion) * (position - ReflectionLinePosition);
    }

    public static Vector3 ClosestPointOnLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        var lineDirection = (lineEnd - lineStart);
        var length = lineDirection.magnitude;
        lineDirection.Normalize();
        // Vector2.Dot drops z, so only the x and y offsets count; the result is how far along the
        // line the point's projection lies.
        var closestPoint = Vector2.Dot(point - lineStart, lineDirection);

        // Clamping to the segment length keeps the result between lineStart and lineEnd.
        closestPoint = Mathf.Clamp(closestPoint, 0.0f, length);

        return lineStart + lineDirection * closestPoint;
    }

    private class AnimationData
    {
        public string Animation;
        public string Direction;
    }
}
