/*
 * Base for abilities paid for with mana. Execute spends manaCost, starts a timer of duration
 * real-time seconds and calls the subclass's Activate. Update then calls WhileActive each frame
 * until the timer runs out, then calls Stop. OnEnable runs Init before finding the tagged Player
 * and its PlayerMana; Start finds the HUD and adds the AudioSource used for sounds.
 */
using System;
using UnityEngine;

public abstract class PlayerAbility : MonoBehaviour
{
    public enum Type { OneShot, Continious };

    public Type abilityType = Type.Continious;
    public string aName;
    public string description;
    public GameObject prefab;
    public GameObject player;
    private PlayerMana mana;
    public float manaCost = 1;
    public float duration = 5;
    protected float timerEnd = 0;

    private bool activated = false;

    public AudioClip startSound;

    public Color color = Color.white;

    public Texture icon;

    public AudioSource audioSource;

    protected HUD hud;
    public AudioClip failSound;

    void Start()
    {
        hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.dopplerLevel = 0;

        audioSource.volume = 0.5f;
    }

    public virtual void OnLevelWasLoaded()
    {

        hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
    }

    /// <summary>
    /// Shortens one-shot abilities to 0.1 s; subclasses that override Init without calling this
    /// keep the duration default of 5.
    /// </summary>
    public virtual void Init()
    {
        if(abilityType == Type.OneShot)
        {
            duration= 0.1f;
        }
    }

    protected abstract void Activate();

    void OnEnable()
    {
        Init();
        player = GameObject.FindGameObjectWithTag("Player");
        mana = player.GetComponent<PlayerMana>();
    }

    /// <summary>
    /// Gives manaCost back when Activate had nothing to do, after Execute already spent it.
    /// </summary>
    protected void Refund()
    {
        mana.AddMana(manaCost, true);

        if (failSound != null)
        {
            audioSource.PlayOneShot(failSound, AudioListener.volume);
        }
    }

    public float timeUntilEnd()
    {
        float dif = (timerEnd - Time.realtimeSinceStartup);
        if (dif < 0)
        {
            dif = 0;
        }
        return (dif);
    }

    void Update()
    {
        // Timing uses real time, so while timeScale is 0 the ability stays active but its clock
        // keeps running. If it expired during the pause, Stop runs on the first frame after.
        if (Time.timeScale > 0)
        {
            if (activated)
            {
                if (timerEnd > Time.realtimeSinceStartup)
                {
                    WhileActive();
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    /// <summary>
    /// Call this in your deriving class to try to use this ability
    /// </summary>
    public virtual void Execute()
    {
        // Casting while already active does nothing and shows no popup; only a mana shortfall
        // shows one.
        if (mana.mana >= manaCost && activated == false)
        {
            mana.SpendMana(manaCost);
            timerEnd = Time.realtimeSinceStartup + duration;
            activated = true;
            audioSource.PlayOneShot(startSound, AudioListener.volume);
            Activate();
        }
        else if (mana.mana < manaCost)
        {
            hud.ShowPopup("Not enough Mana", true);
            return;
        }
    }

    public bool isActive
    {
        get { return activated; }
    }

    public float timeLeft
    {
        get { return Mathf.Max(0, timerEnd-Time.realtimeSinceStartup); }
    }



    public virtual void WhileActive()
    {

    }

    /// <summary>
    /// Overrides must call base.Stop, or activated stays true and Update calls Stop again every
    /// frame.
    /// </summary>
    public virtual void Stop()
    {
        activated = false;
    }

}
