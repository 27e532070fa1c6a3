/*
 * Plays every sound in the game from one object built on a singleton base: Start adds all
 * AudioSource components (two for music, three looping environment ones, one for conversations and
 * a pool of eleven for effects), and later calls route clips into them by enum index. Music uses a
 * load-then-play order: LoadNewSong or LoadNewSongIngame stores a pending clip, then PlayMusic
 * fades the current track out and the pending one in. In-game tracks come as door-open and
 * door-closed clip pairs; OpenDoor and CloseDoor swap between them at the same playback position.
 * m_DoorIsOpen also decides the environment and music volume levels. Looping effects such as
 * crying, steps, the siren, the headache and the electric chair keep the pool source that PlayFX
 * handed out, so they can be faded or stopped later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AudioManager : MonoSingleton<AudioManager>
{

    /// <summary>
    /// Length in seconds of each music fade out and fade in; VoiceTorture also uses it as its first
    /// wait.
    /// </summary>
    const float TIME_FADE_MUSIC = 1.5f;
    /// <summary>
    /// Size of the FX pool that PlayFX scans, so at most eleven effects can sound at the same time.
    /// </summary>
    const int NUM_AUDIOSOURCES_FX = 11;

    /// <summary>
    /// Factors multiplied by m_MusicVolume for each context: with a music volume of 0.5 the
    /// closed-door level is 0.375, the open-door level 0.45 and the menu level 0.2.
    /// </summary>
    const float MUSIC_VOLUME_DOOR_CLOSED = 0.75f;
    const float MUSIC_VOLUME_DOOR_OPEN = 0.9f;
    const float MUSIC_MENU = 0.4f;

    /// <summary>
    /// User FX level; OpenDoor also reads it back from environment source 0 before muting that
    /// source.
    /// </summary>
    private float m_FXVolume = 1;
    /// <summary>
    /// Extra factor for the loop in environment slot 2, set through LampVolume.
    /// </summary>
    private float m_LampVolume = 1;
    private float m_MusicVolume = 1;
    
    /// <summary>
    /// Set only by OpenDoor and CloseDoor; while true the environment loops stay muted and in-game
    /// music uses the open-door level.
    /// </summary>
    private bool m_DoorIsOpen = false;

    /// <summary>
    /// Filled by LoadNewSongIngame; CrossFadeMusic falls back to musicCloseDoor when it is given a
    /// null clip.
    /// </summary>
    private AudioClip musicOpenDoor, musicCloseDoor; //Es necesario tener las referencias en local para poder hacer el cambio instantaneo en el audio por pulsar la puerta

    /// <summary>
    /// Holds the main music track; CrossFadeMusic swaps it with m_MusicAudioSourceAux, so either
    /// component can hold this role.
    /// </summary>
    private AudioSource m_MusicAudioSource;
    private AudioSource m_MusicAudioSourceAux;
    /// <summary>
    /// True only when the last LoadNewSong call asked for Music.MENU; PlayMusic reads it to decide
    /// whether to log an error when no clip is pending.
    /// </summary>
    private bool m_MusicMainMenu;

    /// <summary>
    /// Indexed by the FXSounds value, so the inspector array must follow the enum order.
    /// </summary>
    public AudioClip[] m_FXSounds;
    private List<AudioSource> m_FXAudioSources = new List<AudioSource>();

    private List<AudioSource> m_ConversationAudioSources = new List<AudioSource>();
    /// <summary>
    /// Indexed by the Conversation value, in the same order as that enum.
    /// </summary>
    public List<AudioClip> m_ConversationSounds = new List<AudioClip>();

    /// <summary>
    /// PlayEnvironment indexes this by the Environment value, while PlayEnvironmentIngame takes the
    /// first three entries directly.
    /// </summary>
    public AudioClip[] m_EnvironmentSounds;
    private List<AudioSource> m_EnvironmentAudioSources = new List<AudioSource>();
    /// <summary>
    /// Fraction of the FX volume given to the crowd loop in slot 1; ReloadPeopleVolume recomputes
    /// it.
    /// </summary>
    private float m_PeopleVolume = 0.1f;



    /// <summary>
    /// When set in the inspector, Start skips LoadSaveVolume and the volume fields keep their
    /// defaults of 1.
    /// </summary>
    public bool m_IsTortureScene = false;

    /// <summary>
    /// Every name except NONE is looked up as a clip under Resources/Music, because LoadNewSong
    /// loads by the member name.
    /// </summary>
    public enum Music
    {
        MENU,
        CINEMATIC_HARRY,
        CINEMATIC_TORRES, 
        CINEMATIC_LIZ, 
        CINEMATIC_VINNIE,
        CINEMATIC_CONSULTING_1, 
        CINEMATIC_CONSULTING_2, 
        CINEMATIC_DEALER,
        DISCO_1_DOOR_CLOSED, 
        DISCO_1_DOOR_OPEN, 
        DISCO_2_DOOR_CLOSED, 
        DISCO_2_DOOR_OPEN, 
        DISCO_3_DOOR_CLOSED, 
        DISCO_3_DOOR_OPEN,
        ROCK_1_DOOR_CLOSED, 
        ROCK_1_DOOR_OPEN, 

        CINEMATIC_POLICE_LINEUP, 
        CINEMATIC_TORTURE,

        INGAME_TENSION,
        WAREHOUSE,
        MANAGER,

        CINEMATIC_BAD_FINAL,
        CINEMATIC_GOOD_FINAL,

        DISCO_4_DOOR_CLOSED,
        DISCO_4_DOOR_OPEN,
        DISCO_5_DOOR_CLOSED,
        DISCO_5_DOOR_OPEN,
        DISCO_6_DOOR_CLOSED,
        DISCO_6_DOOR_OPEN,
        DISCO_7_DOOR_CLOSED,
        DISCO_7_DOOR_OPEN,
        DISCO_8_DOOR_CLOSED,
        DISCO_8_DOOR_OPEN,
        DISCO_9_DOOR_CLOSED,
        DISCO_9_DOOR_OPEN,
        DISCO_10_DOOR_CLOSED,
        DISCO_10_DOOR_OPEN,

        ROCK_2_DOOR_CLOSED,
        ROCK_2_DOOR_OPEN,

        PUNK_DOOR_CLOSED,
        PUNK_DOOR_OPEN,

        DARK_DOOR_CLOSED,
        DARK_DOOR_OPEN,
        JROCK_DOOR_CLOSED,
        JROCK_DOOR_OPEN,
        VALENTINE_DOOR_CLOSED,
        VALENTINE_DOOR_OPEN,
        PATRICK_DOOR_CLOSED,
        PATRICK_DOOR_OPEN,

        ROCK_NOR_DOOR_CLOSED,
        ROCK_NOR_DOOR_OPEN,
        PUNK_NOR_DOOR_CLOSED,
        PUNK_NOR_DOOR_OPEN,
        DARK_1_NOR_DOOR_CLOSED,
        DARK_1_NOR_DOOR_OPEN,
        DARK_2_NOR_DOOR_CLOSED,
        DARK_2_NOR_DOOR_OPEN,

        CINEMATIC_PARK_DAY,
        CINEMATIC_PARK_NIGHT,

        CINEMATIC_OTHER_1,
        CINEMATIC_OTHER_2,

        NONE,

    };
    /// <summary>
    /// NONE makes PlayConversation skip the clip change instead of indexing the list.
    /// </summary>
    public enum Conversation
    {
        MALE_0,
        MALE_1,
        MALE_2,
        FEMALE_0,
        FEMALE_1,
        FEMALE_2,
        WARREN,
        DONNIE,
        NONE
    };
    /// <summary>
    /// Values index m_FXSounds, so inserting a member shifts the clip of every later member.
    /// </summary>
    public enum FXSounds
    {
        FADE_DOCUMENTS,
        FADE_IN,
        FADE_OUT,
        PUNCH_1,
        PUNCH_2,
        PUNCH_3,
        BUTTON,
        FLIP_SHEET,
        CHECK,
        OVER_CUSTOMER,
        OPEN_DOOR,
        CLOSE_DOOR,
        HEADACHE,
        CAR,
        RADIO,
        TYPEWRITER,
        TYPEWRITER_RETURN_CARRIAGE,
        DIGITAL_BUTTON,
        MONEY_COUNT,
        MONEY_REST,

        ELECTRIC_CHAIR,
        TORTURE_VOICE_1,
        TORTURE_VOICE_2,
        TORTURE_VOICE_3,
        TORTURE_VOICE_4,
        TORTURE_VOICE_5,

        FIREGUN,
        SHOOT,
        HEADACHE_LIGHT,
        POLICE_SIREN,
        WALK_WAREHOUSE,
        STAB,
        LOGO,
        CRY,
        PISTOL_COCK,
        BEEP,
        CASH_REGISTER,

        NONE
    };
    /// <summary>
    /// Values index m_EnvironmentSounds in PlayEnvironment.
    /// </summary>
    public enum Environment
    {
        ENVIROMENT_NIGHT,
        WALLA,
        LAMP_POST,
        OFFICE,
        PARK,
        CHAIN,
        ENVIROMENT_NIGHT_2,
        NONE
    };
    private AudioSource m_CryAS;
    /// <summary>
    /// Five looping step sources, one per caller-chosen slot; the array is created only when save
    /// data exists.
    /// </summary>
    private AudioSource[] m_StepsWarehouseAS; 
    private AudioSource m_PoliceSirenAS;

   
    public bool MusicMainMenu
    {
        get { return m_MusicMainMenu; }
    }

    /// <summary>
    /// Sources are added before any volume call, because SetFXVolume and the environment code index
    /// these lists directly.
    /// </summary>
    private void Start()
    {

        m_MusicAudioSource = gameObject.AddComponent<AudioSource>();
        m_MusicAudioSourceAux = gameObject.AddComponent<AudioSource>();
        m_EnvironmentAudioSources.Add(gameObject.AddComponent<AudioSource>());
        m_EnvironmentAudioSources[0].loop = true;
        m_EnvironmentAudioSources.Add(gameObject.AddComponent<AudioSource>());
        m_EnvironmentAudioSources[1].loop = true;
        m_EnvironmentAudioSources.Add(gameObject.AddComponent<AudioSource>());
        m_EnvironmentAudioSources[2].loop = true;
        m_EnvironmentAudioSources[0].volume = m_FXVolume;
        m_ConversationAudioSources.Add(gameObject.AddComponent<AudioSource>());

        for (int i = 0; i < NUM_AUDIOSOURCES_FX; ++i)
        {
            m_FXAudioSources.Add(gameObject.AddComponent<AudioSource>());        
        }

        m_MusicAudioSource.volume = m_MusicVolume;
        m_MusicAudioSource.loop = true;

        if (!m_IsTortureScene)
        {
            LoadSaveVolume();
        }

        // Only with save data are FX volumes applied, the menu music started and the steps array
        // created; without it m_StepsWarehouseAS stays null.
        if (MonoSingleton<SaveLoadData>.Instance.SavedGame != null) //Esto debería evitar que tengamos el problema de: testear en local el tutorial fácil da problemas porque no existe SaveLoadData
        {
            SetFXVolume(m_FXVolume);
            LoadNewSong(Music.MENU);
            PlayMusic();

            // All five slots start null, which StopStepsWarehouse treats as no loop playing there.
            m_StepsWarehouseAS = new AudioSource[5];
            for (int i = 0; i < m_StepsWarehouseAS.Length; i++)
            {
                m_StepsWarehouseAS[i] = null;
            }
        }
    }

    /// <summary>
    /// Copies the saved option volumes into the fields without touching any AudioSource, falling
    /// back to 0.5 for both when there is no save; callers apply them through SetFXVolume or
    /// SetMusicVolume.
    /// </summary>
    public void LoadSaveVolume()
    {
        if (MonoSingleton<SaveLoadData>.Instance.SavedGame != null)
        {
            m_FXVolume = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;
            m_MusicVolume = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;
        }
        else
        {
            m_FXVolume = 0.5f;
            m_MusicVolume = 0.5f;
        }
    }

    /// <summary>
    /// Write-only; while the door is open the new factor is stored but reaches slot 2 only through
    /// CloseDoor or SetFXVolume.
    /// </summary>
    public float LampVolume
    {
        set
        {
            m_LampVolume = value;
            if(!m_DoorIsOpen)
                m_EnvironmentAudioSources[2].volume = m_FXVolume* m_LampVolume;
        }
    }

    #region Volume settings

    //apply the amount of volumen to the FX
    public void SetFXVolume(float newVolume)
    {
        // Every pool source gets the same level, so a pool source whose volume was changed by a
        // fade is reset here too.
        m_FXVolume = newVolume;
        for (int i = 0; i < m_FXAudioSources.Count; ++i)
        {
            m_FXAudioSources[i].volume = newVolume;
        }
        
        // Slot 0 gets the full level, slot 1 the crowd share and slot 2 the lamp share: with 0.8
        // and a crowd fraction of 0.1, slot 1 plays at 0.08.
        m_EnvironmentAudioSources[0].volume = newVolume;
        m_EnvironmentAudioSources[1].volume = newVolume * m_PeopleVolume;
        m_EnvironmentAudioSources[2].volume = newVolume * m_LampVolume;

        for (int i = 0; i < m_ConversationAudioSources.Count; ++i)
        {
            m_ConversationAudioSources[i].volume = newVolume;
        }

        // With the door open the night ambience in slot 0 stays muted, though slots 1 and 2 were
        // still set above.
        if (m_DoorIsOpen)
        {
            m_EnvironmentAudioSources[0].volume = 0;
        }

    }

    //apply the amount of volume to the music
    public void SetMusicVolume(float newVolume, bool isIngame)
    {

        // Stores the raw level and applies it scaled by context: 0.6 in game with the door closed
        // gives 0.6 × 0.75 = 0.45.
        m_MusicVolume = newVolume;
        float volumeAux;
        if (!isIngame)
        {
            volumeAux = MUSIC_MENU;                     //menú principal
        }
        else if (!m_DoorIsOpen)
        {
            volumeAux = MUSIC_VOLUME_DOOR_CLOSED;       //ingame puerta cerrada
        }
        else
        {
            volumeAux = MUSIC_VOLUME_DOOR_OPEN;         //ingame puerta abierta
        }
        
        m_MusicAudioSource.volume = m_MusicVolume * volumeAux;
    }

    #endregion

    /// <summary>
    /// Crowd volume grows linearly with the queue and reaches half the FX level at 26 people: 13
    /// people give 0.5 × 13 / 26 = 0.25, and with FX at 0.8 slot 1 plays at 0.2.
    /// </summary>
    public void ReloadPeopleVolume()
    {
        m_PeopleVolume = 0.5f * (((float)MonoSingleton<GameManager>.Instance.PeopleInQueue() / 26.0f));

        if(!m_DoorIsOpen)
            m_EnvironmentAudioSources[1].volume = m_FXVolume * m_PeopleVolume;
    }

    /// <summary>
    /// This coroutine fades out the music and fades in the new one, it needs a new song have previously been loaded with LoadNewSong()
    /// </summary>
    public void PlayMusic(bool isIngame = false)
    {
      
        // Nothing starts without a pending clip; the error is logged only when the last song
        // loaded was not the menu one.
        if (m_NewClip != null)
        {
            StartCoroutine(PlayMusicCoroutine(isIngame));
        }
        else if (!m_MusicMainMenu)
        {
            Debug.LogError("No hay ninguna cancion cargada.");
        }
    }

    /// <summary>
    /// The fade out runs only if a track is playing; each frame it scales the starting volume down
    /// linearly, so after 0.75 s it is at half.
    /// </summary>
    private IEnumerator PlayMusicCoroutine(bool isIngame)
    {
        float time = 0;
        float volumeAux;
        if (m_MusicAudioSource.isPlaying)
        {
            volumeAux = m_MusicAudioSource.volume;

            while (time < TIME_FADE_MUSIC)
            {
                time += Time.deltaTime;
                m_MusicAudioSource.volume = (1 - (time / TIME_FADE_MUSIC)) * volumeAux;
                yield return null;
            }
        }

        // The target level is worked out after the fade out, so a door change during that fade is
        // taken into account.
        if (!isIngame)
        {
            volumeAux = m_MusicVolume * MUSIC_MENU;                   //menú principal
        }
        else if (!m_DoorIsOpen)
        {
            volumeAux = m_MusicVolume * MUSIC_VOLUME_DOOR_CLOSED;     //ingame puerta cerrada
        }
        else
        {
            volumeAux = m_MusicVolume * MUSIC_VOLUME_DOOR_OPEN;       //ingame puerta abierta
        }

        // The new clip is restarted from its beginning before it fades in from silence.
        m_MusicAudioSource.clip = m_NewClip;
        m_MusicAudioSource.Stop();
        m_MusicAudioSource.time = 0.0f;
        m_MusicAudioSource.Play();
        // Clearing the pending clip means another PlayMusic call needs a new load first.
        m_NewClip = null;
       
        time = 0;
        while (time < TIME_FADE_MUSIC)
        {
            time += Time.deltaTime;
            m_MusicAudioSource.volume = (time / TIME_FADE_MUSIC) * volumeAux;
           
            yield return null;
        }
        // Frees assets no longer referenced, such as the previous track loaded through Resources.
        Resources.UnloadUnusedAssets();
    }

    private AudioClip m_NewClip;

    /// <summary>
    /// Loads a song and save it in m_NewClip, needs to be called before PlayMusic
    /// </summary>
    /// <param name="newSong"></param>
    public void LoadNewSong(Music newSong)
    {
        // Resources.Load with the enum name; the cast yields null when no AudioClip has that name,
        // and PlayMusic then does not start.
        m_MusicMainMenu = newSong == Music.MENU ? true : false;
        m_NewClip = Resources.Load("Music/"+newSong.ToString(), typeof(AudioClip)) as AudioClip;
    }

    /// <summary>
    /// Loads a pair by appending OPEN and CLOSED to the given prefix, e.g. "DISCO_1_DOOR_" gives
    /// DISCO_1_DOOR_OPEN and DISCO_1_DOOR_CLOSED; the open version becomes the pending clip.
    /// </summary>
    public void LoadNewSongIngame(string newSong)
    {
        m_MusicMainMenu = false;
        musicOpenDoor = Resources.Load("Music/" + newSong + "OPEN", typeof(AudioClip)) as AudioClip;
        musicCloseDoor = Resources.Load("Music/" + newSong + "CLOSED", typeof(AudioClip)) as AudioClip;

        m_NewClip = musicOpenDoor;
    }

    /// <summary>
    /// Keeps the pool source so StopCry can end the loop later.
    /// </summary>
    public void PlayCry()
    {
        m_CryAS = PlayFX(FXSounds.CRY);
        m_CryAS.loop = true;
    }
    public void StopCry()
    {
        if (m_CryAS != null)
        {
            m_CryAS.loop = false;
            m_CryAS.Stop();
            m_CryAS = null;
        }
    }
   
    /// <summary>
    /// A coroutine that starts the song on the auxiliary source and fades the main one out while
    /// fading the new one up to the same level, so at 0.75 s each plays at half.
    /// </summary>
    public IEnumerator CrossFadeMusic(AudioClip song, bool isIngame)
    {
        if (song == null)
        {
            song = musicCloseDoor;
        }

        if (!isIngame)
        {
            m_MusicAudioSource.volume = m_MusicVolume * MUSIC_MENU;                      //menú principal
        }
        else if (!m_DoorIsOpen)
        {
            m_MusicAudioSource.volume = m_MusicVolume * MUSIC_VOLUME_DOOR_CLOSED;        //ingame puerta cerrada
        }
        else
        {
            m_MusicAudioSource.volume = m_MusicVolume * MUSIC_VOLUME_DOOR_OPEN;          //ingame puerta abierta
        }

        m_MusicAudioSourceAux.clip = song;
        m_MusicAudioSourceAux.Stop();
        m_MusicAudioSourceAux.time = 0.0f;
        m_MusicAudioSourceAux.loop = true;
        m_MusicAudioSourceAux.Play();


        // The level set just above is the target for the new track and the start of the old
        // track's fade.
        float volumeAux = m_MusicAudioSource.volume;
        float time = 0.0f;

        // When nothing is playing on the main source there is no fade, and the new track keeps
        // whatever volume its source already had.
        if (m_MusicAudioSource.isPlaying)
        {
            while (time <= TIME_FADE_MUSIC)
            {
                time += Time.deltaTime;
                m_MusicAudioSource.volume = (1 - (time / TIME_FADE_MUSIC)) * volumeAux;
                m_MusicAudioSourceAux.volume = (time / TIME_FADE_MUSIC) * volumeAux;
                yield return null;
            }
        }
        // Swapping the two references makes the new track the main one and frees the old source
        // for the next crossfade.
        AudioSource m_AudSourAuxRef = m_MusicAudioSource;
        m_MusicAudioSource = m_MusicAudioSourceAux;
        m_MusicAudioSourceAux = m_AudSourAuxRef;
        m_MusicAudioSourceAux.Stop();

        // After the closed-door clip is faded in, the current door state is applied again through
        // OpenDoor or CloseDoor.
        if (song == musicCloseDoor)
        {
            if (m_DoorIsOpen)
            {
                OpenDoor();
            }
            else
            {
                CloseDoor();
            }
        }


    }

    /// <summary>
    /// used to play a single sound instantaneously
    /// </summary>
    /// <param name="sound"></param>
    /// <returns></returns>
    public AudioSource PlayFX(FXSounds sound)
    {
        // Takes the first idle pool source; returns null when all eleven are busy. Callers that
        // set loop keep that source busy until they clear it.
        for (int i = 0; i < NUM_AUDIOSOURCES_FX; ++i)
        {
            if (!m_FXAudioSources[i].isPlaying)
            {
                m_FXAudioSources[i].clip = m_FXSounds[(int)(sound)];
                m_FXAudioSources[i].Play();
                return m_FXAudioSources[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The slot index must lie in 0..4 to fit the array built in Start.
    /// </summary>
    public void PlayStepsWarehouse(int i = 0)
    {
        m_StepsWarehouseAS[i] = PlayFX(FXSounds.WALK_WAREHOUSE);
        m_StepsWarehouseAS[i].loop = true;

    }

    /// <summary>
    /// -1 means every slot. Clearing loop lets the current cycle finish instead of cutting it off,
    /// and the reference is dropped either way.
    /// </summary>
    public void StopStepsWarehouse(int num = -1)
    {
        if (num == -1)
        {
            for (int i = 0; i < m_StepsWarehouseAS.Length; i++)
            {
                if (m_StepsWarehouseAS[i] != null)
                {
                    m_StepsWarehouseAS[i].loop = false;

                }
                m_StepsWarehouseAS[i] = null;
            }
        }
        else
        {
            if (m_StepsWarehouseAS[num] != null)
            {
                m_StepsWarehouseAS[num].loop = false;
            }
            m_StepsWarehouseAS[num] = null;
        }
    }

    /// <summary>
    /// Raises the siren from 0 to the pool volume at volume × 0.25 per second, so the fade in lasts
    /// about four seconds.
    /// </summary>
    public IEnumerator PlayPoliceSiren()
    {
        m_PoliceSirenAS = PlayFX(FXSounds.POLICE_SIREN);

        float volume = m_PoliceSirenAS.volume;
        m_PoliceSirenAS.volume = 0;
        m_PoliceSirenAS.loop = true;
        while (m_PoliceSirenAS.volume < volume)
        {
            m_PoliceSirenAS.volume += Time.deltaTime * volume * 0.25f;
            yield return null;
        }
        m_PoliceSirenAS.volume = volume;
    }

    /// <summary>
    /// Ends the warehouse scene: environment loops stop at once, step loops finish their cycle and
    /// the siren fades out.
    /// </summary>
    public void FinishWharehouse()
    {
        StopEnvironment();
        StopStepsWarehouse();
        StartCoroutine(PoliceSirenVolume());
    }

    /// <summary>
    /// Lowers the siren at half its starting volume per second, about two seconds to silence, then
    /// restores the FX level on that pool source so its next user plays at the normal level.
    /// </summary>
    public IEnumerator PoliceSirenVolume()
    {
        StopCoroutine(PlayPoliceSiren());
        if (m_PoliceSirenAS != null)
        {
            float volume = m_PoliceSirenAS.volume;
            while (m_PoliceSirenAS.volume > 0)
            {
                m_PoliceSirenAS.volume -= Time.deltaTime * volume * 0.5f;
                yield return null;
            }
            m_PoliceSirenAS.loop = false;
            m_PoliceSirenAS.Stop();
            m_PoliceSirenAS.volume = m_FXVolume;
            m_PoliceSirenAS = null;
        }
       
    }

    /// <summary>
    /// Starts the first three environment clips in slots 0 to 2, then sets the crowd level from the
    /// queue length.
    /// </summary>
    public void PlayEnvironmentIngame()
    {
        m_EnvironmentAudioSources[0].clip = m_EnvironmentSounds[0];
        m_EnvironmentAudioSources[0].Play();

        m_EnvironmentAudioSources[1].clip = m_EnvironmentSounds[1];
        m_EnvironmentAudioSources[1].Play();

        m_EnvironmentAudioSources[2].clip = m_EnvironmentSounds[2];
        m_EnvironmentAudioSources[2].Play();

        ReloadPeopleVolume();

    }

    /// <summary>
    /// i picks environment slot 0, 1 or 2.
    /// </summary>
    public void PlayEnvironment(Environment enveroiment, int i = 0)
    {
        m_EnvironmentAudioSources[i].clip = m_EnvironmentSounds[(int)(enveroiment)];
        m_EnvironmentAudioSources[i].Play();
    }

    public void StopEnvironment()
    {
        for (int i = 0; i < m_EnvironmentAudioSources.Count; i++)
        {
            m_EnvironmentAudioSources[i].Stop();
        }
    }

    /// <summary>
    /// Compares clip references, so it is true when any pool source is playing that clip.
    /// </summary>
    public bool IsPlayingSound(FXSounds sound)
    {
        int i;
        for (i = 0; i < m_FXAudioSources.Count; ++i)
        {
            if (m_FXAudioSources[i].isPlaying && m_FXAudioSources[i].clip == m_FXSounds[(int)(sound)])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fade length in seconds for the headache effect.
    /// </summary>
    const float TIME_FADE_HEADACHE = 0.2f;

    private float m_VolumeFXHeadache;
    private float m_VolumeMusicHeadache;
    private AudioSource m_HeadacheAS = null;

    /// <summary>
    /// Saves the music level and the headache source volume, then over 0.2 s lowers the music to
    /// zero and raises the headache loop; StopHeadacheSound restores both saved values.
    /// </summary>
    public IEnumerator PlayHeadacheSound()
    {
        m_VolumeMusicHeadache = m_MusicVolume; 
        m_HeadacheAS = PlayFX(FXSounds.HEADACHE);
        m_VolumeFXHeadache = m_HeadacheAS.volume;
        m_HeadacheAS.volume = 0;
        m_HeadacheAS.loop = true;


        float timeAux = 0.0f;
        while (timeAux < TIME_FADE_HEADACHE)
        {
            timeAux += Time.deltaTime;
            // SetMusicVolume also stores its argument in m_MusicVolume, so during the effect the
            // user level exists only in m_VolumeMusicHeadache.
            SetMusicVolume(m_VolumeMusicHeadache * (1 - (timeAux / TIME_FADE_HEADACHE)),true);
            m_HeadacheAS.volume = m_VolumeFXHeadache * ((timeAux / TIME_FADE_HEADACHE));
            yield return null;
        }

    }

    /// <summary>
    /// Runs the fade of PlayHeadacheSound in reverse, then restores the pool source volume and the
    /// saved music level.
    /// </summary>
    public IEnumerator StopHeadacheSound()
    {
        if (m_HeadacheAS != null) 
        {
            float timeAux = 0.0f;
            while (timeAux < TIME_FADE_HEADACHE)
            {
                timeAux += Time.deltaTime;
                SetMusicVolume(m_VolumeMusicHeadache * (timeAux / TIME_FADE_HEADACHE), true);
                m_HeadacheAS.volume = m_VolumeFXHeadache * (1 - (timeAux / TIME_FADE_HEADACHE));
                yield return null;
            }
            m_HeadacheAS.loop = false;
            m_HeadacheAS.volume = m_VolumeFXHeadache;
            m_HeadacheAS.Stop();
            SetMusicVolume(m_VolumeMusicHeadache, true);
            m_HeadacheAS = null;
        }
    }

    private AudioSource m_ElectricChairAS;
    private AudioSource m_TortureAS;

    /// <summary>
    /// Loops the chair sound and keeps the voice coroutine's enumerator so DeactiveElectricChair
    /// can stop it.
    /// </summary>
    public void ActiveElectricChair()
    {
        m_ElectricChairAS = PlayFX(FXSounds.ELECTRIC_CHAIR);
        m_ElectricChairAS.loop = true;
        StartCoroutine(m_CoroutineVoiceTorture = VoiceTorture(m_TortureAS));

    }

    private IEnumerator m_CoroutineVoiceTorture;
    /// <summary>
    /// Voice 1, wait 1.5 s, voice 2, wait 1.0 s (2.5 − 1.5), voice 3, wait 1.5 s (4.0 − 2.5), voice
    /// 5; m_TortureAS holds the latest voice for PauseSoundTorture.
    /// </summary>
    private IEnumerator VoiceTorture(AudioSource audioSource)
    {
        m_TortureAS = PlayFX(FXSounds.TORTURE_VOICE_1);
        yield return new WaitForSeconds(TIME_FADE_MUSIC);
        float timeCount = TIME_FADE_MUSIC;
        m_TortureAS = PlayFX(FXSounds.TORTURE_VOICE_2);
        yield return new WaitForSeconds(2.5f - timeCount);
        timeCount = 2.5f;
        m_TortureAS = PlayFX(FXSounds.TORTURE_VOICE_3);
        yield return new WaitForSeconds(4.0f - timeCount);
        timeCount += 4.0f;
        m_TortureAS = PlayFX(FXSounds.TORTURE_VOICE_5);
    }

    /// <summary>
    /// Stops the voice sequence and the chair loop; a voice clip already started keeps playing to
    /// its end.
    /// </summary>
    public void DeactiveElectricChair()
    {
        if (m_CoroutineVoiceTorture != null)
        {
            StopCoroutine(m_CoroutineVoiceTorture);
        }
        if (m_ElectricChairAS != null)
        {
            m_ElectricChairAS.loop = false;
            m_ElectricChairAS.Stop();
            m_ElectricChairAS = null;
        }
    }
    /// <summary>
    /// true resumes and false pauses both sources; nothing happens while the chair is not running.
    /// </summary>
    public void PauseSoundTorture(bool active)
    {
        if (m_ElectricChairAS != null)
        {
            if (active)
            {
                m_ElectricChairAS.UnPause();
                if (m_TortureAS != null)
                {
                    m_TortureAS.UnPause();
                }
            }
            else
            {
                m_ElectricChairAS.Pause();
                if (m_TortureAS != null)
                {
                    m_TortureAS.Pause();
                }
            }
        }
    }

    /// <summary>
    /// Acts only while the closed-door clip plays: it keeps the FX level taken from slot 0, mutes
    /// the environment and resumes the open-door clip at the same time, at the full music level.
    /// </summary>
    public void OpenDoor()
    {
        if (musicCloseDoor == m_MusicAudioSource.clip)
        {
            m_FXVolume = m_EnvironmentAudioSources[0].volume;
            m_EnvironmentAudioSources[0].volume = 0;
            m_EnvironmentAudioSources[1].volume = 0;
            m_EnvironmentAudioSources[2].volume = 0;
            m_DoorIsOpen = true;

            float aux = m_MusicAudioSource.time;
            m_MusicAudioSource.Stop();
            m_MusicAudioSource.clip = musicOpenDoor;
            m_MusicAudioSource.time = aux;
            m_MusicAudioSource.volume = m_MusicVolume;
            m_MusicAudioSource.Play();
        }
    }

    /// <summary>
    /// Acts only while the open-door clip plays: it restores the environment levels from m_FXVolume
    /// and resumes the closed-door clip at the same time, at the closed-door level.
    /// </summary>
    public void CloseDoor()
    {
        if (musicOpenDoor == m_MusicAudioSource.clip)
        {
            m_EnvironmentAudioSources[0].volume = m_FXVolume;
            m_EnvironmentAudioSources[1].volume = m_FXVolume * m_PeopleVolume; 
            m_EnvironmentAudioSources[2].volume = m_FXVolume * m_LampVolume;
            m_DoorIsOpen = false;

            float aux = m_MusicAudioSource.time;
            m_MusicAudioSource.Stop();
            m_MusicAudioSource.clip = musicCloseDoor;
            m_MusicAudioSource.time = aux;
            m_MusicAudioSource.volume = m_MusicVolume * MUSIC_VOLUME_DOOR_CLOSED;
            m_MusicAudioSource.Play();
        }
    }

    /// <summary>
    /// All voices share one source, so a new conversation cuts off the previous one; with NONE it
    /// replays the clip the source already holds.
    /// </summary>
    public AudioSource PlayConversation(Conversation voice)
    {
        if (voice != Conversation.NONE)
        {
            m_ConversationAudioSources[0].clip = m_ConversationSounds[(int)(voice)];
            m_ConversationAudioSources[0].Play();
        }
        m_ConversationAudioSources[0].Play();
        return m_ConversationAudioSources[0];
    }
}
