using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The camera manager.
/// singleton class that handles the camera, both on screen transitions and characters creation
/// take into account that all level it's counted in game (16:9)
/// </summary>
public class CameraManager : MonoSingleton<CameraManager>
{
    public enum DoorState : int
    {
        OPEN,
        CLOSED
    }

    /// <summary>
    /// Declaration order must match the index order of m_ContainersDecoration, because Start uses
    /// the enum value as the list index.
    /// </summary>
    public enum eDecoration
    {
        CHRISTMAS = 0,
        NEW_YEAR,
        ST_PATRICK,
        ST_VALENTINE,
        UNIVERSITY,
        RAIN_1,
        RAIN_2,
        TRASH_1,
        TRASH_2,
        TRASH_3,
        NORMAL_1,
        NORMAL_2,
        NORMAL_3,
        NORMAL_4,
        NORMAL_5,
        NORMAL_6,
        NORMAL_7,
        NORMAL_8
    }

    /// <summary>
    /// Aspect ratios used as interpolation endpoints; 1.77 approximates 16/9.
    /// </summary>
    const float PROPORTION_5_4 =1.25f;
    const float PROPORTION_16_9 = 1.77f;

    
    private Vector3 POS_PLAYER_16_9 = new Vector3(25.55f,267.61f,1f);
    private Vector3 POS_PLAYER_5_4 = new Vector3(24.79f, 268.04f,1f);

    private Vector3 SCALE_PLAYER_16_9 = new Vector3(0.72f, 0.72f, 1f);
    private Vector3 SCALE_PLAYER_5_4 = new Vector3(0.6f,0.6f,1f);
    
    private Vector3 SCALE_CUSTOMER_16_9 = new Vector3(0.9f, 0.9f, 1f);
    private Vector3 SCALE_CUSTOMER_5_4 = new Vector3(0.8f, 0.8f, 1f);



    private const float POS_CAMERA_PLAYER_16_9 = -84.95f;
    private const float POS_CAMERA_PLAYER_5_4 = -85.5f;

    private const float POS_CAMERA_CUSTOMER_16_9 = -93f;
    private const float POS_CAMERA_CUSTOMER_5_4 = -90.3f;

    /// <summary>
    /// Both are equal, so customer y stays at -2.105 for every aspect.
    /// </summary>
    private const float POS_CUSTOMER_16_9 = -2.105f;
    private const float POS_CUSTOMER_5_4 = -2.105f;

    #region Variables Publicas
    [Tooltip("velocidad de zoom de la camara")]
    public float m_zoomSpeed = 250.0f;
    [Tooltip("Zoom minimo de la zona jugable (desactivado, se usa para el zoom automatico)")]
    public float m_minZoomPlayerAreaPlayed = 9.3f;
    [Tooltip("Zoom máximo de la zona jugable (desactivado, se usa para el zoom automatico)")]
    public float m_maxZoomPlayerAreaPlayed = 16.75f;
    [Tooltip("Zoom minimo")]
    public float m_minExtraZoomPlayer = 5.62f;
    [Tooltip("Zoom máximo")]
    public float m_maxExtraZoomPlayer = 22.52f;
    [Tooltip("Velocidad (cantidad de scroll) del zoom automatico (desactivado)")]
    public float m_scrollAutoZoom = 0.01f;

    [Tooltip("Velocidad de movimiento de la camara")]
    public float m_speedMove = 10.0f;
    [Tooltip("Máxima distancia que puedes desplazar la camara")]
    public float m_maxDistanceMove = 6.0f;
    [Tooltip("Velocidad inicial del movimiento automatico de la camara")]
    public float m_MaxInitialSpeedAutomaticMove = 10.0f;
    [Tooltip("Velocidad minima del movimiento automatico de la camara")]
    public float m_minSpeedAutomaticMove = 1.0f;

    [Tooltip("gameobject Camara de la escena")]
    public Camera m_CurrentCamera;
    [Tooltip("gameobject Camara que enfoca al customer")]
    public Camera m_CanvasCameraCustomer;
    [Tooltip("gameobject Camara que enfoca al player")]
    public Camera m_canvasCameraPlayer;

