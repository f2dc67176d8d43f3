/*
 * Shows a looping weather sprite animation with sound while the global weather variable matches
 * weatherCondition, and hides it otherwise. SetupWeather reads the global variable with ID 1 as a
 * Weather integer and then calls PlayEffect or CancelEffect. It runs at Start, after a save
 * finishes loading, and whenever the variable labelled g_Weather is uploaded. OnEnable caches the
 * renderer, animator and Sound before either event can fire, and both handlers depend on that.
 */
using UnityEngine;
using AC;
using PowerTools;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Sound))]
[RequireComponent(typeof(SpriteAnim))]
public class WeatherEffect : MonoBehaviour
{

    //References
    public Sprite sprite;
    public int sortOrder;
    public AnimationClip animClip;
    public AudioClip audioClip;
    public Weather weatherCondition;

    //Components
    private SpriteRenderer spriteRend;
    private Animator animator;
    private Sound sound;

    //Functions

    public void PlayEffect()
    {
        spriteRend.enabled = true;
        spriteRend.sprite = sprite;
        spriteRend.sortingOrder = sortOrder;
        sound.Play(audioClip, true);
        sound.FadeIn(1, true);
        animator.enabled = true;
        SpriteAnim anim = GetComponent<SpriteAnim>();
        anim.Play(animClip, 1);
        // A random start time keeps several copies of the same effect from animating in step.
        anim.SetTime(Random.value);
    }

    public void SetupWeather()
    {
        GVar weatherVar = GlobalVariables.GetVariable(1, false);

        // A missing variable counts as no match, so the effect is cancelled.
        if (weatherVar != null && weatherVar.IntegerValue == (int)weatherCondition)
        {
            PlayEffect();
        }
        else
        {
            CancelEffect();
        }
    }

    public void CancelEffect()
    {
        animator.enabled = false;
        spriteRend.enabled = false;
        sound.Stop();
    }

    #region UnityStandards

    private void OnEnable()
    {
        KickStarter.eventManager.OnUploadVariable += OnVariableUpload;
        KickStarter.eventManager.OnFinishLoading += SetupWeather;

        spriteRend = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        sound = GetComponent<Sound>();
        
    }

    private void Start()
    {
        SetupWeather();
    }

    private void OnDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnUploadVariable -= OnVariableUpload;
            KickStarter.eventManager.OnFinishLoading -= SetupWeather;
        }
    }
    #endregion

    #region EventBased

    public void OnVariableUpload(GVar variable, Variables variables)
    {
        if (variable.label == "g_Weather")
        {
            SetupWeather();
        }
    }

    #endregion
}
