/*
 * Runs one steam vent through two phases. In pre-steam it shows particles, fades its audio in and
 * cuts a hole in the scene navmesh so characters route around it. In full steam an animator bool
 * drives the steam. After FullSteamDuration, full steam keeps going in 0.2 s polls for as long as
 * an assigned VentDelay asks, and then every change is undone. Reset and Stop cancel the running
 * coroutine from outside: Reset also clears the flags and removes the navmesh hole, while Stop
 * only stops the effects and silences them.
 */
using System.Collections;
using AC;
using UnityEngine;

public class Vent : MonoBehaviour
{
    /// <summary>
    /// Hashed once so animator calls skip a string lookup each time.
    /// </summary>
    private static readonly int ActiveParameter = Animator.StringToHash("IsActive");
    private static readonly int ResetParameter = Animator.StringToHash("Reset");
    
    public float PreSteamDuration;
    public float FullSteamDuration;
    public float FullSteamEndDuration;

    public ParticleSystem PreSteam;
    public Animator FullSteam;
    public PolygonCollider2D NavMeshHole;
    
    public Sound PreSteamAudio;
    public Sound FullSteamAudio;
    
    private Coroutine steamRoutine;
    private VentDelay ventDelay;

    public bool IsActive { get; private set; }
    public bool IsShootingFullSteam { get; private set; }

    private void Awake()
    {
        PreSteam.gameObject.SetActive(false);
    }

    public void Activate()
    {
        // The handle is kept so that Reset and Stop can cancel the cycle partway through.
        steamRoutine = StartCoroutine(PlayAnimation());
    }

    private IEnumerator PlayAnimation()
    {
        yield return RunPreSteam();
        yield return RunFullSteam();
    }

    private IEnumerator RunPreSteam()
    {
        IsActive = true;
        PreSteam.gameObject.SetActive(true);
        KickStarter.sceneSettings.navMesh.AddHole(NavMeshHole);
        PreSteamAudio.ChangeRelativeVolume(1, 0.5f);
        yield return new WaitForSeconds(PreSteamDuration);
    }

    private IEnumerator RunFullSteam()
    {
        PreSteam.Stop();
        FullSteam.SetBool(ActiveParameter, true);
        PreSteamAudio.ChangeRelativeVolume(0, 0.5f);
        FullSteamAudio.ChangeRelativeVolume(1, 0.5f);
        IsShootingFullSteam = true;
        yield return new WaitForSeconds(FullSteamDuration);
        // Full steam is held while the delay asks for it, for example while a stunned character
        // still stands on this vent. With no delay assigned, the phase ends right after
        // FullSteamDuration.
        while (ventDelay != null && ventDelay.ShouldContinueVenting(this))
        {
            yield return new WaitForSeconds(0.2f);
        }
        FullSteam.SetBool(ActiveParameter, false);
        // Removing the hole reopens the area to pathfinding once the steam ends.
        KickStarter.sceneSettings.navMesh.RemoveHole(NavMeshHole);
        IsActive = false;
        IsShootingFullSteam = false;
        PreSteam.gameObject.SetActive(false);
        FullSteamAudio.ChangeRelativeVolume(0, 0.5f);
    }

    public void SetVentDelay(VentDelay delay)
    {
        ventDelay = delay;
    }

    public void Reset()
    {
        PreSteam.gameObject.SetActive(false);
        FullSteam.SetBool(ResetParameter, true);
        PreSteamAudio.ChangeRelativeVolume(0, 0.1f);
        FullSteamAudio.ChangeRelativeVolume(0, 0.1f);
        IsActive = false;
        IsShootingFullSteam = false;
        KickStarter.sceneSettings.navMesh.RemoveHole(NavMeshHole);
        if (steamRoutine != null)
        {
            StopCoroutine(steamRoutine);
        }
    }

    public void Stop()
    {
        PreSteam.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        FullSteam.SetBool(ActiveParameter, false);
        PreSteamAudio.ChangeRelativeVolume(0, 0.1f);
        FullSteamAudio.ChangeRelativeVolume(0, 0.1f);
        if (steamRoutine != null)
        {
            StopCoroutine(steamRoutine);
        }
    }
}
