/*
 * Plays the game's sounds from one shared instance, set by the first Awake, which maps values of
 * four enums to assigned AudioSources. The effect and music mute flags are stored as ints in
 * PlayerPrefs, where 1 means muted. Awake applies the stored flags, and the Change methods flip
 * them. The effect PlaySound overloads skip playback while the effect flag is 1. Background music
 * relies only on AudioSource.mute, which the music flag controls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// A global SoundManager which other scripts can access via SoundManager.Instance
    /// </summary>
    public static SoundManager Instance;

    /// <summary>
    /// Every get and set goes straight to PlayerPrefs, so the flag persists between sessions. An
    /// unset key reads as 0, so effects start unmuted.
    /// </summary>
    private int SoundMuteCondition
    {
        set
        {
            PlayerPrefs.SetInt("SoundMuteCondition", value);

        }
        get
        {
            return PlayerPrefs.GetInt("SoundMuteCondition");
        }
    }

    /// <summary>
    /// Same persistence as the effect flag; unset means music is unmuted.
    /// </summary>
    private int MusicMuteCondition
    {
        set
        {
            PlayerPrefs.SetInt("MusicMuteCondition", value);
        }
        get
        {
            return PlayerPrefs.GetInt("MusicMuteCondition");
        }
    }

    public AudioSource ballCollideWithStickSound;
    public AudioSource ballCollideWithWalls;
    public AudioSource inGameBonusSound;
    public AudioSource bombExplosionSound;
    public AudioSource excellentCurve;
    public AudioSource megaCurve;
    /// <summary>
    /// Played at random for BRICK, so the array needs at least one entry; an empty array makes the
    /// index 0 out of range.
    /// </summary>
    public AudioSource[] brickSounds;
    public AudioSource opponentHit;
    public AudioSource slowDownEffect;
    public AudioSource fireBallEffect;
    public AudioSource fireAmmoEffect;
    public AudioSource cannonFire;
    public AudioSource brickSpawnerDestroyedEffect;
    public AudioSource jumperTriangleEffect;
    public AudioSource shieldEffect;
    public AudioSource helperCannon;
    public AudioSource wall;
    public AudioSource portalInEffect;
    public AudioSource portalOutEffect;
    public AudioSource starGained;
    public AudioSource gameOverSound;
    public AudioSource turnOverSound;
    public AudioSource gamewonLowSound;
    public AudioSource gamewonHighSound;
    public AudioSource buttonClick;
    public AudioSource armadilloNextLevel;
    public AudioSource giftGainedSound;
    public AudioSource arpEffect;
    public AudioSource powerUpEffect;
    public AudioSource menuBgMusic;
    public AudioSource ingameBgMusic;

    private int randomBrickSound;

    /// <summary>
    /// Cached once in Awake, so resizing brickSounds later is not seen by the BRICK case.
    /// </summary>
    private int brickSoundsLenght;

    /// <summary>
    /// The first instance keeps itself and applies the stored flags; any later SoundManager
    /// destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        //Check if instance already exists
        if (Instance == null)
        {
            //if not, set instance to this
            Instance = this;

            // Both checks must run after the AudioSources are assigned, since they set mute on
            // them and write the flag back.
            CheckSoundMuteCondition();
            CheckMusicMuteCondition();
            brickSoundsLenght = brickSounds.Length;
        }
        //Destroy this, this enforces our singleton pattern so there can only be one instance of SoundManager.
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Values without a case here play nothing.
    /// </summary>
    public void PlaySound(InGameSoundTypes soundType)
    {
        if(SoundMuteCondition != 1)
        {
            switch (soundType)
            {
                case InGameSoundTypes.BALLCOLLIDEWITHSTICK:
                    ballCollideWithStickSound.Play();
                    break;

                case InGameSoundTypes.BALLCOLLIDEWITHWALLS:
                    ballCollideWithWalls.Play();
                    break;

                case InGameSoundTypes.INGAMEBONUS:
                    inGameBonusSound.Play();
                    break;

                case InGameSoundTypes.BOMBEXPLOSIONSOUND:
                    bombExplosionSound.Play();
                    break;

                case InGameSoundTypes.EXCELLENTCURVE:
                    excellentCurve.Play();
                    break;

                case InGameSoundTypes.MEGACURVE:
                    megaCurve.Play();
                    break;

                case InGameSoundTypes.BRICK:
                    // The integer Random.Range excludes its upper bound, so with 3 clips the index
                    // is 0, 1 or 2.
                    randomBrickSound = UnityEngine.Random.Range(0, brickSoundsLenght);
                    brickSounds[randomBrickSound].Play();
                    break;

                 case InGameSoundTypes.OPPONENTHIT:
                    opponentHit.Play();
                    break;
            }
        }
            
    }

    public void PlaySound(BonusAndMiscSoundTypes soundType)
    {
        if(SoundMuteCondition != 1)
        {
            switch (soundType)
            {
                case BonusAndMiscSoundTypes.SLOWDOWN:
                    slowDownEffect.Play();
                    break;

                case BonusAndMiscSoundTypes.FIREBALL:
                    fireBallEffect.Play();
                    break;

                case BonusAndMiscSoundTypes.FIREAMMO:
                    fireAmmoEffect.Play();
                    break;

                case BonusAndMiscSoundTypes.CANNONFIRE:
                    cannonFire.Play();
                    break;

                case BonusAndMiscSoundTypes.BRICKSPAWNER:
                    brickSpawnerDestroyedEffect.Play();
                    break;

                case BonusAndMiscSoundTypes.JUMPERTRIANGLE:
                    // The effect restarts only when it is not already playing, so rapid triggers
                    // do not cut it off.
                    if (!jumperTriangleEffect.isPlaying)
                    {
                        jumperTriangleEffect.Play();
                    }
                    break;

                case BonusAndMiscSoundTypes.SHIELD:
                    shieldEffect.Play();
                    break;

                case BonusAndMiscSoundTypes.HELPERCANNON:
                    helperCannon.Play();
                    break;

                case BonusAndMiscSoundTypes.WALL:
                    wall.Play();
                    break;

                case BonusAndMiscSoundTypes.PORTALIN:
                    portalInEffect.Play();
                    break;

                case BonusAndMiscSoundTypes.PORTALOUT:
                    portalOutEffect.Play();
                    break;
            }
        }
            
    }

    /// <summary>
    /// The effect flag check also silences sources that MuteSounds does not set to mute, such as
    /// starGained's neighbours giftGainedSound and powerUpEffect.
    /// </summary>
    public void PlaySound(SoundTypes soundType)
    {
        if(SoundMuteCondition != 1)
        {
            switch (soundType)
            {
                case SoundTypes.STARGAINED:
                    starGained.Play();
                    break;

                case SoundTypes.GAMEOVER:
                    gameOverSound.Play();
                    break;

                case SoundTypes.TURNOVER:
                    turnOverSound.Play();
                    break;

                case SoundTypes.GAMEWONLOW:
                    gamewonLowSound.Play();
                    break;

                case SoundTypes.GAMEWONHIGH:
                    gamewonHighSound.Play();
                    break;

                case SoundTypes.BUTTONCLICK:
                    buttonClick.Play();
                    break;

                case SoundTypes.ARMADILLONEXTLEVEL:
                    armadilloNextLevel.Play();
                    break;

                case SoundTypes.GIFTGAINED:
                    giftGainedSound.Play();
                    break;

                case SoundTypes.ARPEFFECT:
                    arpEffect.Play();
                    break;

                case SoundTypes.POWERUPEFFECT:
                    powerUpEffect.Play();
                    break;
            }
        }
            
    }

    /// <summary>
    /// There is no flag check here; the music mute state is set on the sources by MuteMusic and
    /// UnMuteMusic.
    /// </summary>
    public void PlaySound(BgSoundTypes soundType)
    {

        switch (soundType)
        {
            case BgSoundTypes.MENUBGMUSIC:
                menuBgMusic.Play();
                break;

            case BgSoundTypes.INGAMEBGMUSIC:
                ingameBgMusic.Play();
                break;
        }
    }


    /// <summary>
    /// Only these four bonus sounds can be stopped; other values do nothing.
    /// </summary>
    public void StopSound(BonusAndMiscSoundTypes soundType)
    {
        switch (soundType)
        {
            case BonusAndMiscSoundTypes.SLOWDOWN:
                slowDownEffect.Stop();
                break;

            case BonusAndMiscSoundTypes.FIREBALL:
                fireBallEffect.Stop();
                break;

            case BonusAndMiscSoundTypes.FIREAMMO:
                fireAmmoEffect.Stop();
                break;

            case BonusAndMiscSoundTypes.HELPERCANNON:
                helperCannon.Stop();
                break;


        }
    }

    public void StopSound(BgSoundTypes soundType)
    {
        switch (soundType)
        {
            case BgSoundTypes.INGAMEBGMUSIC:
                ingameBgMusic.Stop();
                break;

            case BgSoundTypes.MENUBGMUSIC:
                menuBgMusic.Stop();
                break;
        }
    }

    /// <summary>
    /// Reads the stored flag and calls the opposite method, which writes the new flag and updates
    /// the sources, so one call flips the state.
    /// </summary>
    public void ChangeMusicMuteCondition()
    {
        if (MusicMuteCondition == 1)
            UnMuteMusic();
        else
            MuteMusic();
    }

    /// <summary>
    /// Returns 1 when muted and 0 otherwise. Any stored value other than 1 counts as unmuted and is
    /// rewritten as 0.
    /// </summary>
    public int CheckMusicMuteCondition()
    {
        if(MusicMuteCondition == 1)
        {
            MuteMusic();
            return 1;
            
        }
        else
        {
            UnMuteMusic();
            return 0;
        }
    }

    /// <summary>
    /// Flips the effect flag the same way as ChangeMusicMuteCondition.
    /// </summary>
    public void ChangeSoundMuteCondition()
    {
        if (SoundMuteCondition == 1)
            UnMuteSounds();
        else
            MuteSounds();
    }

    /// <summary>
    /// Same rule as the music check: only a stored 1 mutes, and any other value becomes 0.
    /// </summary>
    public int CheckSoundMuteCondition()
    {
        if (SoundMuteCondition == 1)
        {
            MuteSounds();
            return 1;

        }
        else
        {
            UnMuteSounds();
            return 0;
        }
    }

    /// <summary>
    /// Sets the flag first, then mutes both music sources, so later background PlaySound calls stay
    /// silent.
    /// </summary>
    private void MuteMusic()
    {
        MusicMuteCondition = 1;

        ingameBgMusic.mute = true;
        menuBgMusic.mute = true;
    }

    private void UnMuteMusic()
    {
        MusicMuteCondition = 0;

        ingameBgMusic.mute = false;
        menuBgMusic.mute = false;
    }

    /// <summary>
    /// Mutes only the sources listed here. The others stay unmuted on the AudioSource but are still
    /// kept silent, because PlaySound checks the flag.
    /// </summary>
    private void MuteSounds()
    {
        SoundMuteCondition = 1;

        ballCollideWithStickSound.mute = true;
        gameOverSound.mute = true;
        turnOverSound.mute = true;
        ballCollideWithWalls.mute = true;
        gamewonLowSound.mute = true;
        starGained.mute = true;
        buttonClick.mute = true;
        slowDownEffect.mute = true;
        fireBallEffect.mute = true;
        fireAmmoEffect.mute = true;
        helperCannon.mute = true;

    }

    /// <summary>
    /// Unmutes the same sources that MuteSounds mutes and clears the flag.
    /// </summary>
    private void UnMuteSounds()
    {
        SoundMuteCondition = 0;

        ballCollideWithStickSound.mute = false;
        gameOverSound.mute = false;
        turnOverSound.mute = false;
        ballCollideWithWalls.mute = false;
        gamewonLowSound.mute = false;
        starGained.mute = false;
        buttonClick.mute = false;
        slowDownEffect.mute = false;
        fireBallEffect.mute = false;
        fireAmmoEffect.mute = false;
        helperCannon.mute = false;


    }
}