    public GameObject m_PlayerContainer;
    public Animator m_PlayerAnimator;
    public Animator m_PlayerLipsAnimator;

    public CustomerUI customerAloneLeftUI;

    public CustomerUI customerRightUI;

    public Animator BackgroundAnimator;

    public SpriteRenderer m_SpriteFadeStabber;

    public DoorManager Door;

    public Vector3 m_OffsetCameraPlayer = new Vector3();  //!< las medidas en UI son diferente al mundo de juego en medidas robot recreativo
    public Vector3 m_OffsetCameraCustomer = new Vector3();//<! las medidas en UI son diferente al mundo de juego en medidas robot recreativo

    public GameObject m_PosAuxCameraCustomer;
    public GameObject m_PosAuxCameraPlayer;

    public List<GameObject> m_ContainersDecoration;
    SpriteRenderer[] m_DecorationSprites;

    public SpriteRenderer m_Door;
    public List<SpriteRenderer> m_Background;
    public SpriteRenderer m_Sun;
    public SpriteRenderer m_LightLampPost;
    public SpriteRenderer m_LightLogo;
    public SpriteRenderer m_LightBackDoor;

    public SpriteRenderer m_Sunshade;

    public List<SpriteRenderer> m_Lights = new List<SpriteRenderer>();

    //! ONLY DATA
    public DoorState m_DoorState = DoorState.CLOSED;

    #endregion Variables Publicas

    #region Variables Privadas

    Color m_Blue;
    Color m_Orange;

    float seed;

    float seed2;

    bool m_DeactivateLightLamp;

    IEnumerator WiggleLogoCoroutine;
    #endregion Variables Privadas
    #region Variables Protected

    public bool m_AnimationActive;
    
    #endregion Variables Protected

    #region Metodos de Unity

    const string COLOR_BLUE = "#8A8BD5FF";
    const string COLOR_ORANGE = "#E6B7C7FF";

    const float TIME_FADE_STABBER = 1f;
    const float MAX_OPACITY_FADE_STABBER = 0.95f;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Enum.Parse is case-sensitive and throws ArgumentException if m_Background names no
        // member.
        eDecoration decoration = (eDecoration)Enum.Parse(typeof(eDecoration), MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Background);
        m_ContainersDecoration[(int)decoration].SetActive(true);

        // Runs after SetActive(true) because GetComponentsInChildren skips inactive objects by
        // default. ChangeColorBackground tints only these sprites.
        m_DecorationSprites = m_ContainersDecoration[(int)decoration].GetComponentsInChildren<SpriteRenderer>();

        //Para que no se vea siempre la animacion del logo igual
        seed = UnityEngine.Random.Range(0f, 65535f);
        // Random Perlin rows keep the lamp and logo flicker from repeating between runs and from
        // matching each other.
        seed2 = UnityEngine.Random.Range(0f, 65535f);

        // Ponemos la animacion del jugador en idle.
        m_PlayerAnimator.SetBool("walk", false);

        // posicion inicial de la camara
        m_CurrentCamera.transform.localPosition = new Vector3(0, 0, -200.0f);
        // y el zoom
        m_CurrentCamera.orthographicSize = 22.5f;

        // Replaces any inspector assignment. Update adds the offsets to these positions every
        // frame.
        m_PosAuxCameraCustomer = new GameObject("Auxiliar Position Customer Camera");
        m_PosAuxCameraCustomer.transform.position = Vector3.zero;

        m_PosAuxCameraPlayer = new GameObject("Auxiliar Position Player Camera");
        m_PosAuxCameraPlayer.transform.position = Vector3.zero;

        // These also set the camera offsets read in Update.
        ResizePlayer();
        ResizeCustomer();

