/*
 * Creates one AudioSource per assigned clip on this GameObject during Awake and stores each in a
 * static field, so any script can play effects, music and voice lines without a reference to the
 * component. The static PlaySound, PlayMusic and PlayVoice methods check Main's sound or music
 * flag and skip null sources. PlayVoice also blocks a new line until the previous one has
 * finished. PlayMusic with randomisation picks one menu or race track and unloads the audio data
 * of the rest. Because the statics are only filled in Awake, any call made before then sees null
 * sources.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundScript : MonoBehaviour
{
    #region Zombie Sounds
    /// <summary>
    /// The length of this array sets how many roar sources Awake builds, and PlayZombieRandom picks
    /// among them by index.
    /// </summary>
    public AudioClip[] ZombieRoarClips;
    public static AudioSource[] ZombieRoar;
    public static AudioSource ZombieBloodSfx;
    public AudioClip ZombieBloodSfxClip;
    #endregion
    #region Box Sounds
    public static AudioSource WoodBox;
    public AudioClip WoodBoxClip;
    public static AudioSource WoodCrack;
    public AudioClip WoodCrackClip;
    #endregion
    #region Gun Sounds
    public static AudioSource Explosion;
    public AudioClip ExplosionClip;
    public static AudioSource Gun;
    public AudioClip GunClip;
    public static AudioSource GunFire;
    public AudioClip GunFireClip;
    public static AudioSource GunElectro;
    public AudioClip GunElectroClip;
    #endregion
    #region Game Sounds
    public static AudioSource Button;
    public AudioClip ButtonClip;
    public static AudioSource GO;
    public AudioClip GOClip;
    public static AudioSource Buy;
    public AudioClip BuyClip;
    public static AudioSource Bird;
    public AudioClip BirdClip;
    public static AudioSource SignCrush;
    public AudioClip SignCrushClip;
    public static AudioSource Beep;
    public AudioClip BeepClip;
    public static AudioSource Photo;
    public AudioClip PhotoClip;
    #endregion
    #region Worlds Sounds
    public static AudioSource WaterSplash;
    public AudioClip WaterSplashClip;
    public static AudioSource IceCrystal;
    public AudioClip IceCrystalClip;
    public static AudioSource SnowMan;
    public AudioClip SnowManClip;
    public static AudioSource Nitro1;
    public AudioClip Nitro1Clip;
    public static AudioSource Nitro2;
    public AudioClip Nitro2Clip;
    /// <summary>
    /// These start at 1.0 and, once Awake has run, hold the creation volumes of the nitro sources
    /// (0.55 and 0.7).
    /// </summary>
    public static float Nitro1Volume = 1.0f;
    public static float Nitro2Volume = 1.0f;
    public static AudioSource ForestShip;
    public AudioClip ForestShipClip;
    public static AudioSource FinalScene;
    public AudioClip FinalSceneClip;
    #endregion
    #region Music
    public static AudioSource MenuMusic;
    public static AudioSource[] MenuMusicArray;
    public AudioClip MenuMusicClip_1;
    public AudioClip MenuMusicClip_2;
    public static AudioSource RaceMusic;
    public static AudioSource[] RaceMusicArray;
    public AudioClip[] RaceMusicClip;
    #endregion
    #region Voice
    [Space(10)]
    [Header("Voice")]
    public static float last_voice_played;
    public static AudioSource FlipVoice;
    public AudioClip FlipVoiceClip;
    public static AudioSource Crush1Voice;
    public AudioClip Crush1VoiceClip;
    public static AudioSource Crush2Voice;
    public AudioClip Crush2VoiceClip;
    public static AudioSource TooSlowVoice;
    public AudioClip TooSlowVoiceClip;
    public static AudioSource BirdVoice;
    public AudioClip BirdVoiceClip;
    public static AudioSource ComboVoice;
    public AudioClip ComboVoiceClip;
    public static AudioSource SplatterBonusVoice;
    public AudioClip SplatterBonusVoiceClip;
    public static AudioSource ExtraStyleVoice;
    public AudioClip ExtraStyleVoiceClip;
    public static AudioSource CheckpointVoice;
    public AudioClip CheckpointVoiceClip;
    #endregion

    /// <summary>
    /// Together with last_time_roar, records which roar played last and when its two-second
    /// no-repeat window expires.
    /// </summary>
    public static int last_random_roar = 0;
    public static float last_time_roar = 0f;

    private void Awake()
    {        
        // Each array matches its clip array in length, and a slot with no clip assigned still gets
        // a source whose clip is null.
        ZombieRoar = new AudioSource[ZombieRoarClips.Length];
        for (int i = 0; i < ZombieRoar.Length; i++)
        {
            CreateNewAudio(ref ZombieRoar[i], ZombieRoarClips[i], 1f, false, false);
        }
        CreateNewAudio(ref ZombieBloodSfx, ZombieBloodSfxClip, 1f, false, false);
        CreateNewAudio(ref WoodBox, WoodBoxClip, 1f, false, false);
        CreateNewAudio(ref WoodCrack, WoodCrackClip, 1f, false, false);
        CreateNewAudio(ref Explosion, ExplosionClip, 1f, false, false);
        CreateNewAudio(ref Gun, GunClip, 1f, false, false);
        CreateNewAudio(ref GunFire, GunFireClip, 1f, false, false);
        CreateNewAudio(ref GunElectro, GunElectroClip, 1f, false, false);

        #region Game

        CreateNewAudio(ref Button, ButtonClip, 1f, false, false);
        CreateNewAudio(ref GO, GOClip, 1f, false, false);
        CreateNewAudio(ref Buy, BuyClip, 1f, false, false);
        CreateNewAudio(ref Bird, BirdClip, 1f, false, false);
        CreateNewAudio(ref SignCrush, SignCrushClip, 0.3f, false, false);
        CreateNewAudio(ref Beep, BeepClip, 1f, false, false);
        CreateNewAudio(ref Photo, PhotoClip, 1f, false, false);

        #endregion

        #region Worlds

        CreateNewAudio(ref WaterSplash, WaterSplashClip, 1f, false, false);
        CreateNewAudio(ref IceCrystal, IceCrystalClip, 1f, false, false);
        CreateNewAudio(ref SnowMan, SnowManClip, 1f, false, false);
        // The nitro sources loop, so once started they keep playing until something stops them;
        // their volumes are copied into the statics just below.
        CreateNewAudio(ref Nitro1, Nitro1Clip, 0.55f, false, true);
        CreateNewAudio(ref Nitro2, Nitro2Clip, 0.7f, false, true);
        Nitro1Volume = Nitro1.volume;
        Nitro2Volume = Nitro2.volume;
        CreateNewAudio(ref ForestShip, ForestShipClip, 1f, false, false);
        CreateNewAudio(ref FinalScene, FinalSceneClip, 1f, false, false);

        #endregion

        #region Music

        // There are always exactly two menu tracks. Index 0 becomes the default MenuMusic, and
        // PlayMusic compares against that reference to recognise a menu request.
        int menu_music_size = 2;
        MenuMusicArray = new AudioSource[menu_music_size];
        for (int i = 0; i < menu_music_size; i++)
        {
            CreateNewAudio(ref MenuMusicArray[i], (i == 0) ? MenuMusicClip_1 : MenuMusicClip_2, 0.8f, false, true);
            if (i == 0) MenuMusic = MenuMusicArray[i];
        }

        // If RaceMusicClip is empty, RaceMusic keeps its earlier value, which is null on first
        // load, and PlayMusic then skips it.
        RaceMusicArray = new AudioSource[RaceMusicClip.Length];
        for(int i = 0; i < RaceMusicClip.Length; i++)
        {
            CreateNewAudio(ref RaceMusicArray[i], RaceMusicClip[i], 0.8f, false, true);
            if (i == 0) RaceMusic = RaceMusicArray[i];
        }

        #endregion
    }

    /// <summary>
    /// Every call adds a new AudioSource. Reusing a field leaves the old source attached to the
    /// object, and the ref parameter is how the static field receives the new one.
    /// </summary>
    public void CreateNewAudio(ref AudioSource source, AudioClip clip, float default_volume, bool auto_play, bool loop)
    {
        source = gameObject.AddComponent<AudioSource>();
        source.loop = loop;
        source.volume = default_volume;
        source.playOnAwake = auto_play;
        source.clip = clip;
    }

    /// <summary>
    /// Unlike CreateNewAudio, this reuses an existing source when the field is already set, only
    /// reconfiguring it as a quiet-start, non-looping clip.
    /// </summary>
    public void CreateNewVoice(ref AudioSource source, AudioClip clip, float default_volume)
    {
        if (source == null) source = gameObject.AddComponent<AudioSource>();
        source.loop = false;
        source.volume = default_volume;
        source.playOnAwake = false;
        source.clip = clip;
    }

    public static void PlaySound(AudioSource source)
    {
        if ((Main.isSound) && (source != null))
        {
            source.Play();
        }
    }

    public static void PlayMusic(AudioSource source, bool with_random = false)
    {
        if ((Main.isMusic) && (source != null))
        {
            // Randomisation only happens when the argument is the current MenuMusic or RaceMusic
            // reference; any other source is played as given. The chosen track replaces the
            // static, so later random requests must pass the new reference.
            if (source == MenuMusic && with_random)
            {
                // A new System.Random is created on every call, and Next(n) returns an index from
                // 0 to n-1.
                int r = (new System.Random()).Next(MenuMusicArray.Length);
                MenuMusic = source = MenuMusicArray[r];
                for (int i = 0; i < MenuMusicArray.Length; i++)
                {
                    // Only the chosen menu track keeps its sample data loaded; all race tracks are
                    // unloaded as well.
                    if (i != r) MenuMusicArray[i].clip.UnloadAudioData();
                }

                for (int i = 0; i < RaceMusicArray.Length; i++)
                {
                    RaceMusicArray[i].clip.UnloadAudioData();
                }
            }
            else if (source == RaceMusic && with_random)
            {
                source.volume = 0.8f;
                int r = (new System.Random()).Next(RaceMusicArray.Length);
                RaceMusic = source = RaceMusicArray[r];
                for (int i = 0; i < MenuMusicArray.Length; i++)
                {
                    MenuMusicArray[i].clip.UnloadAudioData();
                }

                for (int i = 0; i < RaceMusicArray.Length; i++)
                {
                    if (i != r) RaceMusicArray[i].clip.UnloadAudioData();
                }
            }
            // Plays the picked track when randomising, otherwise the source that was passed in.
            source.Play();
        }
    }

    public static bool PlayVoice(AudioSource source)
    {
        // The bool result tells the caller whether the line actually started, because it is
        // refused while a line is playing or after game over.
        if ((Main.isSound) && (source != null) && (Time.time > last_voice_played) && !CarController.is_gameover)
        {
            source.Play();
            // For example, a 1.5 s clip started at Time.time 10 blocks other voices until 11.5.
            last_voice_played = Time.time + source.clip.length;
            return true;
        }
        return false;
    }

    public static void PlayZombieRandom()
    {
        // The first pick is uniform. Only if it repeats the last roar inside the window are up to
        // five rerolls tried; after five misses the repeat stands. With a single clip every pick
        // repeats.
        int r = (new System.Random()).Next(ZombieRoar.Length);
        if (r == last_random_roar && last_time_roar > Time.time)
        {
            for (int i = 0; i < 5; i++)
            {
                r = UnityEngine.Random.Range(0, ZombieRoar.Length);
                if (r != last_random_roar) break;
            }
        }        
        last_random_roar = r;
        // Opens a two-second window during which the same roar index is avoided.
        last_time_roar = Time.time + 2;
        PlaySound(ZombieRoar[r]);
    }
}
