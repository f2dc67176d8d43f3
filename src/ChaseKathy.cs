/*
 * Makes an NPC chase the player and punch glass when close. While following is on, Update does one
 * of three things: it starts a punch routine once the player is within punchDistance, it assigns
 * the NPC to follow the player when the player is outside every dontFollowAreas polygon, or it
 * stops the follow once the player is back inside one. Only one punch routine runs at a time, and
 * while it runs it holds the character in a custom state.
 */
using System.Collections;
using AC;
using PowerTools;
using UnityEngine;

public class ChaseKathy : MonoBehaviour
{
    [Range(0.01f, 10)] public float followDistance = 0.5f;
    [Range(0.01f, 10)] public float punchDistance = 0.5f;
    
    public AnimationClip punchGlassAnimation;
    public PolygonCollider2D[] dontFollowAreas;
    
    private NPC character;
    private SpriteAnim anim;
    
    private bool isFollowing;
    private Coroutine punchGlassRoutine;

    private float DistanceToKathy => Vector3.Distance(KickStarter.player.transform.position, transform.position);
    private bool IsChasing => character.GetFollowTarget() != null;
    
    /// <summary>
    /// True when the player's position lies in any safe polygon; with no polygons, the player is
    /// never safe.
    /// </summary>
    private bool IsPlayerSafe
    {
        get
        {
            foreach (var area in dontFollowAreas)
            {
                if (area.OverlapPoint(KickStarter.player.transform.position))
                {
                    return true;
                }
            }

            return false;
        }
    }

    private void Start()
    {
        character = GetComponent<NPC>();
        anim = GetComponentInChildren<SpriteAnim>();
    }
    
    private void Update()
    {
        if (isFollowing)
        {
            UpdateFollow();
        }
    }

    private void UpdateFollow()
    {
        if (punchGlassRoutine != null)
        {
            return;
        }
        
        // Case: within punch distance.
        if (DistanceToKathy <= punchDistance)
        {
            punchGlassRoutine = StartCoroutine(PunchGlass());
            return;
        }

        // Case: player isn't safe and not chasing.
        if (!IsPlayerSafe && !IsChasing)
        {
            character.FollowAssign(KickStarter.player, true, 0.5f, punchDistance);
            return;
        }

        // Case: player is safe and chasing.
        if (IsPlayerSafe && IsChasing)
        {
            character.StopFollowing();
        }
    }

    private IEnumerator PunchGlass()
    {
        // The character stays in a custom state for the whole punch run and returns to Idle at the
        // end.
        character.charState = CharState.Custom;
        character.StopFollowing();
        
        // Counts the punches left. Each punch with the player still closer than followDistance
        // adds one, capped at 3; otherwise one is used up. For example, if the player stays close
        // for two punches and then leaves, the count goes 1→2→3→2→1→0, five punches in all. The
        // loop also ends as soon as the player reaches a safe area.
        int remainingPunches = 1;
        yield return new WaitForSeconds(0.3f);
        while (remainingPunches > 0 && !IsPlayerSafe)
        {
            anim.Play(punchGlassAnimation, 1);
            while (anim.IsPlaying(punchGlassAnimation))
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
            if (DistanceToKathy < followDistance)
            {
                remainingPunches = Mathf.Min(remainingPunches + 1, 3);
            }
            else
            {
                remainingPunches--;
            }
        }
        anim.Deactivate();
        character.charState = CharState.Idle;
        punchGlassRoutine = null;
    }

    public void StartFollowing()
    {
        isFollowing = true;
    }

    public void StopFollowing()
    {
        isFollowing = false;
        if (punchGlassRoutine != null)
        {
            StopCoroutine(punchGlassRoutine);
            punchGlassRoutine = null;
        }

        anim.Deactivate();
        character.charState = CharState.Idle;
        character.StopFollowing();
    }
}