        // Logo and lamp sound stay off until the intro starts the flicker coroutines.
        m_LightLogo.color = new Color(1, 1, 1, 0);
        MonoSingleton<AudioManager>.Instance.LampVolume = 0;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
        // la camara que apunta al player debe mantenerse en una posición fija que pueda variar en función del tamaño 
        //mediante el parámetro del m_OffsetTransitionCameraPlayer
        m_canvasCameraPlayer.transform.position = m_OffsetCameraPlayer + m_PosAuxCameraPlayer.transform.position;
        //la camara que apunta al cliente debe seguir a este en su movimiento llegada para hacer zoom pero manteniendo una posición tambien fija que pueda variar en función del tamaño 
        // mediante el parámetro del m_OffsetTransitionCameraCustomer
        m_CanvasCameraCustomer.transform.position = m_OffsetCameraCustomer + m_PosAuxCameraCustomer.transform.position;
    }
    #endregion Metodos de Unity

    #region Funciones de Comportamiento
    public IEnumerator Wiggle()
    {
        while (!m_DeactivateLightLamp)
        {
            // Steps every 0.125 s of scaled time. It shares LampVolume with WiggleLogo and
            // Sunrise, so the last writer wins.
            float noise = Mathf.PerlinNoise(Time.time * 6.0f, seed);
            m_LightLampPost.color = new Color(1, 1, 1, noise);
            MonoSingleton<AudioManager>.Instance.LampVolume = noise;
            yield return new WaitForSeconds(0.125f);
        }
        // Ends once InitLevelAnimation sets m_DeactivateLightLamp; the lamp sprite keeps its last
        // alpha.
        MonoSingleton<AudioManager>.Instance.LampVolume = 0;
    }

    const float TIME_TRANSITION_SUNRISE = 20;
    /// <summary>
    /// Loops until Sunrise(true) stops it: 2 s of flicker, a 1 s ramp, then a random wait of 20 to
    /// 50 s.
    /// </summary>
    private IEnumerator WiggleLogo()
    {
        yield return new WaitForSeconds(2f);
        
        while (true)
        {
            float time = 0;
            // 20 - 18 gives 2 s of flicker.
            while (time < TIME_TRANSITION_SUNRISE - 18f)
            {
                time += Time.deltaTime;

                //Se hace un ligera animacion por si el logo se enciende por el día o la noche
                float noise = Mathf.PerlinNoise(Time.time * 12.0f, seed2);
                m_LightLogo.color = new Color(1, 1, 1, noise);

                MonoSingleton<AudioManager>.Instance.LampVolume = noise;

                yield return null;
            }

            time = 0;
            // 20 - 19 gives a 1 s ramp. Alpha climbs from 0.5 to 1.3, passing 1 after 0.625 s.
            while (time < TIME_TRANSITION_SUNRISE - 19f)
            {
                time += Time.deltaTime;

                // Graduamente se va incrementando la opacidad del logo cuando esta cae la noche
                float alpha = time * 0.8f + 0.5f;
                m_LightLogo.color = new Color(1, 1, 1, alpha);

                MonoSingleton<AudioManager>.Instance.LampVolume = alpha;

                yield return null;
            }

            //Al terminar, se silencia el sonido y el logo queda encendido del todo
            MonoSingleton<AudioManager>.Instance.LampVolume = 0;
            m_LightLogo.color = new Color(1, 1, 1, 1);

            //Nos esperamos un tiempo de entre 20 y 50 segundos hasta repetir la animacion del logo
            yield return new WaitForSeconds(UnityEngine.Random.Range(TIME_TRANSITION_SUNRISE, TIME_TRANSITION_SUNRISE + 30));
        }
    }

    /// <summary>
    /// At speed 0.1 each half takes 10 s of scaled time. A night transition first waits 40 s of
    /// level time.
    /// </summary>
    public IEnumerator Sunrise(bool toDay = true)
    {
        if (!toDay)
        {
            yield return StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(40f));
        }
        else if (WiggleLogoCoroutine != null)
        {
            // Turning to day stops the logo loop. It is restarted when the first half of a night
            // transition ends.
            StopCoroutine(WiggleLogoCoroutine);
        }

        // Velocidad del amanecer
        float speed = 0.1f;
        
        float time = 0;
        bool secondColor = false;

        while (time < 1 || secondColor == false)
        {         
            // Sun alpha runs 0 to 0.5 in the first half and 0.5 to 1 in the second, reversed for
            // night.
            float alphaSun = (secondColor == false) ? time * 0.5f : time * 0.5f + 0.5f;
            m_Sun.color = new Color(1, 1, 1, (toDay == true) ? alphaSun : 1- alphaSun);

            //Cambiamos la opacidad de las luces de la calle, el logo, y las de la lampara (estas suben y bajan, el logo solo baja cuando se hace de día)
            if ((toDay == true && secondColor == true) || (toDay == false && secondColor == false))
            {
                // Lights move only during the first 5 s of the second half by day, or of the first
                // half by night: a = 1 - 2t by day, 2t by night.
                if (time <= 0.5f)
                {
                    float a = (toDay) ? 1 - time * 2 : time * 2;

                    Color colorAux = m_LightLampPost.color;
                    colorAux.a = a;
                    m_LightLampPost.color = colorAux;

                    if (toDay)
                    {
                        colorAux = m_LightLogo.color;
                        colorAux.a = a;
                        m_LightLogo.color = colorAux;

                        MonoSingleton<AudioManager>.Instance.LampVolume = colorAux.a;
                    }

                    for (int i = 0; i < m_Lights.Count; i++)
                    {
                        colorAux = m_Lights[i].color;
                        colorAux.a = a;
                        m_Lights[i].color = colorAux;
                    }

                    colorAux = m_LightBackDoor.color;
                    colorAux.a = a;
                    // The back door light stays 0.4 above the others: 0.4 at the end of a day
                    // transition, 1.4 at the end of a night one.
                    colorAux.a += 0.4f;
                    m_LightBackDoor.color = colorAux;

                }
            }

            time += Time.deltaTime * speed;

            // Resets time for the second half, so the lerp below already uses the second-half
            // colors at 0 on this frame.
            if (time > 1 && secondColor == false)
            {
                time = 0;
                secondColor = true;

                if (toDay == false)
                {
                    StartCoroutine(WiggleLogoCoroutine = WiggleLogo());
                }
            }

            // Day goes blue to orange, then orange to white. Night goes white to orange, then
            // orange to blue. Color.Lerp clamps any time overshoot to 1.
            Color initialColor = (toDay == true) ? ((secondColor == false) ? m_Blue : m_Orange) : ((secondColor == false) ? Color.white : m_Orange);
            Color FinishColor = (toDay == true) ? ((secondColor == false) ? m_Orange : Color.white) : ((secondColor == false) ? m_Orange : m_Blue);

            ChangeColorBackground(Color.Lerp(initialColor, FinishColor, time));

            yield return null;
        }
    }

    public void LoadBackground()
    {
        // m_Blue and m_Orange are assigned only here, so LoadBackground must run before Sunrise.
        ColorUtility.TryParseHtmlString(COLOR_BLUE, out m_Blue);
        ColorUtility.TryParseHtmlString(COLOR_ORANGE, out m_Orange);

        // Day 18 starts in full daylight: sun on, lights off, white tint. InitLevelAnimation then
        // runs Sunrise(false) toward night.
        if(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 18)
        {
            //Colocamos el alpha del sol a 1
            m_Sun.color = new Color(1, 1, 1, 1);

            //Ponemos el alpha del resto de luces a cero, ya que el sol aparece en el día 18
            Color colorAux = m_LightBackDoor.color;
            colorAux.a = 0;
            m_LightBackDoor.color = colorAux;

            colorAux = m_LightLampPost.color;
            colorAux.a = 0;
            m_LightLampPost.color = colorAux;

            colorAux = m_LightLogo.color;
            colorAux.a = 0;
            m_LightLogo.color = colorAux;

            for (int i = 0; i < m_Lights.Count; i++)
            {
                colorAux = m_Lights[i].color;
                colorAux.a = 0;
                m_Lights[i].color = colorAux;
            }

            ChangeColorBackground(Color.white);
        }
        else
        {
            ChangeColorBackground(m_Blue);
        }
    }

    void ChangeColorBackground(Color color)
    {
        m_Door.color = color;
        m_Sunshade.color = color;

        for (int i = 0; i < m_Background.Count; i++)
        {
            m_Background[i].color = color;
        }

        for (int i = 0; i < m_DecorationSprites.Length; i++)
        {
           m_DecorationSprites[i].color = color;
        }
    }

    public void ResizePlayer()
    {
        // Linear map from aspect 1.25 to 1.77, not clamped, so other aspects extrapolate. 16:10
        // (1.6) gives t ≈ 0.673 and a scale of about 0.681.
        m_PlayerContainer.transform.localPosition = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (POS_PLAYER_16_9 - POS_PLAYER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + POS_PLAYER_5_4;
        m_PlayerContainer.transform.localScale = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (SCALE_PLAYER_16_9 - SCALE_PLAYER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + SCALE_PLAYER_5_4;

        // y and z come from the camera's current position; only x depends on aspect. At 1.6, x ≈
        // -85.13.
        m_OffsetCameraPlayer = m_canvasCameraPlayer.transform.position;
        m_OffsetCameraPlayer.x = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (POS_CAMERA_PLAYER_16_9 - POS_CAMERA_PLAYER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + POS_CAMERA_PLAYER_5_4;
    }

    public void ResizeCustomer()
    {
        Vector3 localPos = customerAloneLeftUI.transform.localPosition;
        localPos.y = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (POS_CUSTOMER_16_9 - POS_CUSTOMER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + POS_CUSTOMER_5_4;
        customerAloneLeftUI.transform.localPosition = localPos;
        customerAloneLeftUI.transform.localScale = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (SCALE_CUSTOMER_16_9 - SCALE_CUSTOMER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + SCALE_CUSTOMER_5_4;

        localPos = customerRightUI.transform.localPosition;
        localPos.y = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (POS_CUSTOMER_16_9 - POS_CUSTOMER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + POS_CUSTOMER_5_4;
        customerRightUI.transform.localPosition = localPos;
        customerRightUI.transform.localScale = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (SCALE_CUSTOMER_16_9 - SCALE_CUSTOMER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + SCALE_CUSTOMER_5_4;

        m_OffsetCameraCustomer = m_CanvasCameraCustomer.transform.position;
        m_OffsetCameraCustomer.x = (((float)Screen.width / (float)Screen.height) - PROPORTION_5_4) * (POS_CAMERA_CUSTOMER_16_9 - POS_CAMERA_CUSTOMER_5_4) / (PROPORTION_16_9 - PROPORTION_5_4) + POS_CAMERA_CUSTOMER_5_4;
    }
    
    /// <summary>
    /// Corrutina de la apertura de puertas
    /// </summary>
    /// <returns>The level animation.</returns>
    public IEnumerator InitLevelAnimation()
    {
        bool enter = false;

        BackgroundAnimator.enabled = true;

        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID != 18)
        {
            StartCoroutine(WiggleLogoCoroutine = WiggleLogo());

            if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID != 18)
            {
                StartCoroutine(Wiggle());
            }
        }
        else
        {
            StartCoroutine(Sunrise(false));
        }        

        // mientras dura la animacion de entrada, se espera y se hace entrar al jugador
        while (BackgroundAnimator.GetCurrentAnimatorStateInfo(0).IsName("Intro_prueba"))
        {
            if (enter == false)
            {
                enter = true;

                // Instanciamos al Player
                yield return new WaitForSeconds(2.5f);
                StartCoroutine(MonoSingleton<GameManager>.Instance.EnterPlayer());
            }
            else
            {
                yield return null;
            }
        }


        // desactivamos el animator del fondo y el parpadeo de la farola
        BackgroundAnimator.enabled = false;

        // Stops Wiggle only; the logo loop keeps running.
        m_DeactivateLightLamp = true;
    }

    public IEnumerator ActiveFadeStabber()
    {
        Color colorAux = m_SpriteFadeStabber.color;
        float time = 0;

        while (time < TIME_FADE_STABBER)
        {
            time += Time.deltaTime;

            // Reaches 0.95 after 1 s; at 0.5 s alpha is 0.475. RGB is taken once at the start.
            colorAux.a = time / TIME_FADE_STABBER * MAX_OPACITY_FADE_STABBER;
            m_SpriteFadeStabber.color = colorAux;

            yield return null;
        }
    }

    public void NoisePhantom(bool active)
    {
        // Requires a camera tagged MainCamera with a NoiseAndScratches component; otherwise this
        // throws NullReferenceException.
        Camera.main.GetComponent<NoiseAndScratches>().enabled = active;
    }

    public bool IsNoiseActive
    {
        get { return Camera.main.GetComponent<NoiseAndScratches>().enabled; }
    }
    #endregion Funciones de Comportamiento
}
