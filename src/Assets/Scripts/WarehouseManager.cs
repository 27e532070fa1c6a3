using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clase que gestiona la escena del almacén (WAREHOUSE), la última del juego tras la CINEMATIC_33:
/// elige el final (0-9) a partir de lo que ha guardado la historia, muestra los diálogos de ese final
/// y pasa a la escena CINEMATIC, que reproduce CINEMATIC_EPILOGUE_{final} y después el EPILOGUE.
/// </summary>
public class WarehouseManager : MonoSingleton<WarehouseManager>
{
	#region Constants

	/// <summary>
	/// Tiempo de aparición y desaparición de los diálogos, y de enfriamiento entre pulsaciones.
	/// </summary>
	public const float TIME_FADE = 0.2f;

	private const string WAREHOUSE = "WAREHOUSE";

	/// <summary>
	/// Texto que indica una espera de un segundo entre diálogos.
	/// </summary>
	private const string TIME_DELAY_KEY = "TIME_DELAY_";

	/// <summary>
	/// Texto que hace sonar los pasos en el almacén.
	/// </summary>
	private const string STEPS_WAREHOUSE_KEY = "STEPS_WAREHOUSE";

	/// <summary>
	/// Texto que para los pasos en el almacén.
	/// </summary>
	private const string STOP_STEPS_WAREHOUSE_KEY = "STOP_STEPS_WAREHOUSE";

	/// <summary>
	/// Texto que hace sonar la sirena de la policía.
	/// </summary>
	private const string POLICE_SIREN_KEY = "POLICE_SIREN";

	// Eventos del TimeLine que se consultan para elegir el final.
	private const string MICROPHONE = "MICROPHONE";
	private const string RECORDING = "RECORDING";
	private const string REVENGE = "REVENGE";
	private const string TORTURE = "TORTURE";

	#endregion

	#region Public fields

	/// <summary>
	/// Indica los movimientos de los labios de cada personaje mientras habla (en el orden de characters, puede haber nulos).
	/// </summary>
	public Animator[] m_AnimatorLips;

	/// <summary>
	/// Muestra las imágenes de los diálogos (en el orden de characters).
	/// </summary>
	public Image[] m_ImagesDialogue;

	/// <summary>
	/// Muestra los textos de los diálogos (en el orden de characters).
	/// </summary>
	public Text[] m_TextDialogue;

	/// <summary>
	/// Canvas de la escena cuando la pantalla está en pausa.
	/// </summary>
	public Canvas m_CanvasPause;

	//Indica el botón de skip del texto.
	public GameObject m_SkipButton;

	#endregion

	#region Private fields

	//Indica el final elegido (0-9).
	private int m_Final = -1;

	//Indica los estados de pausa activo o inactivo.
	private bool m_Pause = false;

	//Indica el estado del fade en escenas con una transición en negro.
	private bool m_FinishBlackFade = false;

	//Indica el texto correspondiente que se tiene que mostrar.
	private int m_NumText = 0;

	//Indica si debe esperar entre diálogos.
	private bool m_Wait = false;

	//Indica si el juego está o no en enfriamiento para poder pausar.
	private bool m_Cooldown = false;

	//Indica si hay un diálogo activo o no.
	private bool m_DialogueActive = false;

	//Indica cuando el proceso de quitar el diálogo se está llevando a cabo.
	private bool m_QuitDialogueActive = false;

	//Contiene el siguiente texto que debe ser mostrado en pantalla.
	private string m_NextText;

	//Indica si es o no el segundo click.
	private bool m_SecondClick = true;

	//Indica el conector que le corresponde al diálogo.
	private int m_TargetDialogue = -1;

	//Indica si puede desaparecer el texto.
	private bool m_TextCanDisappear = true;

	//Indica si el fade del texto está activo
	private bool m_FadeActive;

	//Indica si ya se ha pedido la salida de la escena.
	private bool m_ExitWarehouse = false;

	#endregion

	/// <summary>
	/// Indica que personajes son los que intervienen de alguna forma en la escena de diálogos.
	/// </summary>
	public enum characters
	{
		WARREN,
		VINNIE,
		GOON1,
		GOON2,
		GOON3,
		TORRES,
		COUNT
	}

	#region Properties

	/// <summary>
	/// Método para gestionar si el juego está pausado o no.
	/// </summary>
	public bool Pause
	{
		get
		{
			return m_Pause;
		}
	}

