using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clase que gestiona la escena de las torturas.
/// </summary>
public class TortureManager: MonoSingleton<TortureManager>
{
	/// <summary>
	/// Gestiona el instante en el que se limpia la información de un sonido.
	/// </summary>
	public const float TIME_NONE = 0.2f;

	/// <summary>
	/// Gestiona el instante en el que se pasa al punto en que se enciende la luz azul.
	/// </summary>
	public const float TIME_LOW_INTENSITY = 1.5f;

	/// <summary>
	/// Gestiona el instante en el que se pasa al punto en que se enciende la luz naranja.
	/// </summary>
	public const float TIME_MEDIUM_INTENSITY = 2.5f;

	/// <summary>
	/// Gestiona el instante en el que se pasa al punto en que se enciende la luz amarilla.
	/// </summary>
	public const float TIME_HIGH_INTENSITY = 4f;

	/// <summary>
	/// Gestiona el instante en el que se pasa al punto en que se muere.
	/// </summary>
	public const float TIME_DEAD = 7f;

	/// <summary>
	/// Prefix of every dialogue key and the name of the timeline event.
	/// </summary>
	private const string TORTURE = "TORTURE";

	/// <summary>
	/// Información del texto del botón de las clamps activadas.
	/// </summary>
	private const string ACTIVE_CLAMPS_KEY = "ACTIVE_CLAMPS";


	/// <summary>
	/// Indica los movimientos de los labios de cada personaje mientras habla.
	/// </summary>
	public Animator[] m_AnimatorLips;

	/// <summary>
	/// Indica el animator de Vinnie.
	/// </summary>
	public Animator m_Vinnie;

	/// <summary>
	/// Indica el animator del Victim.
	/// </summary>
	public Animator m_Victim;

	/// <summary>
	/// Indica el animator del botón de la tortura.
	/// </summary>
	public Animator m_Button;

	/// <summary>
	/// Muestra las imágenes de los diálogos la primera sección del proceso de la tortura.
	/// </summary>
	public Image[] m_ImagesDialogue;

	/// <summary>
	/// Muestra los textos de los diálogos la primera sección del proceso de la tortura.
	/// </summary>
	public Text[] m_TextDialogue;

	/// <summary>
	/// Canvas de la escena cuando la pantalla está en pausa.
	/// </summary>
	public Canvas m_CanvasPause;


	//Controla que tipo de daño es causado.
	private int m_CountDamage = 0;

	//Controla el número de señales que se mandan al torturado a través del click.
	private int m_CountTorture = 0;

	//Controla durante cuánto tiempo se presiona el mouse.
	private float m_TimePressed = 0;

	//Controla si se está presionando o no el mouse.
	private bool m_IsPressed = false;

	//Controla si se puede torturar o no.
	private bool m_CanTorture = false;

	//Indica si se está haciendo hover sobre al botón que activa el proceso.
	private bool m_IsOverButton = false;

	//Indica los estados de pausa activo o inactivo.
	private bool m_Pause = false;

	//Indica el estado del fade en escenas con una transición en negro.
	private bool m_FinishBlackFade = false;

	//Indica a qué dolor corresponde la secuencia.
	private int m_Intensity = 0;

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

	//Indica el estado de la animación actual.
	private eAnimationTorture m_CurrentAnimationTorture = eAnimationTorture.NONE;

	//Indica si es o no el segundo click.
	private bool m_SecondClick = true;

	//Indica el conector que le corresponde al diálogo.
	private int m_TargetDialogue = -1;

	//Indica si puede desaparecer el texto.
	private bool m_TextCanDisappear = true;

	//Indica el rectángulo de la tortura.
	public SpriteRenderer m_ImagePadTorture;

	//Indica el botón de skip del texto.
	public GameObject m_SkipButton;

	//Indica si el fade del texto está activo
	private bool m_FadeActive;

	/// <summary>
	/// Indica que personajes son los que intervienen de alguna forma en la escena de diálogos.
	/// </summary>
	public enum characters
	{
		/// <summary>
		/// Order matters: the index selects the dialogue arrays, the name is the key suffix, and
		/// COUNT bounds the lookup.
		/// </summary>
		WARREN,
		VICTIM,
		VINNIE_SIT,
		GOON3,
		COUNT
	}

