/*
 * Plays all game audio: one-shot interface sounds, background music and entity idle sounds. Awake
 * stores the component instance. InitializeAudio must run after that, because it reads this
 * object's two AudioSources, loads the clips, applies the saved toggles and starts the music
 * coroutine. ManageIdleSounds chooses which nearby entities may play their idle clip, pauses the
 * rest, and lowers the music volume as more of them play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class GameAudio : MonoBehaviour
{
    internal static System.Random RNG = new System.Random();

    #region Static Sounds

    /// <summary>
    /// Invoked directly by PlayCoinGainSound, so it must be assigned before then, or the call
    /// throws NullReferenceException.
    /// </summary>
    public static System.Action<AudioClip> PlaySound;

    public static AudioClip NewPrivateMessage;
    public static AudioClip PlayerDefeated;
    public static AudioClip Defeat;
    public static AudioClip Victory;
    public static AudioClip MenuOpenOrClose;
    public static AudioClip MenuInteraction;
    public static AudioClip CommandAttack;
    public static AudioClip CommandMove;
    public static AudioClip OfferAdded;
    public static AudioClip OfferRemoved;
    public static AudioClip BuildingConstructed;
    public static AudioClip Bump;
    public static AudioClip Click;
    public static AudioClip PageFlip;
    public static AudioClip InvalidCommandSound;
    public static AudioClip[] CoinSounds;
    public static AudioClip[] GameMusic;
    public static AudioClip MenuMusic;

    public static AudioSource SoundPlayer;
    public static AudioSource MusicPlayer;
    #endregion

    #region Idle Sounds

    public static AudioClip AcceptCoinGain;
    public static AudioClip CoinGainSoundSmall;
    public static AudioClip CoinGainSoundBig;

    public const float MaxIdleSoundPlayDistance = 150;
    public static bool SoundEnabled = true;
    private static bool musicEnabled = true;
    /// <summary>
    /// The setter uses MusicPlayer, so it can only run after InitializeAudio has assigned it.
    /// </summary>
    public static bool MusicEnabled
    {
        get
        {
            return musicEnabled;
        }
        set
        {
            musicEnabled = value;
            if (!musicEnabled)
            {
                MusicPlayer.Stop();
            }
            else if (musicEnabled)
            {
                MusicPlayer.Play();
            }
        }
    }
    /// <summary>
    /// Returns 3 whatever entity is passed in.
    /// </summary>
    public int MaxIdleSoundPlayers(Entity entity)
    {
        return 3;
    }

    /// <summary>
    /// Set in Awake; InitializeAudio needs it, so it fails if called before any GameAudio has
    /// woken.
    /// </summary>
    private static GameAudio instance;

    public static AudioClip[] IdleSounds;

    #endregion
    void Awake()
    {
        instance = this;
    }

    public static void ManageIdleSounds()
    {
       // Only entities with idle sound enabled, within 150 units of the listener and with a clip
       // are considered, nearest first, so the later caps keep the closest ones.
       IEnumerable<IEntity> entities = World.Entities.Values
                                            .Where(e => (e.Mono.PlayIdleSound)
                                                        && Vector3.Distance(CameraController.Listener.position, e.Position) < MaxIdleSoundPlayDistance
                                                            && e.Mono.Audio != null && e.Mono.Audio.clip != null)
                                            .OrderBy(e => Vector3.Distance(CameraController.Listener.position, e.Position));

        List<IEntity> entitiesToPlay = new List<IEntity>();

        foreach (IEntity entity in entities)
        {
            // Up to three entities may share one clip, since a count of 0 to 2 passes. A building
            // also needs at most three buildings already playing; if it misses that test, it still
            // reaches the per-clip check below.
            if (entity is Building && entitiesToPlay.Count(e => e.Mono.Audio.clip.name == entity.Mono.Audio.clip.name) <= 2)
            {
                if (World.Entities.Values.Count(e =>  e is Building && e.Mono.Audio != null && e.Mono.Audio.isPlaying) <= 3)
                {
                    entitiesToPlay.Add(entity);
                    continue;
                }
            }

            if (entitiesToPlay.Count(e => e.Mono.Audio.clip.name == entity.Mono.Audio.clip.name) <= 2)
            {
                entitiesToPlay.Add(entity);
            }
        }

        // Once more than three non-building entities are chosen, every building is dropped; for
        // example, four units and two buildings leave only the four units.
        if (entitiesToPlay.Count(e => !(e is Building)) > 3)
        {
            foreach (IEntity e in entitiesToPlay.ToArray())
            {
                if (e is Building) entitiesToPlay.Remove(e);
            }
        }

        int numberOfclips = 0;
        List<AudioClip> playingClips = new List<AudioClip>();
        List<IEntity> entitiesToRemove = new List<IEntity>();
        foreach (IEntity e in entitiesToPlay)
        {
            // Only the first entity with each clip counts as distinct. Later ones are marked as
            // repeats.
            if (!playingClips.Contains(e.Mono.Audio.clip))
            {
                numberOfclips++;
                playingClips.Add(e.Mono.Audio.clip);
            }
            else
            {
                entitiesToRemove.Add(e);
            }
        }
        // Repeats are removed only when at least three distinct clips are chosen. Clips A, A, B, C
        // drop the second A, while A, A, B keep both A entities.
        if (numberOfclips >= 3)
        {
            foreach (IEntity e in entitiesToRemove) entitiesToPlay.Remove(e);
        }


        // This loops over all entities with audio, not just nearby ones. Pause keeps each clip's
        // position, so a returning entity resumes mid-clip.
        foreach (IEntity entity in World.Entities.Values.Where(e => e.Mono.Audio != null))
        {
            if (entitiesToPlay.Contains(entity) && !entity.Mono.Audio.isPlaying)
                entity.Mono.Audio.Play();

            if (entity.Mono.Audio.isPlaying && !entitiesToPlay.Contains(entity))
                entity.Mono.Audio.Pause();
        }

        
        // The target volume is max(0.5, 1 - 0.2n) for n chosen entities: n=0 gives 1, n=2 gives
        // 0.6, and n=3 or more gives 0.5. Lerping by deltaTime*2 eases toward that target over
        // several frames when called every frame.
        MusicPlayer.volume = Mathf.Lerp(MusicPlayer.volume, Mathf.Max(.5f, 1 - .2f*entitiesToPlay.Count), Time.deltaTime * 2);
    }

    public static void InitializeAudio()
    {
        // Needs at least two AudioSources on this object, the first for sound and the second for
        // music; with fewer, the indexing throws.
        AudioSource[] audioSources = instance.GetComponents<AudioSource>();
        SoundPlayer = audioSources[0];
        MusicPlayer = audioSources[1];

        PageFlip = Resources.Load("Sounds/Interface/PageFlip") as AudioClip;
        NewPrivateMessage = PageFlip;

        BuildingConstructed = Resources.Load("Sounds/Game/BuildingConstructed") as AudioClip;

        MenuOpenOrClose = Resources.Load("Sounds/Interface/MenuOpenOrClose") as AudioClip;
        MenuInteraction = Resources.Load("Sounds/Interface/MenuInteraction") as AudioClip;

        OfferAdded = PageFlip;
        OfferRemoved = PageFlip;

        Bump = Resources.Load("Sounds/Interface/Bump") as AudioClip;
        Click = Resources.Load("Sounds/Interface/Click") as AudioClip;
        
        CoinSounds = new AudioClip[2] { Resources.Load("Sounds/Game/Coins1") as AudioClip, Resources.Load("Sounds/Game/Coins2") as AudioClip };

        PlayerDefeated = Click;
        Defeat = Resources.Load("Sounds/Game/Defeat") as AudioClip;
        Victory = CoinSounds[0];

        CommandAttack = Resources.Load("Sounds/Game/commandattack") as AudioClip;
        CommandMove = Resources.Load("Sounds/Game/commandmove") as AudioClip;

        GameMusic = new AudioClip[3] { Resources.Load("Sounds/Music/game1") as AudioClip, Resources.Load("Sounds/Music/game2") as AudioClip, Resources.Load("Sounds/Music/game3") as AudioClip };
        MenuMusic = Resources.Load("Sounds/Music/menu1") as AudioClip;

        // A missing key returns an empty string, which does not match, so sound and music default
        // to on.
        if (string.Equals(PlayerPrefs.GetString("SoundEnabled"), "false", StringComparison.OrdinalIgnoreCase))
        {
            Debug.Log("Disabling sound");
            SoundEnabled = false;
            SoundPlayer.enabled = false;
        }

        if (string.Equals(PlayerPrefs.GetString("MusicEnabled"), "false", StringComparison.OrdinalIgnoreCase))
        {
            // This goes through the property setter, so MusicPlayer is stopped right away.
            MusicEnabled = false;
        }

        AcceptCoinGain = Resources.Load("Sounds/Interface/acceptcoingain") as AudioClip;
        CoinGainSoundSmall = Resources.Load("Sounds/Game/coingainsmall") as AudioClip;
        CoinGainSoundBig = Resources.Load("Sounds/Game/coingainbig") as AudioClip;

        IdleSounds = new AudioClip[3] { Resources.Load("Sounds/Entity/idletank") as AudioClip, Resources.Load("Sounds/Entity/idlehelicopter") as AudioClip, Resources.Load("Sounds/Entity/ambienceindustrial2") as AudioClip };

        instance.StartCoroutine(PlayMusic());
    }

    public static void PlayCoinGainSound(int gainAmount)
    {
        // Anything under 1000, including zero or negative amounts, plays the small sound.
        if (gainAmount < 1000)
        {
            PlaySound(CoinGainSoundSmall);
        }
        else
        {
            PlaySound(CoinGainSoundBig);
        }
    }

    /// <summary>
    /// Runs for the lifetime of the component. Each pass plays one track, then waits for its length
    /// before choosing the next. While music is off, it checks again once a second.
    /// </summary>
    static System.Collections.IEnumerator PlayMusic()
    {
        while (true)
        {
            if (musicEnabled)
            {
                bool playingGameMusic = World.InGame;
                // Next has an exclusive upper bound, so the index is 0 to 2 across the three game
                // tracks.
                var nextSong = playingGameMusic ? GameMusic[World.rng.Next(0, GameMusic.Count())] : MenuMusic;
                MusicPlayer.clip = nextSong;
                MusicPlayer.Play();
                float waitTimeUntilNewClip = nextSong.length;

                // The countdown runs in 0.1 s steps and does not check musicEnabled. If music is
                // turned off mid-track, the wait still runs out before the loop sees the flag.
                while (waitTimeUntilNewClip > 0)
                {
                    // in case the player starts or stops the game while playing a song, exiting to a menu will stop the current song and enter game music
                    if (World.InGame != playingGameMusic)
                    {
                        // Ending the wait early makes the next pass pick music for the new state
                        // on the next tick.
                        waitTimeUntilNewClip = 0;
                    }
                    yield return new WaitForSeconds(.1f);
                    waitTimeUntilNewClip -= .1f;
                }
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }
    }

}