	/// <summary>
	/// Método para gestionar si ya ha terminado la transición del negro.
	/// </summary>
	public bool FinishBlackFade
	{
		set
		{
			m_FinishBlackFade = value;
		}
	}

	#endregion

	#region Unity methods

	// Use this for initialization
	void Start()
	{
		//Elegimos el final con lo que ha guardado la historia.
		m_Final = ChooseEnding(MonoSingleton<SaveLoadData>.Instance);

		//Ocultamos los textos y las imágenes de los diálogos.
		for (int i = 0; i < m_ImagesDialogue.Length; i++)
		{
			Color auxColor = m_ImagesDialogue[i].color;
			auxColor.a = 0f;
			m_ImagesDialogue[i].color = auxColor;
		}

		for (int i = 0; i < m_TextDialogue.Length; i++)
		{
			Color auxColor = m_TextDialogue[i].color;
			auxColor.a = 0f;
			m_TextDialogue[i].color = auxColor;
		}

		// Damos la posibilidad al jugador de saltar los diálogos.
		m_SkipButton.SetActive(true);

		//Reproducimos la música de fondo
		MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.WAREHOUSE);
		MonoSingleton<AudioManager>.Instance.PlayMusic(false);
	}

	// Update is called once per frame
	void Update()
	{
		if (!m_Cooldown && m_FinishBlackFade && !MonoSingleton<BlackFadeManager>.Instance.Pause)
		{
			// Si pulsamos el ESC.
			if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC))
			{
				StartCoroutine(WaitCooldown());
				ChangePauseState();
			}

			//Si pulsamos para pasar el diálogo.
			else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SKIP_DIALOGUES) && !m_Pause)
			{
				StartCoroutine(WaitCooldown());
				NextDialogue();
			}

			//Si pulsamos skip.
			else if (m_SkipButton.activeSelf && MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SKIP))
			{
				SkipDialogues();
			}
		}
	}

	#endregion

	#region Ending

	/// <summary>
	/// Elige el final (0-9) con lo que ha guardado la historia.
	///
	/// Notas de los finales (EpilogueManager): 2 y 9 malos, 5 medio, 4 y 7 medio-violentos, el resto (0, 1, 3, 6, 8) buenos.
	/// Los finales van en dos mitades, cada una con un final malo y uno medio-violento:
	/// 0-4 si Warren trabaja para Torres (Torres: CINEMATIC_14 GOOD), la policía llega al almacén (sirena);
	/// 5-9 si no, Warren está solo ante Vinnie y su gente.
	///
	/// Con Torres (0-4):
	///  - 2 (malo): no le ha dado ninguna prueba, ni llevó el micro (MICROPHONE no GOOD) ni le entregó la grabación
	///    (RECORDING no GOOD): la policía llega con las manos vacías y Vinnie sabe quién la ha llamado.
	///  - 4 (medio-violento): Vinnie cae, pero Warren tiene sangre en las manos: mató al torturado en la silla
	///    (TORTURE BAD) o señaló al mexicano en la rueda de reconocimiento por venganza (REVENGE GOOD).
	///  - 0 (bueno): Vinnie cae y Warren tiene a Liz (Liz).
	///  - 1 (bueno): Vinnie cae y Warren tiene a su hijo, ha pagado la manutención (Support).
	///  - 3 (bueno): Vinnie cae y Warren queda libre, aunque solo.
	/// Sin Torres (5-9):
	///  - 9 (malo): el topo no confesó en la tortura (Mole) y Warren no ha hecho los trabajos de Vinnie (no Vinnie):
	///    Vinnie lo toma a él por el topo.
	///  - 7 (medio-violento): Warren sale, con sangre en las manos (TORTURE BAD o REVENGE GOOD, como el 4).
	///  - 5 (medio): Warren sale, pero sigue enganchado a las pastillas del camello (Dealer).
	///  - 6 (bueno): Warren sale y tiene a Liz (Liz).
	///  - 8 (bueno): Warren sale y tiene a su hijo (Support).
	///  - 5 (medio): si no, Warren sale solo y Vinnie sigue libre.
	/// Las condiciones se miran en este orden; la primera que se cumple decide.
	/// </summary>
	/// <param name="story">Datos guardados de la historia (TimeLine de los días y de la sesión actual).</param>
	/// <returns>El final, de 0 a 9.</returns>
	public static int ChooseEnding(SaveLoadData story)
	{
		TimeLine torture = story.HasEvent(TORTURE);
		TimeLine revenge = story.HasEvent(REVENGE);

		// Mató al torturado en la silla o se vengó en la rueda de reconocimiento.
		bool violent = (torture != null && torture.Choice == LevelManager.eChoice.BAD) ||
			(revenge != null && revenge.Choice == LevelManager.eChoice.GOOD);

		if (story.Torres)
		{
			TimeLine microphone = story.HasEvent(MICROPHONE);
			TimeLine recording = story.HasEvent(RECORDING);

			if ((microphone == null || microphone.Choice != LevelManager.eChoice.GOOD) &&
				(recording == null || recording.Choice != LevelManager.eChoice.GOOD))
			{
				return 2;
			}
			else if (violent)
			{
				return 4;
			}
			else if (story.Liz)
			{
				return 0;
			}
			else if (story.Support)
			{
				return 1;
			}

			return 3;
		}
		else
		{
			if (story.Mole && !story.Vinnie)
			{
				return 9;
			}
			else if (violent)
			{
				return 7;
			}
			else if (story.Dealer)
			{
				return 5;
			}
			else if (story.Liz)
			{
				return 6;
			}
			else if (story.Support)
			{
				return 8;
			}

			return 5;
		}
	}

	/// <summary>
	/// Método encargado de salir del almacén hacia la cinemática del epílogo del final elegido.
	/// </summary>
	void ExitWarehouse()
	{
		if (!m_ExitWarehouse)
		{
			m_ExitWarehouse = true;

			// Paramos el ambiente y los pasos, y apagamos la sirena.
			MonoSingleton<AudioManager>.Instance.FinishWharehouse();

			MonoSingleton<LoadManager>.Instance.Final = m_Final;
			MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.CINEMATIC, true);
		}
	}

	#endregion

	#region Dialogues

	/// <summary>
	/// Método que devuelve el texto correspondiente al próximo diálogo.
	/// </summary>
	/// <returns></returns>
	string GetText()
	{
		string textAux = LanguageManager.BAD_KEY;
		string changeDialogue = WAREHOUSE + "_" + m_Final + "_" + m_NumText + "_";

		string key;
		string returnedText;
		for (int i = 0; i < (int)characters.COUNT; i++)
		{
			key = changeDialogue + (characters)i;
			returnedText = MonoSingleton<LanguageManager>.Instance.GetText(key);

			if (!returnedText.Contains(LanguageManager.BAD_KEY))
			{
				textAux = returnedText;
				m_TargetDialogue = i;
				break;
			}
		}

		//Si termina el texto, salimos del almacén.
		if (textAux.Contains(LanguageManager.BAD_KEY))
		{
			// Quitamos el botón de saltar los diálogos.
			m_SkipButton.SetActive(false);

			ExitWarehouse();
		}

		return textAux;
	}

	/// <summary>
	/// Método encargado de pasar al siguiente diálogo.
	/// </summary>
	public void NextDialogue()
	{
		// Si es el segundo click. Puede estar a true en caso:
		// - No haya skip disponible (Solo queda 1 frase y se ha saltado durante su transición).
		// - El jugador ha hecho click.
		if (m_SecondClick && !m_Wait && m_SkipButton.activeSelf)
		{
			// Si no hay ninguno activo, sacamos el siguiente. Si no, lo cerramos para continuar.
			if (!m_DialogueActive)
			{
				string textAux = GetText();

				// Se contemplan los casos de retardo de los textos y los sonidos del almacén.
				if (textAux.Contains(TIME_DELAY_KEY))
				{
					m_Wait = true;
					StartCoroutine(WaitBetweenDialogues(1f));
				}
				else if (textAux.Equals(STEPS_WAREHOUSE_KEY))
				{
					m_Wait = true;
					MonoSingleton<AudioManager>.Instance.PlayStepsWarehouse();
					StartCoroutine(WaitBetweenDialogues(0f));
				}
				else if (textAux.Equals(STOP_STEPS_WAREHOUSE_KEY))
				{
					m_Wait = true;
					MonoSingleton<AudioManager>.Instance.StopStepsWarehouse();
					StartCoroutine(WaitBetweenDialogues(0f));
				}
				else if (textAux.Equals(POLICE_SIREN_KEY))
				{
					m_Wait = true;
					StartCoroutine(MonoSingleton<AudioManager>.Instance.PlayPoliceSiren());
					StartCoroutine(WaitBetweenDialogues(0f));
				}
				else
				{
					// Si el texto es válido, mostramos el diálogo.
					if (textAux != LanguageManager.BAD_KEY)
					{
						m_NextText = textAux;
					}

					if (m_TargetDialogue != -1)
					{
						m_SecondClick = false;

						StartCoroutine(NewDialogue(m_NumText));
					}
				}
			} // Cerramos el diálogo anterior.
			else if (!m_QuitDialogueActive)
			{
				StartCoroutine(QuitDialogue());
			}
		}
		else
		{
			m_SecondClick = true;
		}
	}

	/// <summary>
	/// Método encargado de parar el tiempo entre diálogos.
	/// </summary>
	/// <param name="time">Cantidad de tiempo que debemos esperar.</param>
	/// <returns></returns>
	public IEnumerator WaitBetweenDialogues(float time)
	{
		yield return new WaitForSeconds(time);
		m_Wait = false;
		m_NumText++;
		m_DialogueActive = false;
		m_QuitDialogueActive = false;
		m_TargetDialogue = -1;

		NextDialogue();
	}

	/// <summary>
	/// Método encargado de mostrar el diálogo actual.
	/// </summary>
	/// <param name="num">Parámetro para saber qué imagen y que texto debemos cargar.</param>
	/// <returns></returns>
	IEnumerator NewDialogue(int num)
	{
		m_DialogueActive = true;

		Image imgDialogue = m_ImagesDialogue[m_TargetDialogue];
		Text txtDialogue = m_TextDialogue[m_TargetDialogue];

		//Añadimos el texto al diálogo.
		txtDialogue.text = m_NextText;

		//Se redimensiona la imagen en función del texto.
		DialogueManager.ResizeImage(txtDialogue, imgDialogue, false);

		yield return StartCoroutine(FadeDialogue(true, imgDialogue, txtDialogue, m_TargetDialogue));

		// Text speed == normal
		if (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex == 0)
		{
			//Tiempo que estarán todos los diálogos abiertos (1 segundo aprox. por palabras).
			yield return new WaitForSeconds(0.05f * txtDialogue.text.Length + 1f);

			//Cerramos los diálogos en caso quede uno solo.
			if (m_NumText == num)
			{
				while (!m_TextCanDisappear)
				{
					yield return null;
				}

				StartCoroutine(QuitDialogue());
			}
		}
	}

	/// <summary>
	/// Método encargado de cerrar los textos e imágenes de los diálogos.
	/// </summary>
	/// <returns></returns>
	IEnumerator QuitDialogue()
	{
		if (m_TextCanDisappear)
		{
			m_QuitDialogueActive = true;
			m_NumText++;

			if (m_TargetDialogue != -1)
			{
				Image imgDialogue = m_ImagesDialogue[m_TargetDialogue];
				Text txtDialogue = m_TextDialogue[m_TargetDialogue];

				// Quitamos el diálogo
				yield return StartCoroutine(FadeDialogue(false, imgDialogue, txtDialogue));
			}

			// Marcamos el diálogo anterior como cerrado, y repetimos proceso
			m_DialogueActive = false;
			m_QuitDialogueActive = false;
			m_TargetDialogue = -1;

			NextDialogue();
		}
	}

	/// <summary>
	/// Salta los diálogos que quedan a petición del jugador y sale del almacén.
	/// </summary>
	public void SkipDialogues()
	{
		if (m_FinishBlackFade && !m_Pause && !MonoSingleton<BlackFadeManager>.Instance.Pause)
		{
			StartCoroutine(SkipDialoguesCoroutine());
		}
	}

	/// <summary>
	/// Cierra el diálogo actual y sale del almacén.
	/// </summary>
	IEnumerator SkipDialoguesCoroutine()
	{
		m_SkipButton.SetActive(false);
		m_SecondClick = true;

		// Hacemos que si se da el caso de que en esta transición hayan más diálogos
		// de la última petición, estos no lleguen a mostrarse.
		while (!m_TextCanDisappear || m_QuitDialogueActive)
		{
			yield return null;
		}

		yield return StartCoroutine(QuitDialogue());

		ExitWarehouse();
	}

	/// <summary>
	/// Evento encargado de mostrar o hace desaparecer los textos y las imágenes.
	/// </summary>
	/// <param name="fadeIn">Variable para saber si aparece (true) o desaparece (false).</param>
	/// <param name="image">Imagen a aparecer o desaparecer.</param>
	/// <param name="text">Texto a escribir o escribir.</param>
	/// <returns></returns>
	IEnumerator FadeDialogue(bool fadeIn, Image image, Text text, int m_TargetDialogue = -1)
	{
		while (m_FadeActive)
		{
			yield return null;
		}

		m_FadeActive = true;

		float time = 0f;
		string textAux = string.Empty;

		if (fadeIn)
		{
			m_TextCanDisappear = false;
			textAux = text.text;
			text.text = string.Empty;
		}

		// Fade in/out the dialogue
		while (time < TIME_FADE)
		{
			time += Time.deltaTime;

			if (m_SecondClick && fadeIn)
				time = TIME_FADE;

			float alpha = fadeIn
				? (time / TIME_FADE) // To appear
				: (1f - (time / TIME_FADE)); // To disappear

			Color colorAux = image.color;
			colorAux.a = alpha;
			image.color = colorAux;

			colorAux = text.color;
			colorAux.a = alpha;
			text.color = colorAux;

			yield return null;
		}

		// Sonido que se escuchara.
		AudioManager.Conversation voice = AudioManager.Conversation.WARREN;

		switch (m_TargetDialogue)
		{
			case (int)characters.WARREN:
				voice = AudioManager.Conversation.WARREN;
				break;

			case (int)characters.VINNIE:
				voice = AudioManager.Conversation.MALE_2;
				break;

			case (int)characters.GOON1:
				voice = AudioManager.Conversation.MALE_1;
				break;

			case (int)characters.GOON2:
				voice = AudioManager.Conversation.MALE_2;
				break;

			case (int)characters.GOON3:
				voice = AudioManager.Conversation.MALE_1;
				break;

			case (int)characters.TORRES:
				voice = AudioManager.Conversation.MALE_0;
				break;
		}

		// Show the letters of the text
		if (fadeIn)
		{
			if (m_TargetDialogue == -1)
				Debug.LogError("Character not defined");

			// Text animator
			if (m_AnimatorLips[m_TargetDialogue] != null)
				m_AnimatorLips[m_TargetDialogue].SetBool("speak", true);
		}

		if (fadeIn)
		{
			for (int i = 0; i < textAux.Length; i++)
			{
				// Escribimos la letra siguiente si el jugador no ha hecho click.
				if (!m_SecondClick)
				{
					text.text += textAux[i];

					// Para cualquier tipo de caracter/signo que no sea parte de la palabra no sonara el sonido de letra
					if ((textAux[i] != ' ') && (textAux[i] != '.') && (textAux[i] != ',') && (textAux[i] != '\n') && (textAux[i] != ':') && (textAux[i] != ';') && (textAux[i] != '?')
						 && (textAux[i] != '¿') && (textAux[i] != '!') && (textAux[i] != '¡') && (textAux[i] != '"') && (textAux[i] != '\''))
					{
						MonoSingleton<AudioManager>.Instance.PlayConversation(voice);
					}
				}
				else // En caso el jugador haga click, escribimos el texto completo.
				{
					text.text = textAux;
					break;
				}

				yield return new WaitForSeconds(0.01f);
			}

			// Text animator
			if (m_AnimatorLips[m_TargetDialogue] != null)
				m_AnimatorLips[m_TargetDialogue].SetBool("speak", false);

			m_SecondClick = true;
			m_TextCanDisappear = true;
		}

		m_FadeActive = false;
	}

	#endregion

	#region Pause

	/// <summary>
	/// Método encargado de gestionar el enfriamiento entre pulsaciones.
	/// </summary>
	IEnumerator WaitCooldown()
	{
		m_Cooldown = true;

		//Guardamos el tiempo actual cuando entramos en la corrutina.
		float start = Time.realtimeSinceStartup;

		//Se usa el tiempo real para que funcione aunque el juego esté pausado.
		while (Time.realtimeSinceStartup < start + TIME_FADE)
		{
			yield return null;
		}

		m_Cooldown = false;
	}

	public void ChangePauseState()
	{
		//Si está pausado, volvemos a la escena.
		if (m_Pause)
		{
			Time.timeScale = 1f;
			m_CanvasPause.gameObject.SetActive(false);
			m_Pause = false;
		}
		//Si no está pausado, pausamos.
		else if (!m_Pause)
		{
			Time.timeScale = 0f;
			m_CanvasPause.gameObject.SetActive(true);
			m_Pause = true;
		}
	}

	public void ReturnToMainMenu()
	{
		// Paramos el ambiente y los pasos, y apagamos la sirena.
		MonoSingleton<AudioManager>.Instance.FinishWharehouse();
		MonoSingleton<LevelManager>.Instance.GoToMainMenu();
	}

	#endregion
}
