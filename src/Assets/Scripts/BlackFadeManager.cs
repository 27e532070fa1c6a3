using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// modelo de singleton que se usará a lo largo de todo el juego
public class BlackFadeManager : MonoSingleton<BlackFadeManager>
{
    // Se atribuyen los valores básicos a todas las variables necesarias.
    public const float TIME_WAIT_TEXT = 0.2f;
    /// <summary>
    /// FadeBlack's loop counts TIME_FADE_BLACK seconds of scaled time, so a fade stalls while
    /// Time.timeScale is 0.
    /// </summary>
    public const float TIME_FADE_BLACK = 0.5f;
    /// <summary>
    /// Matches a fade-out SavingLogo call: the 2.2 s wait plus TIME_WAIT_TEXT gives 2.4 s.
    /// </summary>
    public const float TIME_DURATION_SAVE_LOGO = 2.4f;

    /// <summary>
    /// Cursor hotspot in texture pixels, measured from the top-left of Cursor/Icon_1.
    /// </summary>
    private const float HOTSPOT_X = 11.5348835f;
    private const float HOTSPOT_Y = 17.066668f;

    public UnityEngine.UI.Image m_FadeBlack;
    public UnityEngine.UI.Text m_LoadingText;
    public UnityEngine.UI.Image m_ImageAux;
    public UnityEngine.UI.Image m_BrainAnimation;
    public Header m_Header;
    public GameObject m_PauseButton;
    float m_AlphaText;
    float m_AlphaBrain;

    Texture2D m_TextureCursorNormal;

    /// <summary>
    /// Starts true, so the pause key is ignored until the first fade-out finishes.
    /// </summary>
    bool m_BlackFadeActive = true;
    public bool BlackFadeActive { get { return m_BlackFadeActive; } }

    bool m_Pause;
    public bool Pause { get { return m_Pause; } }

    float m_Timer;
    public Animator SavingImage;
    bool m_DotAnimation;
    int PointCounter;

    bool loadingTextActive;

    bool m_IsLogoActive;

    // Se inicializan los valores básicos captados y se busca el cursor por defecto.
    void Start()
    {
        // The authored alphas become the fade maximums: with a text alpha of 0.8, the text peaks
        // at 0.8 while the black image reaches 1.
        m_AlphaText = m_LoadingText.color.a;
        m_AlphaBrain = m_BrainAnimation.color.a;
        m_TextureCursorNormal = Resources.Load("Cursor/Icon_1") as Texture2D;

        ChangeCursor();
    }

    // Si está activa la animación, se revisa el temporizador y se comprueba que sea mayor a 0.2.
    void Update()
    {
        if(m_DotAnimation)
        {
            // Time.deltaTime is scaled, so the dots stop while the game is paused.
            m_Timer += Time.deltaTime;

            if (m_Timer > TIME_WAIT_TEXT)
            {
                MonoSingleton<BlackFadeManager>.Instance.AnimationText();
                m_Timer = 0;
            }
        }
    }