	/// <summary>
	/// Indica los posibles estados de la animación en la tortura.
	/// </summary>
	enum eAnimationTorture
	{
		START,
		LOW,
		MEDIUM,
		HIGH,
		DEAD,
		NONE
	}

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

	// Use this for initialization
	void Start()
	{
		//Ocultamos los textos y las imágenes de los diálogos.
		for (int i = 0; i < m_ImagesDialogue.Length; i++)
		{
			// Bubbles start fully transparent; FadeDialogue raises alpha when a line is shown.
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

		//Reproducimos la música de fondo
		AudioManager.Instance.LoadNewSong(AudioManager.Music.CINEMATIC_TORTURE);
		AudioManager.Instance.PlayMusic(false);
		AudioManager.Instance.PlayCry();
	}

	// Update is called once per frame
	void Update()
	{
		// Input is ignored until the black fade ends and for TIME_NONE after each ESC or space
		// press.
		if (!m_Cooldown && m_FinishBlackFade && !BlackFadeManager.Instance.Pause)
		{
			// Si pulsamos el ESC.
			if (InputHandlerManager.Instance.GetInputAction(InputHandlerManager.eAction.ESC))
			{
				StartCoroutine(WaitCooldown());
				ChangePauseState();
			}

			//Si pulsamos la barra espaciadora.
			else if (InputHandlerManager.Instance.GetInputAction(InputHandlerManager.eAction.SKIP_DIALOGUES) && !m_Pause && !m_CanTorture)
			{
				// Space advances dialogue only while no press is possible.
				StartCoroutine(WaitCooldown());
				NextDialogue(false);
			}

			//Si pulsamos skip.
			else if (m_SkipButton.activeSelf && InputHandlerManager.Instance.GetInputAction(InputHandlerManager.eAction.SKIP))
			{
				SkipDialogues();
			}
		}

		//Cuando se puede torturar y no está en pausa.
		if (m_CanTorture && !m_Pause)
		{
			//Corroboramos que el click lo esté haciendo sobre el botón de tortura.
			bool aux = false;
			// Any 2D collider hit at the cursor position is treated as the torture pad.
			Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			//Si se está haciendo click sobre el botón.
			if (Physics2D.Raycast(pos, pos, 0f).collider)
			{
				//Si se está pulsando.
				if (Input.GetMouseButton(0))
				{
					// Accumulates only while held over the pad; the press edge below resets it to
					// 0.
					m_TimePressed += Time.deltaTime;
					aux = true;
				}

				//Si no se está pulsando, cambiamos la animación del botón.
				else if (!m_IsOverButton)
				{
					m_IsOverButton = true;
					m_Button.SetBool("over", true);
				}
			}

			//Si no se toca el botón.
			else if (m_IsOverButton)
			{
				m_IsOverButton = false;
				m_Button.SetBool("over", false);
			}

			//Si se ha cambiado el estado.
			if (aux != m_IsPressed)
			{
				// aux is true only while the mouse is held over a collider, so sliding off the pad
				// while holding counts as a release, just like letting go.
				if (aux)
				{
					m_IsPressed = true;

					//Se marca un intento de torturar.
					m_CountTorture++;

					//Se reinicia el tiempo.
					m_TimePressed = 0;

					//Se activa la clamp.
					AudioManager.Instance.ActiveElectricChair();

					//Paramos los gritos.
					AudioManager.Instance.StopCry();

					//Cambiamos la anim del botón y del personaje.
					m_Button.SetBool("over", false);
					m_Button.SetBool("press", true);
					m_Victim.SetBool("torture", true);
					m_Victim.SetTrigger("change");
					m_Victim.SetTrigger("changeSpeak");
				}

				//Le quitamos la clamp.
				else
				{
					//Variable bool para salir en caso exista la muerte.
					bool inDead = false;

					//Al soltar, todas las animaciones del personaje se deben reiniciar
					//a su estado por defecto.
					ToRestState();

					//Quitamos la clamp.
					AudioManager.Instance.DeactiveElectricChair();

					// Damos la posibilidad al jugador de saltar los diálogos.
					m_SkipButton.SetActive(true);

					//Se calcula el daño infligido.
					if (m_TimePressed < TIME_NONE)
					{
						//Si no ha sufrido daño, no se cuenta el intento.
						m_CountTorture--;

						//Cambiamos el diálogo para Warren pidiendo disculpas.
						m_NumText = 100;
						// ToRestState has already reset m_NumText to 0, so setting 100 here has to
						// come after it or the advice lines would not be found.
						NextDialogue(true);
					}
					else if (m_TimePressed < TIME_LOW_INTENSITY)
					{
						// Release bands: under 0.2 s adds nothing and the attempt is undone, under
						// 1.5 s adds 1, under 2.5 s adds 2, under 4 s adds 3, and 4 s or more
						// kills. A 2 s hold adds 2.
						m_CountDamage++;
						m_Intensity = 0;

						Debug.Log("Intensidad baja");
					}
					else if (m_TimePressed < TIME_MEDIUM_INTENSITY)
					{
						m_CountDamage += 2;
						m_Intensity = 1;
						Debug.Log("Intensidad media");
					}
					else if (m_TimePressed < TIME_HIGH_INTENSITY)
					{
						m_CountDamage += 3;
						m_Intensity = 2;
						Debug.Log("Intensidad alta");
					}
					else
					{
						//Si llega a morir, no se cuentan más intentos.
						inDead = true;
						IsDead();
						Debug.Log("Muerte");
					}

					//Si no muere la victima.
					if (!inDead)
					{
						AudioManager.Instance.PlayCry();

						ChangeAnimationRest();

						//Cuando se satisface el daño requerido.
						//Tenemos diálogos con toda la versión, intensidad alta, baja, etc.
						if (m_TimePressed < TIME_NONE)
						{
							//El diálogo de disculpas de Warren ya se ha lanzado.
						}
						else if (m_CountTorture == 1)    //Solo un intento.
						{
							// On the first press damage equals the band value (1 to 3), so
							// intensity becomes 0, 1 or 2, the same value set in the band above.
							m_Intensity = m_CountDamage - 1;
							NextDialogue(false);
						}
						else if (m_CountTorture == 2)   //Si tiene 2 intentos.
						{
							//Si tiene más de 5 de nivel de daño, se explicará el por qué
						//de ese nivel de daño.
										if (m_CountDamage >= 6)
										{
											// After two counted presses damage ranges from 2 to 6;
											// only 3+3 reaches 6, and it kills before a third
											// press.
											IsDead();
										}

										else
										{
											//Todos los dolores que son màso menos dolorosos, son equivalentes a
											//dolor muy muy bajo, de forma que se resume el abanico de intensidades
											//en tres.

											switch (m_CountDamage)
											{
												// Sums 2 and 3 map to intensity 0, 4 to 1 and 5 to
												// 2, which selects the second attempt's lines.
												case 2:  //Dolor bajo.
												case 3:  //Dolor muy bajo.
													m_Intensity = 0;
													break;

												case 4:  //Dolor medio.
													m_Intensity = 1;
													break;

												case 5:  //Dolor alto.
													m_Intensity = 2;
													break;
											}

											NextDialogue(false);
										}
						}
						else if (m_CountTorture == 3)    //Si tiene 3 intentos.
						{
							//Método para explicar si tiene dolor bajo (1 pulsación) o si
							//da la versión del crimen (dolor alto).
							//Se supone que cuando llega aquí, es que ha llegado a dolor alto o ha producido la muerte.
							if (m_CountDamage < 2 * 3)   // Tiene 2 niveles de dolor
							{
								// m_CountDamage is the sum of three presses worth 1 to 3 each.
								// Exactly 6 (1+2+3 or 2+2+2) gives the confession, less fails, and
								// more kills.
								Fail();
							}
							else if (m_CountDamage == 2 * 3)   // Tiene 3 niveles de dolor
							{
								Confession();
							}
							else
							{
								IsDead();
							}
						}
					}
				}
			}

			//Si se sigue presionando, cambiamos la animación en caso alcance
			//cada nivel de dolor.
			else if (m_IsPressed)
			{
				// Triggers fire only when the hold crosses into a new band, not every frame.
				ChangeAnimationTorture();

				//Si mata al torturado nos salimos del método.
				if (m_TimePressed >= TIME_DEAD)
				{
					// Holding until TIME_DEAD kills without waiting for release. ToRestState
					// clears m_IsPressed, so the release branch never runs for this press.
					AudioManager.Instance.DeactiveElectricChair();

					// Damos la posibilidad al jugador de saltar los diálogos.
					m_SkipButton.SetActive(true);

					ToRestState();
					IsDead();

					return;
				}

			}
		}
	}

	/// <summary>
	/// Método encargado de gestionar los estados del Victim. 
	/// </summary>
	void ChangeAnimationRest()
	{
		// Returning to NONE lets the next press fire the START transition again.
		m_CurrentAnimationTorture = eAnimationTorture.NONE;

		//Llegados a este método, el animator del Victim siempre está en un estado rest.
		if (m_CountDamage == 0)
		{
			// restState by total damage: 0 gives 0, 1 gives 1, 2 to 3 give 2, 4 to 6 give 3, and 7
			// or more give 5.
			m_Victim.SetInteger("restState", 0);
		}
		else if (m_CountDamage <= 1)
		{
			m_Victim.SetInteger("restState", 1);
		}
		else if (m_CountDamage <= 3)
		{
			m_Victim.SetInteger("restState", 2);
		}
		else if (m_CountDamage <= 5)
		{
			m_Victim.SetInteger("restState", 3);
		}
		else if (m_CountDamage == 3 * 2)
		{
			m_Victim.SetInteger("restState", 3);
		}
		else
		{
			m_Victim.SetInteger("restState", 5);
		}
	}

	/// <summary>
	/// Maps hold time to tortureState 0 to 4 with the same bands as the release damage. From
	/// TIME_DEAD on nothing is set here, because Update ends the press.
	/// </summary>
	void ChangeAnimationTorture()
	{
		if (m_TimePressed < TIME_NONE)
		{
			if (m_CurrentAnimationTorture != eAnimationTorture.START)
			{
				m_Victim.SetInteger("tortureState", 0);
				m_CurrentAnimationTorture = eAnimationTorture.START;
				m_Victim.SetTrigger("change");
				m_Victim.SetTrigger("changeSpeak");
			}
		}
		else if (m_TimePressed < TIME_LOW_INTENSITY)
		{
			if (m_CurrentAnimationTorture != eAnimationTorture.LOW)
			{
				m_Victim.SetInteger("tortureState", 1);
				m_CurrentAnimationTorture = eAnimationTorture.LOW;
				m_Victim.SetTrigger("change");
				m_Victim.SetTrigger("changeSpeak");
			}
		}
		else if (m_TimePressed < TIME_MEDIUM_INTENSITY)
		{
			if (m_CurrentAnimationTorture != eAnimationTorture.MEDIUM)
			{
				m_Victim.SetInteger("tortureState", 2);
				m_CurrentAnimationTorture = eAnimationTorture.MEDIUM;
				m_Victim.SetTrigger("change");
				m_Victim.SetTrigger("changeSpeak");
			}
		}
		else if (m_TimePressed < TIME_HIGH_INTENSITY)
		{
			if (m_CurrentAnimationTorture != eAnimationTorture.HIGH)
			{
				m_Victim.SetInteger("tortureState", 3);
				m_CurrentAnimationTorture = eAnimationTorture.HIGH;
				m_Victim.SetTrigger("change");
				m_Victim.SetTrigger("changeSpeak");
			}
		}
		else if (m_TimePressed < TIME_DEAD)
		{
			if (m_CurrentAnimationTorture != eAnimationTorture.DEAD)
			{
				m_Victim.SetInteger("tortureState", 4);
				m_CurrentAnimationTorture = eAnimationTorture.DEAD;
				m_Victim.SetTrigger("change");
				m_Victim.SetTrigger("changeSpeak");
			}
		}
	}

	/// <summary>
	/// Método encargado de gestionar la muerte del Victim.
	/// </summary>
	void IsDead()
	{
		//Se marca que ya no se puede seguir torturando.
		m_CanTorture = false;

		//Marcamos que no se puede volver a torturar.
		m_ImagePadTorture.sprite = null;

		// El jugador ha muerto a la víctima. Ni por tanto sabrá
		// la confesión, ni toda la historia, por tanto ni habrá conseguido
		// el trofeo de confesión, ni tampoco finalizará las torturas.
		m_CountTorture = 3;

		// Marcar que ha llegado al último nivel de tortura.
		m_Intensity = 2;

		// El personaje está muerto, por tanto deja de gritar.
		AudioManager.Instance.StopCry();

		//Reproducimos la animación de la muerte.
		m_Victim.SetInteger("restState", 5);

		// Nos anotamos donde debemos ir en el timeLine.
		TimeLine newEvent = new TimeLine();
		newEvent.EventName = TORTURE;
		newEvent.Action = CustomerState.Action.COUNT;
		// The timeline records BAD for a death, GOOD for a confession and NULL for a fail.
		newEvent.Choice = LevelManager.eChoice.BAD;
		StatManager.Instance.SessionStats.TimeLineEvents.Add(newEvent);

		// Gains the gave him the deluxe treatment (1000% death in the chair) trophy
		TrophyManager.Instance.GainTrophy(TrophyManager.eTrophy.KILL_THE_MOLE);

		// With the count forced to 3 and intensity 2, death lines are looked up under
		// "TORTURE_3_2_".
		NextDialogue(false);
	}

	/// <summary>
	/// Método encargado de gestionar la confesión de la víctima tras alcanzar el daño exacto.
	/// </summary>
	void Confession()
	{
		//Se marca que ya no se puede seguir torturando.
		m_CanTorture = false;

		//Marcamos que no se puede volver a torturar.
		m_ImagePadTorture.sprite = null;

		// Marcar que la víctima confiesa.
		m_Intensity = 1;

		// Nos anotamos donde debemos ir en el timeLine.
		TimeLine newEvent = new TimeLine();
		newEvent.EventName = TORTURE;
		newEvent.Action = CustomerState.Action.COUNT;
		newEvent.Choice = LevelManager.eChoice.GOOD;
		StatManager.Instance.SessionStats.TimeLineEvents.Add(newEvent);

		// Gains the right thing to do trophy
		TrophyManager.Instance.GainTrophy(TrophyManager.eTrophy.CONFESS);

		// Confession lines are looked up under "TORTURE_3_1_", and reaching the end of them leads
		// to the summary.
		NextDialogue(false);
	}

	/// <summary>
	/// Método encargado de gestionar el fracaso al llegar al máximo de torturas sin suficiente daño.
	/// </summary>
	void Fail()
	{
		//Se marca que ya no se puede seguir torturando.
		m_CanTorture = false;

		// Marcar que la víctima no dice nada.
		m_Intensity = 0;

		//Marcamos que no se puede volver a torturar.
		m_ImagePadTorture.sprite = null;

		// Nos anotamos donde debemos ir en el timeLine.
		TimeLine newEvent = new TimeLine();
		newEvent.EventName = TORTURE;
		newEvent.Action = CustomerState.Action.COUNT;
		newEvent.Choice = LevelManager.eChoice.NULL;
		StatManager.Instance.SessionStats.TimeLineEvents.Add(newEvent);

		// Fail lines are looked up under "TORTURE_3_0_".
		NextDialogue(false);
	}

	/// <summary>
	/// Método que devuelve el texto correspondiente al próximo diálogo.
	/// </summary>
	/// <returns></returns>
	string GetText(bool isAdvice = false)
	{
		//En caso no exista el texto, contendrá el mensaje de Warren para el próximo texto.
		string textAux = LanguageManager.BAD_KEY;
		string changeDialogue;

		// Indicarle character dependiendo de la intencidad, si sigue torturando y
		// qué textAux (m_NumText) está utilizando.
		if (isAdvice)
			changeDialogue = TORTURE + "_" + m_NumText + "_";
		else
			changeDialogue = TORTURE + "_" + m_CountTorture + "_" + m_Intensity + "_" + m_NumText + "_";

		string key;
		string returnedText;
		for (int i = 0; i < (int)characters.COUNT; i++)
		{
			key = changeDialogue + (characters)i;
			returnedText = LanguageManager.Instance.GetText(key);

			if (!returnedText.Contains(LanguageManager.BAD_KEY))
			{
				textAux = returnedText;
				m_TargetDialogue = i;
				break;
			}
		}

		//Si termina el texto de esta parte de la tortura, pasaremos al siguiente estado.
		if (textAux.Contains(LanguageManager.BAD_KEY))
		{
			//Pasamos a la siguiente tortura en caso no haya terminado el numero de intentos
			//de la primera parte.

			if (m_CountTorture == 3)
			{
				AudioManager.Instance.StopCry();

				LoadManager.Instance.GoToScene(LoadManager.eScene.SUMMARY, true);
			}
			else
			{
				m_CanTorture = true;
			}

			// Quitamos el botón de saltar los diálogos.
			m_SkipButton.SetActive(false);
		}

		return textAux;
	}

	/// <summary>
	/// Método encargado de saltar a los siguientes ciclos dentro de la secuencia de la tortura.
	/// </summary>
	public void NextDialogue(bool isAdvice = false)
	{
		// Si es el segundo click. Puede estar a true en caso:
		// - No haya skip disponible (Solo queda 1 frase y se ha saltado durante su transición).
		// - El jugador ha hecho click en el botón.
		// Además nos aseguramos de que podemos interaccionar con la tortura y/o los diálogos.
		if (m_SecondClick && !m_Wait && (m_SkipButton.activeSelf || m_CanTorture))
		{
			// Si no hay ninguno activo. Sacará los textos/ponchará hacerlos salir. Sino,
			// los cerrará para cargar más y/o continuar con la tortura.
			if (!m_DialogueActive)
			{
				string textAux = GetText(isAdvice);

				// Se contemplan los casos de retardo de los textos y el llamado a Vinnie.
				if (textAux.Contains("TIME_DELAY_"))
				{
					// Some localized entries are commands, not text: a TIME_DELAY_ entry pauses 1
					// s, SHOOT_TORTURE plays the shot and ACTIVE_CLAMPS enables the pad button.
					// Each then moves on without showing a bubble.
					m_Wait = true;
					StartCoroutine(WaitBetweenDialogues(1f));
				}
				else if (textAux.Equals("SHOOT_TORTURE"))
				{
					StartCoroutine(ShootTortured());
				}
				else if (textAux.Equals(ACTIVE_CLAMPS_KEY))
				{
					m_Wait = true;
					m_Button.SetBool("active", true);
					StartCoroutine(WaitBetweenDialogues(0.5f));
				}
				else
				{
					// Si el texto es válido, mostramos el diálogo.
					if (textAux != LanguageManager.BAD_KEY)
					{
						m_NextText = textAux;
					}

					// -1 means no character had the key, so no bubble opens; GetText has already
					// ended this part of the dialogue.
					if (m_TargetDialogue != -1)
					{
						// Stays false until FadeDialogue finishes typing, so an early second call
						// completes the line instead of skipping it.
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
			// A call while a line is still typing only sets m_SecondClick. FadeDialogue reads it
			// to show the whole line at once, and the following call closes the line.
			m_SecondClick = true;
		}
	}

	/// <summary>
	/// Método encargado de parar el tiempo entre diálogos de Warren.
	/// </summary>
	/// <param name="time">Cantidad de tiempo que debemos esperar.</param>
	/// <returns></returns>
	public IEnumerator WaitBetweenDialogues(float time)
	{
		yield return new WaitForSeconds(time);
		m_Wait = false;
		// Steps past the command line itself and clears the dialogue state as QuitDialogue does,
		// then asks for the next line.
		m_NumText++;
		m_DialogueActive = false;
		m_QuitDialogueActive = false;
		m_TargetDialogue = -1;

		NextDialogue(false);
	}

	/// <summary>
	/// Método encargado de gestionar el final del "espíritu" del Victim.
	/// </summary>
	/// <returns></returns>
	IEnumerator ShootTortured()
	{
		m_Wait = true;

		// Animación de Vinnie del disparo.
		m_Vinnie.SetTrigger("shoot");
		yield return new WaitForSeconds(0.8333f);

		// Sonido de disparo
		AudioManager.Instance.PlayFX(AudioManager.FXSounds.SHOOT);

		// El disparo mata al victim, por tanto deja de gritar
		AudioManager.Instance.StopCry();

		// Animación de Victim cayendo trás ser disparado.
		m_Victim.SetBool("shoot", true);
		m_Victim.SetTrigger("change");

		StartCoroutine(WaitBetweenDialogues(0));
	}

	/// <summary>
	/// Método encargardo de mostrar, en este caso, los diálogos de la primera parte de la tortura.
	/// </summary>
	/// <param name="num">Parámetro para saber qué imagen y que texto debemos cargar.</param>
	/// <returns></returns>
	IEnumerator NewDialogue(int num)
	{
		m_DialogueActive = true;

		// m_TargetDialogue was set by GetText and must be a valid index here.
		Image imgDialogue = m_ImagesDialogue[m_TargetDialogue];
		Text txtDialogue = m_TextDialogue[m_TargetDialogue];

		//Añadimos el texto al diálogo.
		txtDialogue.text = m_NextText;

		//Se redimensiona la imagen en función del texto.
		DialogueManager.ResizeImage(txtDialogue, imgDialogue, false);

		yield return StartCoroutine(FadeDialogue(true, imgDialogue, txtDialogue, m_TargetDialogue));

		// Text speed == normal
		if (SaveLoadData.Instance.SavedGame.Options.m_TextModeIndex == 0)
		{
			//Tiempo que estarán todos los diálogos abiertos (1 segundo aprox. por palabras).
			yield return new WaitForSeconds(0.05f * txtDialogue.text.Length + 1f);

			//Cerramos los diálogos en caso quede uno solo.
			if (m_NumText == num)
			{
				// Reached after a reading wait of 0.05 s per character plus 1 s, so 40 characters
				// wait 3 s. The line closes itself only if m_NumText still matches it, and only
				// after typing ends.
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
		// Does nothing while a line is still typing, so a close requested too early is dropped.
		if (m_TextCanDisappear)
		{
			m_QuitDialogueActive = true;
			// Each close moves the dialogue one line forward.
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

			// Chains into the next line. The gate in NextDialogue stops the chain once skip is
			// hidden and torture is not allowed.
			NextDialogue(false);
		}
	}

	/// <summary>
	/// Fade para hacer desaparecer o aparecer los diálogos de la primera parte del juego a petición del jugador.
	/// </summary>
	public void SkipDialogues()
	{
		if (m_FinishBlackFade && !m_Pause && !BlackFadeManager.Instance.Pause)
		{
			StartCoroutine(SkipDialoguesCoroutine());
		}
	}

	/// <summary>
	/// Fade para hacer desaparecer o aparecer los diálogos de la primera parte del juego a petición del jugador.
	/// </summary>
	IEnumerator SkipDialoguesCoroutine()
	{
		// Hiding the skip button first closes the gate in NextDialogue, so the close below opens
		// no further line.
		m_SkipButton.SetActive(false);
		m_SecondClick = true;

		// Hacemos que si se da el caso de que en esta transición hayan más diálogos
		// de la última petición, estos no lleguen a mostrarse.

		while (!m_TextCanDisappear || m_QuitDialogueActive)
		{
			yield return null;
		}

		yield return StartCoroutine(QuitDialogue());

		// Si por casualidad, se ha skipeado la segunda parte de la animación
		// del botón de Vinnie, la activamos ya.
		if (m_Button.GetBool("active") == false)
		{
			// A skip can jump past the ACTIVE_CLAMPS command, so the pad button is enabled here in
			// that case.
			m_Button.SetBool("active", true);
		}

		// If end in crime has ended
		if (m_CountTorture == 3)
		{
			AudioManager.Instance.StopCry();

			LoadManager.Instance.GoToScene(LoadManager.eScene.SUMMARY, true);
		}
		else // Else puede seguir con la tortura
		{
			m_CanTorture = true;
		}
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
		// Fades run one at a time; a later one waits here until the running one clears
		// m_FadeActive.
		while (m_FadeActive)
		{
			yield return null;
		}

		m_FadeActive = true;

		float time = 0f;
		string textAux = string.Empty;


		if (fadeIn)
		{
			// Blocks QuitDialogue and the auto-close until typing has finished.
			m_TextCanDisappear = false;
			textAux = text.text;
			text.text = string.Empty;
		}

		// Fade in/out the dialogue
		while (time < TIME_NONE)
		{
			// Alpha runs over TIME_NONE (0.2 s). A second click during a fade-in jumps straight to
			// full opacity.
			time += Time.deltaTime;

			if (m_SecondClick && fadeIn)
				time = TIME_NONE;

			float alpha = fadeIn
				? (time / TIME_NONE) // To appear
				: (1f - (time / TIME_NONE)); // To disappear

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

		// The parameter, not the field, picks the voice. A fade-out passes -1 and keeps the WARREN
		// default, which it never uses because only fade-ins type.
		switch (m_TargetDialogue)
		{
			case (int)characters.WARREN:
				voice = AudioManager.Conversation.WARREN;
				break;

			case (int)characters.VICTIM:
				voice = AudioManager.Conversation.MALE_1;
				break;

			case (int)characters.VINNIE_SIT:
				voice = AudioManager.Conversation.MALE_2;
				break;

			case (int)characters.GOON3:
				voice = AudioManager.Conversation.MALE_1;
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
			// Types one character every 0.01 s and plays a voice blip for letters only. A second
			// click writes the rest at once.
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
						AudioManager.Instance.PlayConversation(voice);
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

			// Set back to true so the next NextDialogue call closes this line.
			m_SecondClick = true;
			m_TextCanDisappear = true;
		}

		m_FadeActive = false;
	}

	/// <summary>
	/// Método encargado de devolver todas las animaciones a su estado por defecto.
	/// </summary>
	void ToRestState()
	{
		//Ponemos el texto a 0.
		m_NumText = 0;

		//Si deja de torturar ya no podrá volverlo a hacer.
		m_CanTorture = false;

		//Anulamos la pulsación del botón.
		m_IsPressed = false;

		//Marcamos que no se puede volver a torturar.
		m_ImagePadTorture.sprite = null;

		//Animaciones del botón.
		m_Button.SetBool("press", false);

		//Animaciones de la victima.
		m_Victim.SetBool("torture", false);
		m_Victim.SetTrigger("change");
		m_Victim.SetTrigger("changeSpeak");
	}

	/// <summary>
	/// Método encargado de gestionar el enfriamiento entre pulsaciones.
	/// </summary>
	IEnumerator WaitCooldown()
	{
		// Runs on real time, so the debounce still ends while the game is paused.
		m_Cooldown = true;

		//Guardamos el tiempo actual cuando entramos en la corrutina.
		float start = Time.realtimeSinceStartup;

		//Bucle que se ejecutará mientras el tiempo actual sea menor al tiempo inicial + TIME_NONE.
		//Se usa el tiempo real para que funcione aunque el juego esté pausado.
		while (Time.realtimeSinceStartup < start + TIME_NONE)
		{
			yield return null;
		}

		m_Cooldown = false;
	}

	/// <summary>
	/// With timeScale at 0 the deltaTime-based fades, the WaitForSeconds delays and the hold timer
	/// all stand still until resumed.
	/// </summary>
	public void ChangePauseState()
	{
		//Si está pausado, volvemos a la escena.
		if (m_Pause)
		{
			Time.timeScale = 1f;
			AudioManager.Instance.PauseSoundTorture(true);
			m_CanvasPause.gameObject.SetActive(false);
			m_Pause = false;
		}
		//Si no está pausado, pausamos.
		else if (!m_Pause)
		{
			Time.timeScale = 0f;
			AudioManager.Instance.PauseSoundTorture(false);
			m_CanvasPause.gameObject.SetActive(true);
			m_Pause = true;
		}
	}

	public void ReturnToMainMenu()
	{
		AudioManager.Instance.DeactiveElectricChair();
		AudioManager.Instance.StopCry();
		LevelManager.Instance.GoToMainMenu();
	}
}