    // se llama tmabién cada frame el método siguiente para comprobar que se pulsa la tecla pausa y el juego esté en desarollo para proceder a pausarlo o dejar de hacerlo.
    // es el FadeBlack quien controla estas funciones.
    void LateUpdate()
    {
        // Pause input is ignored while m_BlackFadeActive is set.
        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.PAUSE) && !m_BlackFadeActive)
        {
            // Only pauses when the scene's own manager is not already paused. The Torture and
            // PoliceLineup managers are null-checked because they may not exist. Because PauseP
            // toggles, a second press while paused resumes.
            if ((MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.INGAME && !MonoSingleton<InputManager>.Instance.Pause) ||
                (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.WAREHOUSE && !MonoSingleton<WarehouseManager>.Instance.Pause) ||
                (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC && !MonoSingleton<CinematicManager>.Instance.Pause) ||
                (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.TORTURE && MonoSingleton<TortureManager>.Instance != null && !MonoSingleton<TortureManager>.Instance.Pause) ||
                (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.POLICE_LINEUP && MonoSingleton<PoliceLineupManager>.Instance != null && !MonoSingleton<PoliceLineupManager>.Instance.Pause))
            {
                PauseP();
            }
        }
    }

    // en el método pausar se detienen todos los tiempos, y se comprueba que solo se puede silenciar la música.
    public void PauseP()
    {
        // se le esta dando a A PAUSE
        if (!m_Pause)
        {
            m_Pause = true;
            m_PauseButton.SetActive(true);
            // timeScale 0 also halts WaitForSeconds and every coroutine driven by deltaTime until
            // resume.
            Time.timeScale = 0.0f;
            if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC)
            {
                MonoSingleton<CinematicManager>.Instance.m_FinalizeButton.interactable = false;
            }
            else if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.TORTURE)
            {
                // Torture audio is paused with false and resumed with true, so keep the two
                // branches mirrored.
                MonoSingleton<AudioManager>.Instance.PauseSoundTorture(false);
            }
        }
        // el juego no esta en PAUSA y se le a dado a PLAY
        else
        {
            m_Pause = false;
            m_PauseButton.SetActive(false);
            Time.timeScale = 1.0f;
            if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC)
            {
                MonoSingleton<CinematicManager>.Instance.m_FinalizeButton.interactable = true;
            }
            else if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.TORTURE)
            {
                MonoSingleton<AudioManager>.Instance.PauseSoundTorture(true);
            }
        }
    }

    // en el método ExitPause, si se sale de la pausa, se vuelve a activar las variables anteriormente desactivadas.
    public void ExitPause()
    {
        // Resumes only if no fade is running and neither the INGAME nor the CINEMATIC manager
        // holds its own pause. Does nothing when not paused.
        if (!m_BlackFadeActive)
        {
            if (MonoSingleton<LoadManager>.Instance.CurrentScene != LoadManager.eScene.INGAME || !MonoSingleton<InputManager>.Instance.Pause)
            {
                if (MonoSingleton<LoadManager>.Instance.CurrentScene != LoadManager.eScene.CINEMATIC || !MonoSingleton<CinematicManager>.Instance.Pause)
                {
                    if (m_Pause)
                    {
                        m_Pause = false;
                        m_PauseButton.SetActive(false);
                        Time.timeScale = 1.0f;
                        if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC)
                        {
                            MonoSingleton<CinematicManager>.Instance.m_FinalizeButton.interactable = true;
                        }
                    }
                }
            }
        }
    }

    // en el método siguiente se coloca el cursor por defecto.
    public void ChangeCursor()
    {
        Cursor.SetCursor(m_TextureCursorNormal, new Vector2(HOTSPOT_X, HOTSPOT_Y), CursorMode.ForceSoftware);
    }

    // con el método FadeBlack, es donde se desarolla toda la mecánica del fundido a negro, y de mostrar las horas.
    public IEnumerator FadeBlack(bool fadeIn, string key = "", bool loadingText = true, bool crySound = false)
    {
        if (fadeIn)
        {
            Cursor.visible = false;
        }

        // A key only matters on fade-out: the loading elements are hidden, and the header is shown
        // and awaited before the fade starts. A fade-in with a key takes the else branch like any
        // other fade-in.
        if (!fadeIn && key != string.Empty)
        {
            m_LoadingText.gameObject.SetActive(false);
            m_BrainAnimation.gameObject.SetActive(false);
            m_ImageAux.gameObject.SetActive(false);

            if (MonoSingleton<LoadManager>.Instance.GameOver != CinematicManager.eGameOver.NONE)
            {
                // Game-over header keys use a 1-based day, one higher for MEDICINE and RENT.
                // m_DayID 4 gives GAME_OVER_HEADER_5, or GAME_OVER_HEADER_6.
                int day = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID + 1;

                if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.MEDICINE || MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.RENT)
                {
                    day++;
                }

                yield return StartCoroutine(m_Header.SetActive(true, "GAME_OVER_HEADER_" + day));
            }
            else
            {
                yield return StartCoroutine(m_Header.SetActive(true, key));
            }
        }
        else
        {
            if (fadeIn)
            {
                // Set before the loop, so pause input stays blocked for the whole fade-in and
                // until the next fade-out ends.
                m_BlackFadeActive = true;
            }

            // Loading elements fade only when this flag is set and they are active. The header
            // path hides them, so a flag left over from an earlier call has no effect there.
            loadingTextActive = loadingText;
            if (loadingText)
            {
                m_LoadingText.gameObject.SetActive(true);
                m_LoadingText.GetComponent<GetLocalizeText>().ReLocalize();
                m_BrainAnimation.gameObject.SetActive(true);
                m_ImageAux.gameObject.SetActive(true);
            }
        }

        ChangeCursor();

        // Starting one frame negative makes time 0 on the first iteration, so the first frame
        // shows alpha exactly 0 on fade-in or 1 on fade-out.
        float time = -Time.deltaTime;
        // Dots animate after a fade-in until the next fade-out starts.
        m_DotAnimation = fadeIn;

        //Forzamos a la liberación de memoría mientras uno está haciendo durar más el fade
        System.GC.Collect();

        // se mira el tiempo de fadeIn y se adapta al tiempo te restante, hasta llegar al final del mismo
        while (time < TIME_FADE_BLACK)
        {
            time += Time.deltaTime;

            // At time 0.1, alpha is 0.2 on fade-in and 0.8 on fade-out. The last frame can
            // overshoot past 1 or below 0.
            float alpha = fadeIn ? time / TIME_FADE_BLACK : 1.0f - time / TIME_FADE_BLACK;

            Color colorAux = m_Header.HourText.color;
            colorAux.a = alpha * m_AlphaText;
            m_Header.HourText.color = colorAux;

            colorAux = m_Header.PlaceText.color;
            colorAux.a = alpha * m_AlphaText;
            m_Header.PlaceText.color = colorAux;

            colorAux = m_Header.DateText.color;
            colorAux.a = alpha * m_AlphaText;
            m_Header.DateText.color = colorAux;

            colorAux = m_FadeBlack.color;
            colorAux.a = alpha;
            m_FadeBlack.color = colorAux;

            // Solo se cambia la opacidad de los elementos de carga que estén activos.
            if (m_LoadingText.gameObject.activeSelf && loadingTextActive)
            {
                colorAux = m_LoadingText.color;
                colorAux.a = alpha * m_AlphaText;
                m_LoadingText.color = colorAux;
            }

            if (m_BrainAnimation.gameObject.activeSelf && loadingTextActive)
            {
                colorAux = m_BrainAnimation.color;
                colorAux.a = alpha * m_AlphaBrain;
                m_BrainAnimation.color = colorAux;
            }

            if (m_ImageAux.gameObject.activeSelf && loadingTextActive)
            {
                colorAux = m_ImageAux.color;
                colorAux.a = alpha;
                m_ImageAux.color = colorAux;
            }

            yield return null;
        }

        // en caso de fadeOut, se desactivará la animación del texto, y se desactivará BlackFadeActive.
        if (!fadeIn)
        {
            // The cry plays only after the screen has fully cleared.
            if(crySound)
            {
                MonoSingleton<AudioManager>.Instance.PlayCry();
            }

            DeactivateAnimationText();
            // Cleared last, so pause input becomes available only once the fade-out is done.
            m_BlackFadeActive = false;
        }

        // Not awaited: the coroutine returns while the header is still being hidden, after either
        // fade direction.
        StartCoroutine(m_Header.SetActive(false, string.Empty));
    }

    //el método AnimationTexto, se encarga de poner puntos al final del Loading Text tiene el GetLocalizeText
    public void AnimationText()
    {
        m_LoadingText.text = m_LoadingText.text + ".";
        PointCounter++;
        // Visible dots cycle 1, 2, 3, then none, because the fourth dot triggers a reset.
        // Splitting at the first '.' restores the base text, so the localized loading text must
        // not contain a period.
        if (PointCounter > 3)
        {
            PointCounter = 0;
            m_LoadingText.text = m_LoadingText.text.Split('.')[0];
        }
    }

    // el método de abajo es el encargado de detener la animación de los puntos.
    public void DeactivateAnimationText()
    {
        // Trimming here leaves the base text without dots for the next activation.
        m_LoadingText.text = m_LoadingText.text.Split('.')[0];
        m_LoadingText.gameObject.SetActive(false);
        m_ImageAux.gameObject.SetActive(false);
    }


    //Función para mostrar el logo de Saving de forma independiente
    public IEnumerator SavingLogo(bool fadeIn)
    {
        // While a fade-out call is waiting, any other call, including a fade-in, is ignored.
        if (!m_IsLogoActive)
        {            
            if (!fadeIn)
            {
                m_IsLogoActive = true;                
                // 2.2 s plus TIME_WAIT_TEXT equals TIME_DURATION_SAVE_LOGO. WaitForSeconds uses
                // scaled time, so pausing stretches it.
                yield return new WaitForSeconds(2.2f);
            }
                           
            SavingImage.SetBool("idle", fadeIn);
            yield return new WaitForSeconds(TIME_WAIT_TEXT);
            if (!fadeIn)
            {
                m_IsLogoActive = false;
            }
        }
    }
}
