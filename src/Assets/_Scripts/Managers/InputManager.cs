/*----Ремінісценція----
 * using libreria
 * DECLARACION CLASE INPUTMANAGER
 * 	DECLARACION VARIABLES
 * 	SOBRECARGA METODO START PARA INICIALIZACION
 * 	METODO LATEUPDATE PARA GESTIONAR PULSADO BOTONES ATAJOS TECLADO:ENTRAR,HABLAR E ÍR AL CLIPBOARD
 * 	SOBRECARGA METODO UPDATE
 * 		SE GESTIONA LO QUE SUCEDE AL HACER CLICK CON EL RATON EN NINGUN CONTEXTO(PULSADO MOUSE BUTTON 0)
 *  FUNCION UPDATE CONTROLLER MOVE PARA MOVERTE SI TIENES UN MANDO
 *  FUNCION SELECT CUSTOMER PARA MIRAR SI HAS SELECCIONADO A UN CUSTOMER SIN ESTAR EN CONTEXTO DE CAMARAS ANCHAS
 *  FUNCION UNSELECT PARA DESELECCIONAR A UN CUSTOMER SELECCIONADO ANTERIORMENTE
 *	FUNCION CANVAS ENTER PARA EJECUTAR EL ENTER DEL BOTON DISCO
 *	FUNCION CAVAS ASK DOC PARA EJECUTAR LA PREGUNTA DEL DOCUMENTO DEL CUSTOMER(PASAPORTE, DNI...)
 *	FUNCION CANVAS MEDIIATE PARA EJECUTAR EL BOTON DE MEDIAR DIAGOLOS
 *	FUNCION CANVAS HIT PARA EJECUTAR CUALQUIER ACCION DEL CUSTOMER QUE NO SEA ENTER O DOCS(BESAR,CHOCAR...)
 *	ACTIVE CLIPBOARD QUE ACTIVA EL CLIPBOARD
 *	FUNCION GO TO PRICIPAL QUE LLEVA DEL CLIBOARD AL MENU PRINCIPAL DEL CLIPBOARD
 *	FUNCION GO TO LIST VIPS QUE LLEVA DEL CLIPBOARD A LA LISTA DE VIPS
 *	FUNCION COOLDOWN rESETEAR COOLDOWN PARA CLICARIOS
 *	METODO OPTION SELECTION ELECCION OPCION EN EL MENU FIANAL(responde antes o despues)
 *	METODO CHECKDATAID PARA COMPROBAR SI LOS DATOS DE LA IDENTIFICACION DEL CUSTOMER COINCIDEN REALMENTE
 *	METODO CHECKFLYER PARA COMPROBAR SIE L VOLANTE DE LOS VIPS ES FALSO O BUENO Y LO HA CONSEGUIDO ANTES
 *	METODO ENTER IN PAUSE ENTRAS EN PAUSA DESDE EL CLIPBOARD
 *	METODO EXIT PAUSE SIRVE PARA SALIRDE PAUSA EN EL CLIPBOARD
 *	METODO GO TO OPTIONS PARA IR A LAS OPCIONES DESDE EL CLIPBOARD
 *	METODO COME BACK PARA VOLVER A LA PAUSA DESDE LSA OPCIONES EN EL CLIPBOARD
 *	METODO LANGAGES PARA CAMBIAR EL IDIOMA DE TEXTOS DEL JUEGO EN EL MENU PAUSA
 *	METODO APPLAY CHANGES APLICAS LOS CAMBIOS DE IDIOMA
 *	METODO SAVE VALUES PARA GUARDAR LOS CAMBIOS REALIZADOS E IDIOMA
 *	METODO COMPROBAR ID FOTO COMPRUEBA LA LAS FOTOS Y DIA DE NACIMIENTO
 *	METODO COmprobar DINERO COMPRUEBA SI EL CUSTOMER HA DADO DINERO
 *	METODO DESELCCIONAR YO PAtATRAS PARA DESELECCIONAR AL CUSTOMER CON LOS DOBLES
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class InputManager : MonoSingleton < InputManager >
{// DEFINICION DEL TAMANO DEL CURSOR
	#region CONSTANTS
	/// <summary>
	/// Hotspot shared by both loupe cursors set in Update.
	/// </summary>
	private const float HOTSPOT_X = 21.728395f;
	private const float HOTSPOT_Y = 17.454546f;
	/// <summary>
	/// Seconds of real time; see WaitCooldown.
	/// </summary>
	public const float COOLDOWN_TIME = 0.2f; // Tiempo para que decaiga el cooldown de los clicks
	#endregion
	#region MATERIALS_COLORS
	public Material m_Default;// MATERIAL DEFAULT
	public Material m_Outline;//MATERIAL OUTILINE
	public Material m_Group;//SHADER GROUP
	public Material m_GroupOutline;//SHADER GROUP OUTILINE
	#endregion
	#region SETTINGS_VALUES
	private bool m_Cooldown;//VARIABLE QUE GESTIONA CUANTO PULSAS LOS BOTONES Y LA ACCION QUE KICIAS
	private Resolution[] m_Resolutions;//RESOLUCION DEL MONITOR

	public const bool DEFAULT_WINDOWED=true;//VALORES POR DEFECTO EN OPCIONES
	public const int DEFAULT_TEXTS_MODE = 0;//TEXTOS POR DEFECTO PAra DISLEXIA
	public const float DEFAULT_VOLUME_MUSIC=0.5f;//VOLUMEN POR DEKFECTO MVIDEOJUEGO
	public const float DEFAULT_VOLUME_FX=0.5f;//VOLUMEN POR DEFECTO FX
	//OPCIODNES->IDIOMA
	public int m_LanguageChanged;//NUMERO IDIOMA SELECCIONADO
	public Text m_Language;//TEXTO IDIOMA SELECCIONADO
	//OPCIONES->RESOLUCION (estado actual,Texto resolucion)
	private int m_ResolutionChanged;
	public Text m_Resolution;
	//OPCIONES->PANTALLA COMPLETA (estado actual, boton)
	private bool m_IsWindowedChanged;
	public Toggle m_ToggleWindowed;
	//OPCIONES->CALIDAD(estado)
	private int m_LevelOfQualityChanged;
	//OPCIONES->PANTALLA MODO TEXTO (estado)
	private int m_TextModeIndexChanged;
	//OPCIONES->VOLUMEN MUSICA(estado,slider)
	private float m_MusicVolumeChanged;
	public Slider m_SliderMusicVolume;
	//OPCIONES->FX VOLUMEN(estado, slider)
	private float m_FXVolumeChanged;
	public Slider m_SliderVolumeFX;
    #endregion
    #region OTHER_VARIABLES
    //CURSORES+customer con el que estamos interactuando
    private Texture2D m_TextureCursorOverInspectable;//TEXTURA CURSOR SOBRE CUSTOMER(LUPA AZUL)
	private Texture2D m_TextureCursorOverInspectableRed;//TEXTURA DEL CURSOR CON LUPA ROJA(REVISAR VIP)
	private Customer overcustomer;//CUSTOMER AL QUE LE HACEMOS CLICK O AL QUE PASAMOS JUSTO POR ENCIMA
	//PAUSA->
	[HideInInspector]
	public bool SendingDocs = false;//ESTAS DADNO VOLANTE AL VIP
	private bool m_InPause = false;//VARIABLE QUE INDICA SI ESTAS EN EL PAUSA O NO
	private bool m_PauseFade = false;//VARIABLE QUE INDICA SI ESTAS DENTO DE LA SECUENCIA DE TIEMPO ENTRE PAUSA/NO ESTAR EN PAUSA
	//CLIPBOARD-> USADO POR LA PAUSA
	private Clipboard.State m_ClipboardState;//ESTADO EN EL QUE ESTABA CLIPBOARD
	private Clipboard.Menu m_ClipboardMenu;//MENU DONDE ESTABA EL CLIPBOARD
	//CVÁMARA!!!!!
	[Tooltip("gameobject camara de la escena")]
	public Canvas m_Canvas;//CANVAS CON LA CAMARA A LA QUE SIGUE CANVAS
	[Tooltip("activa el movimiento de la camara poniento el mouse en el borde de la pantalla")]
	public bool m_borderMouseMoveCamera;//ACTIVAR CAMARA MOVIDA CON BORDES MOUSE
	[Tooltip("activa el movimiento de camara clicando y arrastrando")]
	public bool m_clickMouseMoveCamera = true;//ACTIVAR CAMARA MOVIDA CON CLIKAR Y ARRASTRAR MOUSE
	//RELACIONADO CON LOS MENSAJES DE CALIDAD GRAFICA y DE SELECCION DE FORMAS DEL TEXTO
	public GetLocalizeText QualityText;
	public GetLocalizeText TextsModeText;

	/// <summary>
	/// Starts locked, so customer selection by click and by stick stays off until Unlocked.
	/// </summary>
	private bool m_Locked=true;//variable que indica si están bloqueados o desbloqueados (click needdoc en prólogo) SHADER MECHÓN
	private int m_CurrentPosition;//POSICION ACTUAL DE LA COLA
	//VARIABLES HAN CAMBIADO DE NAME
	public bool CanOpenClipboard = true;//PUEDES ABRIR CLIPBOARD
	//variable para hacer pruebas
	public Sprite ImageTestItem;
    private int countDebug = 0;
	//VARIABLES que indican si estas esperando una corrutina que te deselecciona al customer
	public bool WaitingCoroutineToSelect = false;
	public bool CanChangeCouple = true;
	//VARIABLES PARA PREGUNTAR DNI
	public bool hitflag = true;
	private bool flagMediate=false;
	public bool CanCheckMoney = true;

	private bool m_FlagFirstTimeWindowed = true;
	/// <summary>
	/// The cursor style last applied. Update compares against it so the cursor changes only on a
	/// switch.
	/// </summary>
	private string m_LastCursor = "normal";
	//relacionado con el menu de pausa
	private bool isSelectorActive2 = false;//menu 2 opciones
	private bool isSelectorActive3 = false;//menu 3 opciones
	/// <summary>
	/// Sized for five buttons; EnterInPause fills one entry per button.
	/// </summary>
	private bool[] m_WasButtonActiveBeforeThePause = new bool[5];//flag para indicar los botones que ya estaban activos sin estar en pausa
    #endregion
    
    #region INIT
    //RETORNAS SI ESTAS EN MENU PAUSA O NO
    public bool Pause
	{
		// True during the transitions into and out of pause as well, not only in the settled
		// pause.
		get 
		{
			return (m_InPause || m_PauseFade);
		}
	}
	//RETORNAS SI ESTAS BLOQUEADO O NO
	public bool IsLock
	{
		get 
		{
			return m_Locked;
		}
	}
	//FUNCION PARA BLOQUEAR A GAMEMANAGER
	public void Locked()
	{
		// Locking also drops the hover outline.
		m_Locked = true;
		
		if (overcustomer)
		{
				ResetOutline();
		}
	}
	//FUNCION PARA DESBLOQUEAR A GAMEMANAGER
	public void Unlocked()
	{
		// Unlocking is ignored during credits.
		if (!(MonoSingleton<GameManager>.Instance.Credits)) {
			m_Locked = false;
		}
	}
	//POSICION ACTUAL DE LA COLA
	public int CurrentPosition
	{
		// UpdateControllerMove indexes PositionQueue with this value unchecked, so keep it within
		// 0 to Count - 1. FeedBackOutLine checks the bounds itself.
		get
		{ 
		return m_CurrentPosition;
		} set{ m_CurrentPosition=value;}
	}

	//Func que inicia la primera monedad de los 5 credits
	void Start () 
	{
		// hitflag starts true, so CanvasHit is refused until Start has run.
		hitflag = false;
		// Exact duplicates in Screen.resolutions are dropped first. With A, B, A, C reported, the
		// list becomes A, B, C.
		List<Resolution> resolutions = new List<Resolution>();
		for (int i=0;i < Screen.resolutions.Length;i++){
			if(!resolutions.Contains(Screen.resolutions[i])){
				resolutions.Add(Screen.resolutions[i]);
			}
		}
		m_Resolutions = new Resolution[resolutions.Count];
		// The order is then reversed, so index 0 holds the last reported entry. A, B, C is stored
		// as C, B, A, and m_ResolutionChanged starts at 0 on it.
		for(int i = 0; i < resolutions.Count; i++) {
			m_Resolutions[i] = resolutions[resolutions.Count-1-i];
		}
		SetInitialValues();
		m_TextureCursorOverInspectable = Resources.Load<Texture2D>("Cursor/Icon_2");
		m_TextureCursorOverInspectableRed = Resources.Load<Texture2D>("Cursor/Icon_3");
	}
    //Se encarga de establecer en las settings los valores ya almacenados en caso de existir
    private void SetInitialValues()
	{
		//Idioma
		m_LanguageChanged = (int) MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language;
		// Only indexes 0 to 3 set the label. Any other saved value leaves the label text as it
		// was.
		switch (m_LanguageChanged){
		case 0:
			m_Language.text = LanguageManager.Language.SPA.ToString();
			break;
		case 1:
			m_Language.text = LanguageManager.Language.ENG.ToString();
			break;
		case 2:
			m_Language.text = LanguageManager.Language.FRE.ToString();
			break;
		case 3:
			m_Language.text = LanguageManager.Language.GER.ToString();
			break;
		default:
			break;
		}
        //modo de mostrar textos
        m_TextModeIndexChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex;
		// The key is built from the enum name, so the saved index must be a defined eTextModes
		// value.
		TextsModeText.Key = "CLIPBOARD_TEXTSMODE_" + ((DialogueManager.eTextModes)m_TextModeIndexChanged).ToString();

		//Volúmenes de música y audios
		m_SliderMusicVolume.value = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;
		m_MusicVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;
		m_SliderVolumeFX.value = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;
		m_FXVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;
	}
#endregion
    #region METODO_LATEUPDATE
    //FUNCION QUE SE ENCARGA DE DETECTAR SI HAS PULSADO TECLAS PARA ACCIONES CONCRETAS
    void LateUpdate () 
	{//SI HAS PULSADO TECLA DE ENTER(ROJO-BOTON ENTER)(tienes que esperar primero a que el pase se apague)
		#region ATAJO PARA ENTER    
        // The shortcuts form one else-if chain checked in this order, so at most one fires per
        // frame. The button shortcuts also need their UI button interactable, so a key never does
        // more than its button.
        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ENTER) && MonoSingleton<CanvasManager>.Instance.Buttons[(int) CanvasManager.ButtonName.ENTER].interactable)
		{
             CanvasEnter();
		}
        #endregion
        #region ATAJO BOTON DOC
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.DOC) && MonoSingleton<CanvasManager>.Instance.Buttons[(int) CanvasManager.ButtonName.DOC].interactable)
		{ //SI HAS PULSADO TECLA DE DOCS (AZUL-BOTON HABLAR) o (GRIS-BOTON CARTELITO)
				CanvasAskDoc();
		}
        #endregion
        #region ATAJO BOTON MEDIAR
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MED) && MonoSingleton<CanvasManager>.Instance.Buttons[(int) CanvasManager.ButtonName.MEDIATE].interactable)
		{ //SI HAS PULSADO TECLA DE MEDIAR(AMARILLO-BOTON VIP DIALOGO AZUL)
				CanvasMediate();
		}
        #endregion
        #region ATAJO BOTON DE SACUDIR/CONTACTO FÍSICO
        else if(MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.HIT) && MonoSingleton<CanvasManager>.Instance.Buttons[(int) CanvasManager.ButtonName.HIT].interactable)
		{  //SI HAS PULSADO TECLA DE HIT(CYAN-BOTON VIP DIALOGO ROJO)
            //ya tiene un hitflag
			
				CanvasHit();
		}
        #endregion
        #region ATAJO BOTON PARPADEAR
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.BEAT) && MonoSingleton<CanvasManager>.Instance.Buttons[(int) CanvasManager.ButtonName.BEATIT].interactable)
		{ //PARPADEAR
				CanvasBeatIt();
		}
        #endregion
        #region ATAJO VER VIP
        else if(Input.GetKeyDown(KeyCode.V) && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_VIPList.Count>0 && !MonoSingleton<CanvasManager>.Instance.BlockClipboard && CanOpenClipboard)
		{//SI HAS PULSADO LA TECLA PARA ABRIR EL CLIPBOARD(ABRIR CARTELITO)
			// Reached only when the current level has at least one VIP.
			ActiveClipboard ();
			StartCoroutine (MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard (Clipboard.Menu.LIST_VIPS));
		}//BASIC RULES
        #endregion
        #region ATAJO REGLAS PARA CLIPBOARD
        else if (Input.GetKeyDown(KeyCode.R) && !MonoSingleton<CanvasManager>.Instance.BlockClipboard && CanOpenClipboard)
		{ //SI HAS PULSADO LA TECLA PARA ABRIR EL CLIPBOARDde
			ActiveClipboard ();
			StartCoroutine (MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.BASIC_RULES));
		}
        #endregion
        #region ATAJO DE TECLA ESC/ENTRAR DENTRO MENU PAUSA
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC) && !MonoSingleton<BlackFadeManager>.Instance.BlackFadeActive && !MonoSingleton<GameManager>.Instance.Credits && !MonoSingleton<DialogueManager>.Instance.TutorialNotPause)
		{//SI HAS PULSADO LA TECLA DE PAUSA-ESC
			// The cooldown starts before the pause state is checked, so even an ignored Esc blocks
			// input for COOLDOWN_TIME.
			if (!m_Cooldown)//RETRASO PARA CLICKAR CON PAUSA
			{
				StartCoroutine(WaitCooldown());
				if (!m_PauseFade && !MonoSingleton<BlackFadeManager>.Instance.Pause) 
				{
                    if (!m_InPause) 
					{
						StartCoroutine(EnterInPause());
					} 
					else 
					{
						StartCoroutine(ExitPause());
                        MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
                        MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
                    }
				}
			}
		}
        #endregion
        #region ATAJO PARA ABRIR CLIPBOARD
        else if(MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CLIPBOARD) && !MonoSingleton<CanvasManager>.Instance.SelectorWindowActive && CanOpenClipboard)
		{//SI HAS CLICADO LA TECLA PARA ABRIR EL CLIPBOARD(back=tecla 5)
            ActiveClipboard ();
		}
        #endregion
    }
    #endregion
    #region METODO_UPDATE
    // Update is called once per frame
    void Update () 
	{
		#region METODO UPDATE_FONDO_DERECHA
        // Everything here is skipped during a black fade, a left fade, or while sending documents.
        // The block at the end handles clicks while documents are being sent.
        if (
			!MonoSingleton<BlackFadeManager>.Instance.BlackFadeActive && 
			!MonoSingleton<CanvasManager>.Instance.DoingFadeLeft&&
			!SendingDocs)
		{//SI NO FUNDIDO,No AbriendoClipboard,No esta enviando documento
			#region BUSQUEDA DEL CUSTOMER SELECCIONADO(evitar que lo mate la nave extrata-sacuda) Y ROJES DE LA LUPA
			//INICIALIZAMOS A 0 EN VECTOR A Y B Y LAYER A 0 
			Vector2 v2_0 = new Vector2(), v2_1 = new Vector2();
			int layerMask = 0;
			//INICIALIZAMOS RAYCAST HIT A 0
			RaycastHit2D _raycastHit2D = new RaycastHit2D();
			//INICIALIZAMOS FLAGS A 0 PARA REVISAR
			bool shakeCoincidenseCustomer = false;
			bool isParpadeo = false;
			#region GUARDAR ESTILO PUNTERO PARA PODER COMPARAR EL NUEVO Y VER SI SON DIFERENTES, EN ESE CASO CAMBIA EL PUNTERO Y GUARDA ESE PUNTERO COMO ANTERIOR
			// Cursor changes and customer UI clicks are skipped while paused.
			if (!m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause)
			{
				// Only "normal" and "redLoupe" are chosen here. The cursor is applied below only
				// when it differs from m_LastCursor, so the OVER_CUSTOMER sound plays once per
				// switch, not every frame.
				string _cursor = "normal";
				if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null){
					// The red loupe shows only when no non-Donnie dialogue UI is up or the
					// tutorial is paused. The Check methods use the same dialogue gate before
					// acting.
					if (!MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie || MonoSingleton<DialogueManager>.Instance.PauseTutorial){
						//SI LOS DOCUMENTOS DE LA INDICACION,DNI RESPUESTA DOCUMENTACION Y PRECIO MARCADOS POR EL VIP
						if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int) Clipboard.Document.ID].MouseOverData ||
							MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int) Clipboard.Document.ID2].MouseOverData ||
							MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int) Clipboard.Document.ID].MouseOverPhoto ||
							MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int) Clipboard.Document.ID2].MouseOverPhoto ||
							MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int) Clipboard.Document.BRIBERY].MouseOverBribery)
						{	//CAMBIAMOS CURSOR SE CAMBIA A LA LUPA OSCURA ROJA
							_cursor = "redLoupe";
						}
					}
				}
                //SI EL CUROSRO ES DISTINTO A EL CURSOR QUE ESTABAS GUARDADO
				
				if (m_LastCursor != _cursor)
				{
					if (_cursor == "normal")
                    {//SI EL CURSOR ERA NORMAL,CAMBIAMOS A NORMAL
						MonoSingleton<BlackFadeManager>.Instance.ChangeCursor();
					}
                    else if (_cursor == "redLoupe")
					{//SI EL CUROSR ES EL DE LA LUPA TRANSPARENTE ROJO,SE CAMBIA
						MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.OVER_CUSTOMER);
						Cursor.SetCursor(m_TextureCursorOverInspectableRed, new Vector2(HOTSPOT_X, HOTSPOT_Y), CursorMode.ForceSoftware);
					}
                    else if(_cursor == "blueLoupe")
                    {
						Cursor.SetCursor(m_TextureCursorOverInspectable, new Vector2(HOTSPOT_X, HOTSPOT_Y), CursorMode.ForceSoftware);
                    }
                    else
                    {
						Debug.LogError("Cursor no valido: " + _cursor);
                    }
					m_LastCursor = _cursor;
				}
			#endregion
				//SI EL CONTRASTE de MOUSE AL TERRITORIO DE UNITY ,PULSAMOS CLICADO,CUSTOMER NOT NULL Y NO CREDITOS  
				if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MOUSE_L_CLICK) &&
					!EventSystem.current.IsPointerOverGameObject(-1) && !m_Cooldown)
				{ 
					if (!m_Cooldown && !shakeCoincidenseCustomer &&
						MonoSingleton<GameManager>.Instance.SelectedCustomer != null && 
						!MonoSingleton<GameManager>.Instance.Credits)
					{ //CONVERTIMOS LA POSICION DEL MOUSE A UN UNIVERSO DENTRO DE UNITY
						// The customer UI uses the canvas customer camera, not the current world
						// camera used by SelectCostumer. With a distance of 0, the raycast only
						// returns a collider that contains the cursor point.
						v2_0 = MonoSingleton<CameraManager>.Instance.m_CanvasCameraCustomer.ScreenToWorldPoint(Input.mousePosition);
						//RETORNAMOS EL LAYER DE CUSTOMER UI
						layerMask = 1 << LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);
						//POLIGONO DE TIPO RAYO DESDE DONDE ESTA EL MOUSE EN EL ITNERIOR DE UNITY
						_raycastHit2D = Physics2D.Raycast(v2_0, v2_0, 0, layerMask);
						//SI TOCA A UN POLIGONO
						if (_raycastHit2D.collider != null) 
						{
							// The cooldown starts on any hit of the customer UI layer, even when
							// the couple switch below does not happen. So the same click cannot
							// also select a world customer this frame.
							StartCoroutine(WaitCooldown());
							//BUSCAMOS EL COMPONENTE DE CUSTOMER UI QUE HEMOS ENCONTRADO JUSTO AHORA
							CustomerUI ui = _raycastHit2D.transform.gameObject.GetComponent<CustomerUI>();
							//SI NO TENEMOS SELECCIONADO AL CUSTOMER Y ES DE TIPO COUPLE Y HEMOS GANADO CON LA LUPA
							if (CanChangeCouple	&& MonoSingleton<GameManager>.Instance.SelectedCustomer != null &&
                                MonoSingleton<GameManager>.Instance.SelectedCustomer.NotNullGroup &&
								SelectableCustomer (MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0]) &&
								ui != null && ui.CurrentCustomer.Renderer [0].color != Color.white && !WaitingCoroutineToSelect) 
							{
								// The switch to Group[0] needs all of these: changes allowed, a
								// selected customer with a group, a selectable first member, a UI
								// renderer tinted away from white, and no action coroutine
								// running. Marking the click as used keeps it from also closing a
								// dialogue or selecting someone else this frame.
								shakeCoincidenseCustomer = true;
								MonoSingleton<GameManager>.Instance.SetSelectedCustomer(MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0]);
							}
						}
					}
					//PARA SACUDIR
					if (!shakeCoincidenseCustomer && MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie &&
						MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState != Clipboard.State.TRANSITION) 
					{
						// A click that closes a dialogue is used up too. isParpadeo records this
						// so the check below can release the click again.
						shakeCoincidenseCustomer = MonoSingleton<DialogueManager>.Instance.DeactiveCurrentDialogueUI();
						isParpadeo = shakeCoincidenseCustomer;
					}
				}
			#endregion
			}
			#region METODO UPDATE_FONDO_IZQUIERDA  y PARPADEO
			if (!m_Locked)
			{//SI NO ESTA BLOQUEADO,NO EXISTE CUSTOMER O POR LO MENOS EL QUE TENEMOS EN ESTADO LUCHA CON OTRO CUSTOMER
				if (MonoSingleton<GameManager>.Instance.SelectedCustomer == null || !(MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
				{
                    if (isParpadeo && MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction == null)
                     {//TIENE PARPADEO Y CUTOMER,ADEMAS ES EL DE LA LUPA
                        // If the dialogue was closed while the selected customer is entering or
                        // leaving, the click is released. It can then still select someone else in
                        // the same frame.
                        if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState ||
							MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerLeaveState) 
						{
							shakeCoincidenseCustomer = false;
						}
					}
					//SI NO TIENE DIALOGO,CLICADO RECIENTE,NO TIENE FONDO DE DOCUMENTO ABIERTO INCORRECTO
					if (!shakeCoincidenseCustomer && !m_Cooldown && !MonoSingleton<GameManager>.Instance.Credits) 
					{
						// The enclosing check already rules out Credits. So selection is blocked
						// only when the selected customer is a COUPLE whose Group holds exactly
						// one member and that member is in CustomerWaitDoor. Every other case,
						// including no selection, falls through to click handling.
						if (MonoSingleton<GameManager>.Instance.SelectedCustomer == null || (MonoSingleton<GameManager>.Instance.SelectedCustomer.Group.Count != 1 &&
						    !MonoSingleton<GameManager>.Instance.Credits)
							|| (MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType != Customer.eCustomerType.COUPLE || !(MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor))){
							#region SI HAS CLICADO PARA SELECCIONAR A UN CUSTOMER
							if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MOUSE_L_CLICK) && !m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause)
							{ //SELECCIONAR A UN CUSTOMER
								SelectCostumer ();
							}
							#endregion
							else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MOUSE_R_CLICK))
							{
								MonoSingleton<DialogueManager>.Instance.ClearDialogues ();
								Unselect ();
							}
						}
					}
				// This return ends the frame's work while unlocked, unless the selected customer
				// is in CustomerFightVSPlayer. So the left-click dialogue dismissal below runs
				// only while locked or during that fight state.
				return;
				}
			}
			//PARPADEO LEFT CLICK
			if (!shakeCoincidenseCustomer && MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MOUSE_L_CLICK) && !m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause &&MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI &&
				MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState != Clipboard.State.TRANSITION) 
			{
				MonoSingleton<DialogueManager>.Instance.DeactiveCurrentDialogueUI();
			}
			#endregion
		}
        #endregion
        #region METODO UPDATE_PARPADEO
        // While documents are being sent, a left click can still close the open dialogue UI,
        // outside the skipped selection logic.
        if (SendingDocs && MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MOUSE_L_CLICK) && !m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause &&
		    MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI &&MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState != Clipboard.State.TRANSITION) 
		{
			MonoSingleton<DialogueManager>.Instance.DeactiveCurrentDialogueUI();
		}
		#endregion
	}
    #endregion
    #region METODO POST-IT-S
    private void DPadPostit()
	{//FUNCION PARA LOS POSTIT-S
		// Page turns need the matching page button visible, the BASIC_RULES menu and the
		// DEACTIVATE state, and they share the click cooldown. The post-it checks below form a
		// separate chain and rely on the cooldown check inside each GoTo method.
		if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.m_NextButton.activeSelf &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.menu == Clipboard.Menu.BASIC_RULES && 
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE &&
            MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT_R_STICK) && !m_Cooldown)
        {//SI ESTAS EN EL MENU CLIPBOARD DE REGLAS BASICAS
			StartCoroutine(WaitCooldown());
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.Next();
		}
		else if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.m_PreviousButton.activeSelf &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.menu == Clipboard.Menu.BASIC_RULES && 
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE &&
            MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT_R_STICK) && !m_Cooldown)
        {
			StartCoroutine(WaitCooldown());
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.Previous();
		}
		if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.PRINCIPAL_MENU].gameObject.activeSelf &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.PRINCIPAL_MENU].interactable &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE && 
            MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CLIPBOARD_POSTIT))
        {
			ClipboardGoToPrincipal();
		}
		else if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.LIST_VIPS].gameObject.activeSelf &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.LIST_VIPS].interactable &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE && 
            MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.VIP_POSTIT))
        {
			ClipboardGoToListVIPS();
		}
		else if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.BASIC_RULES].gameObject.activeSelf &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.BASIC_RULES].interactable &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE && 
            MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.BASIC_RULES_POSTIT))
        {
			ClipboardGoToBasicRules();
		}
		else if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.OPTIONS].gameObject.activeSelf &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.OPTIONS].interactable &&
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE && 
            MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTIONS_POSTIT))
        {
			ClipboardGoToPause();
		}
	}
    #endregion
    #region METODO MOVERSE_CON_MANDO
    //PARA MOVERSE POR LOS CUSTOMERS(MOVERTE POR LA COLA)
    void UpdateControllerMove()
	{
		// Moves are ignored during the cooldown and while paused, and each accepted move starts a
		// new cooldown.
		if (!m_Cooldown && !m_InPause)
		{
			if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.NotNullGroup&&
				MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType != Customer.eCustomerType.GROUP) 
			{
				if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT_R_STICK) || MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT_R_STICK))
				{
                    //CONDICION PARA BLOQUEAR SELECCION JUGADOR DE ROJES
                    if ( !m_Locked || ( MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction.Selected ) ) 
					{
						// While locked, this switch to Group[0] happens only if the customer's
						// special action is selected.
						StartCoroutine(WaitCooldown());
						MonoSingleton<GameManager>.Instance.SetSelectedCustomer(MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0]);
					}
				}
			}

			if (!m_Locked)
			{
				//cambiar personas en la cola de la izquierda, sólo permitimos que interactúas con el siguiente
				if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT_L_STICK))
				{
					// Outlines of the slot being left are turned off before moving.
					if (MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count > 0)
					{
						for (int index=0; index < MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count; index++)
						{
							MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[index].Controller.SetOutlineActive(false);
						}
					}
					
					// Steps forward over the queue slots and wraps past the last one to 0: with 4
					// slots at position 3, slot 0 is tried next. It stops at the first slot whose
					// first customer is active, enabled and in an active, stable state, or once
					// PeopleInQueue() is 0.
					while (true)
					{
						m_CurrentPosition ++;
						if (m_CurrentPosition >= MonoSingleton<GameManager>.Instance.PositionQueue.Count)
						{
							m_CurrentPosition = 0;
						}
						if (MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count>0  
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].IsActive
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller != null
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine() != null
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine().CurrentState != null
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].isActiveAndEnabled
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine().IsInActiveState
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine().IsInStableState)
						{
							StartCoroutine(WaitCooldown());
							for (int index=0; index < MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count; index++)
							{
								MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[index].Controller.SetOutlineActive(true);
							}
							break;
						}else if (MonoSingleton<GameManager>.Instance.PeopleInQueue() == 0)
						{
							break;
						}
					}
				}
				//cambiar personas en la cola de la derecha
				else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT_L_STICK))
				{
					if (MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count > 0)
					{
						for (int index=0; index < MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count; index++)
						{
							MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[index].Controller.SetOutlineActive(false);
						}
					}
					while (true)
					{
						// The same walk backwards: from 0 it wraps to Count - 1, which is 3 with 4
						// slots.
						m_CurrentPosition --;
						if (m_CurrentPosition == -1)
						{
							m_CurrentPosition = MonoSingleton<GameManager>.Instance.PositionQueue.Count -1 ;
						}
						if (MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count>0 
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].IsActive
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller != null
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine() != null
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine().CurrentState != null
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].isActiveAndEnabled
							&& MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine().IsInActiveState && MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.GetStateMachine().IsInStableState) 
						{
							StartCoroutine(WaitCooldown());
							for (int index=0; index < MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count; index++)
							{
								MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[index].Controller.SetOutlineActive(true);
							}
							break;
						}else if (MonoSingleton<GameManager>.Instance.PeopleInQueue() == 0)
						{
							break;
						}
					}
				}
			}
		}
	}
    #endregion
    #region METODOS NOT-CONTEXTUALES
    #region METODO SELECCIONAR A CUSTOMER
    //FUNCION SELECCIONAR A UN CUSTOMER
    void SelectCostumer()
	{//SI NO HEMOS PULSADO,NO ESTAS EN PAUSA,NOFUNDIDO NEGRO Y ESPERANDO CLICKAR
		// IsPointerOverGameObject(-1) tests the mouse pointer, so clicks that land on UI never
		// select a world customer.
		if (!EventSystem.current.IsPointerOverGameObject(-1) && !m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause && !m_Cooldown)
		{//RAYCAST2D
			RaycastHit2D _raycastHit2D;
			//PASAMOS A COORDENADAS REALES DE UNITY
			Vector2 _v2 = MonoSingleton<CameraManager>.Instance.m_CurrentCamera.ScreenToWorldPoint(Input.mousePosition);
			//INSTANCIAMOS A LA CAPA DE CUSTOMERS
			int _layerMask = 1 << LayerMask.NameToLayer(CanvasManager.CUSTOMER_LAYER);
			//RAYCAST2D
			_raycastHit2D = Physics2D.Raycast(_v2, _v2, 0, _layerMask);
			//SI TIENE COSAS RAYCAST
			if(_raycastHit2D.collider != null)
			{ //COGEMOS EL PADRE DE ESA EMPIEZA RAYA
				// GetComponentInParent finds the Customer when the collider sits on a child
				// object.
				Customer _currentCustomer = _raycastHit2D.transform.gameObject.GetComponentInParent<Customer>();
				// Clicking the customer already selected does nothing, and unselectable customers
				// are ignored.
				if (_currentCustomer != MonoSingleton<GameManager>.Instance.SelectedCustomer && SelectableCustomer(_currentCustomer))
				{ //HEMOS CONTEMPLADO QUE EL CUSTOMER YA NO ESTE PERDIENDO EL TIEMPO
					#region PARA EL PARPADEO SE EJECUTA-Primera limpieza-CONTEXTO NO COUPLE
					// A selected customer without a special action that is entering or leaving is
					// released first, and its dialogues are cleared.
					if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction == null)
					{
						if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState ||
							MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerLeaveState) 
						{
							MonoSingleton<GameManager>.Instance.QuitChangeSelectedCustomer();
							StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
						}
					}
					// When GetFightQueue returns a customer, it replaces the clicked one, so any
					// valid click during a fight selects the fighter. The left canvas switches to
					// WARREN_BUTTONS if it is not already there.
					Customer temporalNotMainCustomer = MonoSingleton<GameManager>.Instance.GetFightQueue();//mirar que Customer no es el de busqueda
					//PARA EL RIÑO DE GATOS
					if (temporalNotMainCustomer != null) 
					{//MIRANDO QUE NO JUEGUEN CONTRA EL PRINCIPAL Y QUE TAMPOCO ESTEN YA BUSCANDO AL JUGADOR
                        _currentCustomer = temporalNotMainCustomer;
						if (MonoSingleton<CanvasManager>.Instance.LeftCanvas != CanvasManager.LeftCanvasState.WARREN_BUTTONS)
						{
							MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
						}
					}
					#endregion
					//ESPERAS-->SELECCIONAS CUSTOMER
					StartCoroutine(WaitCooldown());
					MonoSingleton<GameManager>.Instance.SetSelectedCustomer(_currentCustomer);
				}
			}
		}
	}
    #endregion
    //PARA SELECCIONAR EL FEEDBACK DE SELECCION ENCIMA DEL CUSTOMER
    public void SelectFeedBack()
	{
		// While the pointer is over UI nothing changes, so the last hover outline stays.
		bool allowResetOutline = true;
		//FLUJO NO TIENE SELECCIONADO EL RATON POR ENCIMA A UN ELEMENTO DEL CANVAS(to sacudire)
		if (!EventSystem.current.IsPointerOverGameObject(-1))
		{
			RaycastHit2D _raycastHit2D;
			//PASAMOS A COORDEMNDAS REALES DE UNITY PARA RETORNAR EL MOUSE
			Vector2 _v2 = MonoSingleton<CameraManager>.Instance.m_CurrentCamera.ScreenToWorldPoint(Input.mousePosition);
			int _layerMask = 1 << LayerMask.NameToLayer(CanvasManager.CUSTOMER_LAYER);
			_raycastHit2D = Physics2D.Raycast(_v2, _v2, 0, _layerMask);
			//FLUJO SI DESDE LA CAMARA A A--RAYCASthIT2D--EL MOUSE EXISTE ALGO+HEMOS COGIDO A EL CUSTOMER CON EL RATON HABILITADO PARA CAPTURARLO
			if (_raycastHit2D.collider != null)
			{
				Customer _currentCustomer = _raycastHit2D.transform.gameObject.GetComponentInParent<Customer>();
				if (_currentCustomer==null)
				{
					//COMPROBACION ERROR
					Debug.Log("NULO");
				

				}
				// SelectableCustomer returns false on null, so a hit with no Customer parent
				// resets the outline like a miss.
				if (SelectableCustomer(_currentCustomer))
				{
					allowResetOutline = false;
					if (overcustomer != _currentCustomer)
					{
						// For couples the outline covers every Group member, and the same set is
						// cleared when the hover moves on.
						if (overcustomer) 
						{ //Customer seleccionado 
							overcustomer.Controller.SetOutlineActive(false);
							if (overcustomer.CustomerType == Customer.eCustomerType.COUPLE)
							{
								for (int index=0; index<overcustomer.Group.Count; index++)
								{
									overcustomer.Group[index].Controller.SetOutlineActive(false);
								}
							}
						}
						//PARA ACTIVAR OUTLINE
					
						//COMPROBAR QUE NO ESTAS ENFRENTÁNDOTE A UN CUSTOMER
						if (_currentCustomer && _currentCustomer != MonoSingleton<GameManager>.Instance.SelectedCustomer)
						{
							// The selected customer gets no hover outline; overcustomer still
							// records it.
							_currentCustomer.Controller.SetOutlineActive(true);
							if (_currentCustomer.CustomerType == Customer.eCustomerType.COUPLE) 
							{//COUPLE 
								for (int index=0; index<_currentCustomer.Group.Count; index++)
								{
									_currentCustomer.Group[index].Controller.SetOutlineActive(true);
								}
							}
						}
						overcustomer = _currentCustomer;
					}
				}
			}
			if (allowResetOutline && overcustomer)
			{
				ResetOutline();
			}
		}

	}
	//FUNCION PARA RESETEAR SOMBRA
	private void ResetOutline()
	{
		// Operator precedence reads this as "not the selected customer, or neither FIGHT nor
		// COUPLE". So a selected FIGHT or COUPLE customer keeps its outline, while a selected
		// single loses it. overcustomer must be non-null here; both callers check before calling.
		if ((overcustomer != MonoSingleton<GameManager>.Instance.SelectedCustomer)  || overcustomer.CustomerType != Customer.eCustomerType.FIGHT && overcustomer.CustomerType != Customer.eCustomerType.COUPLE)
		{ //Customer seleccionado 
			overcustomer.Controller.SetOutlineActive(false);
			if (overcustomer.CustomerType != Customer.eCustomerType.SINGLE)
			{
				for (int index=0; index<overcustomer.Group.Count; index++){
					overcustomer.Group[index].Controller.SetOutlineActive(false);
				}
			}
		}
		// Cleared on every path, including when the outline was kept, so the next hover always
		// starts a fresh comparison.
		overcustomer = null; 

	}
	//FUNCION PARA COMPROBAR SI EL CUSTOMER ES CLICKABLE
	public bool SelectableCustomer(Customer customer)
	{
		if (customer == null)
		{
			Debug.Log("customer null");
			return false;
		}
		//CONTROLLERCUSTOMER
        if (customer.Controller == null)
        {
			Debug.Log("controller null");
			return false;
        }
        if (customer.Controller.GetStateMachine() == null) {
			Debug.Log("state machine null");
			return false;
		}
		//MIRAR QUE EL ESTADO EXISTE
		if ( ( customer.Controller.GetStateMachine().CurrentState == null ) )
		{
            //COMPROBAR SI EL TIEMPO ES 0 O ES QUE HAY COSAS RARAS
			if (MonoSingleton<LevelManager>.Instance.CurrentTime == 0)
			{
				// A missing state counts as selectable only while CurrentTime is 0; later it is
				// refused.
				return true;
			}
			Debug.Log("current state null");
			return false;
		}
		//COMPROBAR ESTADOS DE LOS CUSTOMERS SELCCIONABLES
		if (customer.Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState ||
			customer.Controller.GetStateMachine().CurrentState is CustomerLeaveState ||
			customer.Controller.GetStateMachine().CurrentState is CustomerHitLeaveState || 
			customer.Controller.GetStateMachine().CurrentState is CustomerEnterQueueState ||
			customer.Controller.GetStateMachine().CurrentState is CustomerDeactivateState ||
			customer.Controller.GetStateMachine().CurrentState is CustomerWaitDoor) 
		{
			// Customers entering, leaving, hit-leaving, entering the queue, deactivated or waiting
			// at the door cannot be selected.
			return false;
		}
		//SI NO ESTA INTERACTUANDO CON EL MOUSE O ESTA EN FLUJO DISTINTO A NEUTRO
		if (!customer.ClickCollider.enabled)
		{
			return false;
		}
		//PAPA CUSTOMER
		if (customer.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy || 
			customer.Controller.GetStateMachine().CurrentState is CustomerTroubledState)
		{
			// Customers fighting an enemy or troubled are selectable only while neither they nor
			// their first group member move. && binds before ||, so NotNullGroup guards the
			// Group[0] access.
			if  ( customer.IsMoving ||  customer.NotNullGroup && customer.Group[0].IsMoving )
			{
				return false;
			}
		}
		return true;
	}
	#region FUNC CUSTOMER (ESTADOS)
	//FUNCION CON ENUM DE LOS DOS ESTADOS(PUEDE ESTAR INTERACTUANDO (TOCANDO UNA CARTERA) O DROGAO)
	void CheckCustomerInteraction(bool isInteraction)
	{//RETORNAMOS
		// With an interaction, GUN wins over BAG, and neither gives NONE. Without one, only DRUNK
		// or NONE is possible. A customer must be selected before this is called.
		KindInspection kindInspected = KindInspection.NONE;
        if (isInteraction)
        {
            //SI ESTA INTERACTUANDO
            if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Armed)
                kindInspected = KindInspection.GUN;
            else if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Bag)
                kindInspected = KindInspection.BAG;
        }
        else if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Drunk)
        {
            //SI ESTA DROGADO
            kindInspected = KindInspection.DRUNK;
        }
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction is SpecialTutorial)
        {
            //SI ESTA EN TUTORIAL INSPECCIONA CUSTOMER TUTORIAL
            MonoSingleton<GameManager>.Instance.SelectedCustomer.StartCoroutine(((SpecialTutorial)MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction).Inspect(kindInspected));
        }
        else
        {
            //SI NO EL NORMAL
            MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.InspectCustomer(kindInspected);
        }
	}
    #endregion

    #region FUNCION 'UNSELECT' PARA DESLECCIONAR A CUSTOMER
    void Unselect()
	{ // SI TIENES CUSTOMER SELECCIONADO
		// This also runs with no selection when the UI is not free, so buttons and dialogues are
		// cleared in either case.
		if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null || !MonoSingleton<CanvasManager>.Instance.FreeUI)
		{ // QUITAR BOTONES DE INTERACCION
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);

			//DOCUMENTOS EN USO
			StartCoroutine(WaitCooldown());
			StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
		}
	}
    #endregion
    #endregion
    #region CANVAS ENTER
    //FUNCION PARA EJECUTAR ENTER EN EL BOTON DISCO
    public void CanvasEnter()
	{ // SI NO TIENES ACTIVADO EL COOLDOWN, NO PAUSA, NO FUNDIDO A NEGRO ,TIENES A UN CUSTOMER SELECCIONADO ,ESTA EN ESTADO ESTABLE( wait sit,queue,wait,wait two, wait three, trapped man, sit, fight player, tutorial),FADE BLACK NO ACTIVO(FLUJO CUANDO TE LO DAN TODO)Y EST AENVIADNO DOCS
		if (!m_Cooldown && 
			!m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause && 
			MonoSingleton<GameManager>.Instance.SelectedCustomer != null && 
			MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().IsInStableState && !MonoSingleton<CanvasManager>.Instance.FadeBribery &&
			!SendingDocs) 
		{
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
			StartCoroutine(WaitCooldown());
			StartCoroutine(CanvasEnterCoroutine());
		}
	}
	//EJECUTAR COROUTINE 
	IEnumerator CanvasEnterCoroutine()
	{
		//GUARDAR CUSTOMER TEMIPORAL CUSTOMER ENTER CLICK
		Customer temp = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		// The customer is captured before any waiting, so the action reaches the one selected when
		// the button was pressed, even if the selection changes during the fades. While this flag
		// is true, Update refuses the couple switch from a customer UI click.
		WaitingCoroutineToSelect = true;
		//SI CUSTOMER TIENE ACCION ESPECIAL
		if(temp.SpecialAction != null)
        {
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        }

        //LIMPIA DIALOGO NO VIP Y VIP-->para excetuar corrutina
        yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());//LIMPIAR LOS DIALOGOS

        // FADE O ANIMACION O DOCUMENTACION EN CURSO --> ESPERA!!
        while (MonoSingleton<CanvasManager>.Instance.DoingFade || MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION)
		{
			yield return null;
		}
		// CLIPBOARD DEACTIVATE --> ABRIR CLIPBRDO
		if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE)
		{ 
			// BlockClipboard is cleared and DontReturnBribery set before the toggle.
			// CanvasHitCoroutine sets the same pair; CanvasBeatItCoroutine clears only
			// BlockClipboard.
			MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
			MonoSingleton<CanvasManager>.Instance.DontReturnBribery = true;
			// ActivateDeactivateStateClipBoard toggles, so it is called only when the clipboard is
			// closed; calling it while open would close it instead.
			yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
		}
        //SI EXISTE CUSTOMER 
        if (temp != null) {
			//TIENE ACCION ESPECIAL
			if(temp.SpecialAction != null)
            {
				// Reached only if temp passes the null test above. Customer is a MonoBehaviour, so
				// that test is Unity's and also skips a customer destroyed during the waits.
				temp.StartCoroutine(temp.SpecialAction.OnEnterClick());
            }
			else
            {
				//TIENE EL ENTERDISCO-->EJECUTAR
				temp.Controller.GetStateMachine().CurrentState.EnterDisco();
            }
        }
        WaitingCoroutineToSelect = false;
	}
	// FUNCION PARA EJECUTAR EL BOTON ROJO QUITA DE DELANTE Y DESELCCIONA AL CUSTOMER
	public void CanvasBeatIt()
	{
		// SI NO HAS PULSADO EN EL TIEMPO MINIMO PEWRMITIDO, ,TIENES A UN CUSTOMER SELECCIONADO ,ESTA EN ESTADO ESTABLE( wait sit,queue,wait,wait two, wait three, trapped man, sit, fight player, tutorial),FADE BLACK NO ACTIVO(FLUJO CUANDO TE LO DAN TODO)Y EST AENVIADNO DOCS
		if (!m_Cooldown && 
			!m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause && 
			MonoSingleton<GameManager>.Instance.SelectedCustomer != null && 
			MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().IsInStableState && !MonoSingleton<CanvasManager>.Instance.FadeBribery &&
			!SendingDocs) 
		{   //JUEGO DEJA DE HACERLE CASO
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
			StartCoroutine(WaitCooldown());
			StartCoroutine(CanvasBeatItCoroutine());
		}
	}
	//EJECUTAR CORUTINA 
	IEnumerator CanvasBeatItCoroutine()
	{
		//EJECUTA EL CONTADOR DE PERSONAS PARADAS
		MonoSingleton<StatManager>.Instance.SessionStats.SessionStoppedPeople++;
		//COGE EL CUSTOMER QUE SE QUIEREN PARAR
		Customer temp = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		// As with Enter, the customer is captured before waiting. The stop was counted just above,
		// before any check, so it is recorded even if BeatIt never runs.
		WaitingCoroutineToSelect = true;
		if (temp.SpecialAction != null)
		{
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
		}

		//LIMPIA DIALOGO NO VIP Y VIP-->para excetuar corrutina
		yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());//LIMPIAR LOS DIALOGOS
        
        //ESPERA A QUE FADE Y AMINAIONS-DOCUMENTACIONES actuen
        while (MonoSingleton<CanvasManager>.Instance.DoingFade || MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION)
		{
			yield return null;
		}
		// CLIPBOARD DEACTIVATE --> ABRIRCLIPBOARD
		if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE)
		{ 
			MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;

			yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
		}
		//SI CUSTOMER TEMP EXISTE--->EJECUTAR ONEXITCLICK
		if (temp != null) 
		{
			if (temp.SpecialAction != null) 
			{
				temp.StartCoroutine(temp.SpecialAction.OnExitClick());
			} 
			else 
			{
				temp.Controller.GetStateMachine().CurrentState.BeatIt();
			}
		}
		WaitingCoroutineToSelect = false;
	}
	
    //FUNCION PARA EJECUTAR EL BOTON AZUL PREGUNTAR DOCUMENTO
	public void CanvasAskDoc()
	{ //SI NO HAS PULSADO EN EL TIEMPO MINIMO PEWRMITIDO, ,TIENES A UN CUSTOMER SELECCIONADO,FADE BLACK NO ACTIVO(FLUJO CUANDO TE LO DAN TODO) Y FADE RIGHT Y LEFT NO ACTIVOS A LA VEZ,FLUJO NO VIP BRIBERY Y NO ESTA ENVIANDO DOCS
        if (!m_Cooldown && 
			!m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause && 
			MonoSingleton<GameManager>.Instance.SelectedCustomer != null &&
			!MonoSingleton<CanvasManager>.Instance.DoingFadeRight && !MonoSingleton<CanvasManager>.Instance.DoingFadeLeft &&
			!MonoSingleton<CanvasManager>.Instance.FadeBribery &&
			!SendingDocs) 
		{   //CUADRO DE COSAS->CUSTOMER SELECCIONADO
			Customer selectedCustomer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
			//SONIDO NORMAL
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);

			// Unlike the other actions, dialogues are cleared here without waiting for the clear
			// to end.
			StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
			StartCoroutine(WaitCooldown());

			//RESPONDER LA DOCUMENTACIÓN DE LA PERSONA

			if (selectedCustomer != null)
			{ //EL CLIPBOARD ESTA DESACTIVADO
				if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE)
				{  // TIENE SPECIAL ACTION EN ESTE CONTEXTO
					if (selectedCustomer.SpecialAction != null) 
					{
						selectedCustomer.StartCoroutine(selectedCustomer.SpecialAction.OnDoc());
					} 
					else 
					{
						selectedCustomer.Controller.GetStateMachine().CurrentState.AskDocumentation(true);
						// With the clipboard closed, only non-special customers add to
						// SessionAskDocCount. With it open and no documentation, every ask adds to
						// it.
						MonoSingleton<StatManager>.Instance.SessionStats.SessionAskDocCount++;
					}
				} 
				else 
				{
					//PREGUNTAR DOCUMENTACIÓN UNA VEZ HAS ESCOGIDO BIEN DOCUMENTACION
					if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.HaveDocumentation)
					{ // TENIA DOCUMENTOS-> SI EL DOCUMENTO ESTA ABIERTO Y QUIERES OTR, CIERRO Y SI NO LO ABRO
						// Asking again for the customer whose document is shown closes the
						// clipboard. For another customer, a special one toggles the clipboard and
						// runs OnDoc; others only switch the document.
						if (MonoSingleton<GameManager>.Instance.SelectedCustomer == MonoSingleton<CanvasManager>.Instance.m_Clipboard.CustomerDoc) 
						{
							StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
						}
						else if (selectedCustomer.SpecialAction != null)
						{
							StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
							selectedCustomer.StartCoroutine(selectedCustomer.SpecialAction.OnDoc());
						}
						else 
						{
							StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeDoc());
						}
					}
					//EJECUCION DE LA PREGUNTA DE LA DOCUMENTACION
					else
					{
						MonoSingleton<StatManager>.Instance.SessionStats.SessionAskDocCount++;
						if (selectedCustomer.SpecialAction != null)
                        { //ACTIVAS EL CLIPBOARD
							StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
							selectedCustomer.StartCoroutine(selectedCustomer.SpecialAction.OnDoc());
						}
						else
						{ //PREGUNTAS A CUSTOMER
							selectedCustomer.Controller.GetStateMachine().CurrentState.AskDocumentation(false);
						}
					}
				}
			}
		}
	}
    //FUNCION PARA EJECUTAR BOTON AMARILLO MEDIACION
    public void CanvasMediate()
	{
		if (!m_Cooldown && 
			!m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause && 
			MonoSingleton<GameManager>.Instance.SelectedCustomer != null &&
			!SendingDocs && !flagMediate && !MonoSingleton<CanvasManager>.Instance.FadeBribery)  
		{
			flagMediate = true;//activas el flcag de mediar a true para que no ejecutas el mediar de nuevo
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
			StartCoroutine(WaitCooldown());
			StartCoroutine(CanvasMediateCoroutine());
		}
	}
	
	IEnumerator CanvasMediateCoroutine()
	{
		//variable customer para mediar
		Customer temp = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		WaitingCoroutineToSelect = true;
		if (temp.SpecialAction != null)
		{
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
		}

		//LIMPIA DIALOGO NO VIP Y VIP-->para excetuar corrutina
		yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());//LIMPIAR LOS DIALOGOS
        //FADE LEFT O RIGHT DESACTIVOS
        while (MonoSingleton<CanvasManager>.Instance.DoingFade ||
		       MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION)
		{
			yield return null;
		}

		if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE)
		{
			yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
		}

		//SI EXISTE EL SELECTED CUSTOMER
		if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null)
		{ //ESPECIAL
			// Only the presence of some selected customer is checked here. The action still goes
			// to the customer captured at the start.
			if (temp.SpecialAction != null)
			{
				temp.StartCoroutine(temp.SpecialAction.OnMediate());
			}
			else
			{
                //ESTADO DEL CUSTOMER
				temp.Controller.GetStateMachine().CurrentState.Mediate();
			}
		}
		WaitingCoroutineToSelect = false;
		// flagMediate stays true until no dialogue UI is active. So mediate does nothing while a
		// dialogue is still open after the mediation, not only during the cooldown.
		while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI)
		{
			yield return null;
		}
		flagMediate = false;

	}
	public void CanvasHit()
	{//SI NO ESTAS EN LA FUNC Y EL COOLDOWN ES 0 Y NO ESTAS EN PAUSA y FADE DE NEGRO NO ACTIVO Y ESTAS CON UN CUSTOMER SELECCIONADO Y NO ESTAS EN FADE LEFT Y NO ESTAS ENVIANDO DOCS Y NO ESTAS EN FADE DE BRIBERY  Y la animacion de sacudir no esta activa
		// hitflag blocks further hits. CanvasHitCoroutine clears it only when the captured
		// customer is gone, so after GetHit it stays set until the public field is reset.
		if (!hitflag && !m_Cooldown
		    && !m_InPause && !MonoSingleton<BlackFadeManager>.Instance.Pause
		    && MonoSingleton<GameManager>.Instance.SelectedCustomer != null 
		    && !MonoSingleton<CanvasManager>.Instance.DoingFadeLeft
		    && !SendingDocs && !MonoSingleton<CanvasManager>.Instance.FadeBribery 
		    && !MonoSingleton<CanvasManager>.Instance.hitAnimationActive) 
		{
			//EJECUTA QUE HHIT ENTA TRUE
			hitflag = true;
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
			StartCoroutine(WaitCooldown());
			StartCoroutine(CanvasHitCoroutine());
		}
	}
	
	IEnumerator CanvasHitCoroutine()
	{
		// When the hit animation is already active, the coroutine does nothing and the hitflag set
		// by CanvasHit stays true.
		if (!MonoSingleton<CanvasManager>.Instance.hitAnimationActive) 
		{
			Customer temp = MonoSingleton<GameManager>.Instance.SelectedCustomer;
			WaitingCoroutineToSelect = true;
			// The tutorial pause is lifted before the dialogues are cleared.
			MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial (true);
			yield return StartCoroutine (MonoSingleton<DialogueManager>.Instance.ClearDialogues ());

			if (temp.SpecialAction != null) 
			{
				MonoSingleton<CanvasManager>.Instance.SetActiveButtons (false);
			}

			// Hit waits on more than the other actions: also on any open dialogue UI and on the
			// documentation fade. So GetHit never fires while a dialogue is open or documentation
			// is fading.
			while (MonoSingleton<CanvasManager>.Instance.DoingFade 
					|| MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION 
					|| MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI 
					|| MonoSingleton<CanvasManager>.Instance.FadeDocumentation) {
					yield return null;
			}

			if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE) 
			{
					MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
					MonoSingleton<CanvasManager>.Instance.DontReturnBribery = true;
					yield return StartCoroutine (MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard ());
			}
			if (temp != null) {
					temp.Controller.GetStateMachine ().CurrentState.GetHit (); 
			} else {
				hitflag = false;
			}

			WaitingCoroutineToSelect = false;
		}
    }
	
    #endregion
    #region OTROS METODOS CLIPBOARD
    public void ActiveClipboard()
	{//SIN COOLDOWN PREVIO,NEGRO FADE NO ACTIVO, NO PAUSA Y QUE SE PUEDA ENTRAR EN EL CLIPBOARD
		// Opens or closes the clipboard when it is closed or no camera animation runs. Only an
		// open clipboard during a camera animation leads into pause instead. When already paused,
		// leaving pause and toggling the clipboard start together without waiting.
		if (!m_Cooldown && 
			!MonoSingleton<BlackFadeManager>.Instance.BlackFadeActive && !MonoSingleton<BlackFadeManager>.Instance.Pause && 
			CanOpenClipboard && !MonoSingleton<CanvasManager>.Instance.DoingFadeLeft)
		{//SONIDO
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
         //HABILITAS PARA QUE TE SAQUE DE TUTORIAL DONNIE LUEGO
			if (!MonoSingleton<CameraManager>.Instance.m_AnimationActive) 
			{
				// This flag is set only when no camera animation runs.
				MonoSingleton<DialogueManager>.Instance.clickOnClipboard = true;
			}
			//RETRASO 0.2 segundos
			StartCoroutine(WaitCooldown());
            //miramos si hay algun dialogo UI abierto y lo cerramos
            MonoSingleton<DialogueManager>.Instance.DeactiveCurrentDialogueUI();
            

            MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
			MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
			//TENEMOS PAUSA ACTIVA ENTONCES--> SALES DE PAUSA Y CAMBIA EL CLIPBOARD
			if (m_InPause)
			{
				StartCoroutine(ExitPause());
				StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
			}// SI ESTA CERRADO EL CLIBOARD O ANIMACIONCAMARAS NO ESTA ACTIVA
			   else if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE || !MonoSingleton<CameraManager>.Instance.m_AnimationActive) 
			{
				StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
			} else 
 			// ENTRAS EN PAUSA 
			{
				StartCoroutine(EnterInPause());
			}
		}
	}
	//FUNCION PARA QUE TE LLEVE DESDE EL CLIPBOARD AL MENU PRINCIPAL DEL CLIPBOARD
	public void ClipboardGoToPrincipal()
	{	//SI NO HAY COOLDOWN, ESPERA
		if (!m_Cooldown && !MonoSingleton<BlackFadeManager>.Instance.Pause ) 
		{
				StartCoroutine(WaitCooldown());
				MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
				MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
				// During a camera animation the post-it leaves pause instead of changing menu.
				// Setting ACTIVATE makes a later ExitPause toggle the clipboard rather than
				// restore the old menu.
				if (!MonoSingleton<CameraManager>.Instance.m_AnimationActive)
				{//ESTADO CLIPBOARD A ACTIVATE
					m_ClipboardState = Clipboard.State.ACTIVATE;
					StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.PRINCIPAL));
				}else{
					StartCoroutine(ExitPause());
				}
		}
	}
    //FUNCION PARA IRTE DEL CLIPBOARD A LALISTA DE VIPS DEL CLIPBOARD
    public void ClipboardGoToListVIPS()
	{//SI NO HAY COOLDOWN ESPERA
		if (!m_Cooldown && !MonoSingleton<BlackFadeManager>.Instance.Pause) 
		{
				StartCoroutine(WaitCooldown());
				MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
				MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
				if (MonoSingleton<CameraManager>.Instance.m_AnimationActive == false)
				{
					// ACTIVAMOS EL CLIPBOARD MIENTRAS NO ESTES EN PAUSA SINO CUANDO SALES DE PAUSA VUELVE EL MENU QUE T HABIAS QUEDADO
					MonoSingleton<DialogueManager>.Instance.clickOnPostIt = true;
					m_ClipboardState = Clipboard.State.ACTIVATE;
					StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.LIST_VIPS));
				}else{
					StartCoroutine(ExitPause());
				}
		}
	}
	//FUNCION PARA IRTE DEL CLIPBOARD A LAS REGLAS BASICAS DEL JUEGO
	public void ClipboardGoToBasicRules()
	{//SI NO EXISTE COOLDOWN ESPERA
		if (!m_Cooldown && !MonoSingleton<BlackFadeManager>.Instance.Pause ) 
		{
			StartCoroutine(WaitCooldown());
			MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
			MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
			if (MonoSingleton<CameraManager>.Instance.m_AnimationActive == false) 
			{
				MonoSingleton<DialogueManager>.Instance.clickOnPostIt = true;
				m_ClipboardState = Clipboard.State.ACTIVATE;
				StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.BASIC_RULES));
			}else{
				StartCoroutine(ExitPause());
			}
		}
	}
    //FUNCION PARA IRTE AL MENU DE PAUSA DESDE CLIPBOARD
    public void ClipboardGoToPause()
	{//SI NO EXISTE COOLDOWN Y NO ESTAS SALIENDO DEL DIALOGO DESDE PAUSA
		if (!m_Cooldown && !MonoSingleton<BlackFadeManager>.Instance.Pause && !MonoSingleton<DialogueManager>.Instance.TutorialNotPause)
		{
				StartCoroutine(WaitCooldown());
				MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
				MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
				StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.PAUSE));
		}
	}
    #endregion
    #region METODOS ESPERA CLICK
    //FUNCION PARA ESPERAR COOLDOWN ENTRE CLICKS
    public IEnumerator WaitCooldown()
	{
		// Calls made while a cooldown is running do nothing, so repeated actions never extend the
		// window. Only the first caller decides when m_Cooldown clears.
		if (!m_Cooldown)
		{
			m_Cooldown = true;
            // Real time is used, not scaled time, because the pause sets Time.timeScale to 0. A
            // scaled timer would never run out there, and every pause button gated on the cooldown
            // would stay dead. With COOLDOWN_TIME 0.2, a click at 10.00 s frees input on the first
            // frame at or after 10.20 s.
            float start = Time.realtimeSinceStartup;
            while(Time.realtimeSinceStartup < start + COOLDOWN_TIME) {
                yield return null;
            }
            m_Cooldown = false;
		}
	}
    #endregion
    #region METODOS CONTEXTUALES
    #region METODO RESPONDER OPCIONES ANTES O DESPUES(customer moriristas)
    //funcion para responder una opcion de antes de los servicios cuando termina el dia
    public void OptionSelected(int option)
	{
		if (!MonoSingleton<BlackFadeManager>.Instance.Pause)
		{
			// With no selected customer, the option goes to the assistant election, run on
			// GameManager. A selected customer without a special action drops the option, but the
			// selector window still closes.
			if (MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
			{
				MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantElection(option));
			}
			else if (MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction != null)
			{
				MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction.OptionSelected(option));
			}
			MonoSingleton<GameManager>.Instance.DeactiveSelectorWindow();
		}
	}
    #endregion
    #region METODOS COMPROBAR DOCUMENTACION-PRECIO-FOTO
    //FUNCION PARA COMPROBAR FOTOS/GETS SON CORRECTOS O NO
    public void CheckPictureID()
	{
		if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null)
		{
			if (!MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie || MonoSingleton<DialogueManager>.Instance.PauseTutorial)
			{
				// The value passed is true when the photo is genuine.
				bool? _fake = !MonoSingleton<GameManager>.Instance.SelectedCustomer.FakePhoto;
				MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.CheckDocumentation(DocumentCheck.ID_PICTURE, _fake);
			}
		}
	}
	public void CheckMoney()
	{
		// CanCheckMoney can turn money checks off by itself, even with a customer selected.
		if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && CanCheckMoney)
		{
			if (!MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie || MonoSingleton<DialogueManager>.Instance.PauseTutorial)
			{
				// The BRIBERY slot is cast to Bribery, so it must hold that type. The state checks
				// the amount first, and the tutorial inspection then runs as well.
				uint amount = ((Bribery)MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)Clipboard.Document.BRIBERY]).Amount;
				MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.CheckMoney(amount);

				if( MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction is SpecialTutorial )
				{ //El bote no se controla en el estado, en el tutorial también se debería poder abrir el bote y que diga los avisos correspondientes
					MonoSingleton<GameManager>.Instance.SelectedCustomer.StartCoroutine(((SpecialTutorial)MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction).Inspect(KindInspection.BRIBERY));
				}
			}
		}
	}
	//FUNCION PARA COMPROBAR DATOS ID-NIE O PASAPORTE CORRECTOS O NO
	public void CheckDataID()
	{
		if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null)
		{
			if (!MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie || MonoSingleton<DialogueManager>.Instance.PauseTutorial)
			{
                // The tutorial customer is handled first and never reaches the state's ID checks.
                if (MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction is SpecialTutorial)
                {//SI ES CUSTOMER TUTORIAL
                    MonoSingleton<GameManager>.Instance.SelectedCustomer.StartCoroutine(((SpecialTutorial)MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction).Inspect(KindInspection.ID_DATA));
                }
                else if (MonoSingleton<GameManager>.Instance.SelectedCustomer.FakeID)
                {//SI TIENE ID FAKE
                    // A fake ID is reported before, and instead of, any age check.
                    MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.CheckDocumentation(DocumentCheck.ID_FAKE, false);
				}else{
					//IDFAKE=EDAD
					bool isCorrectAge;
                    //BADAGE==FOTOFAKE
                    if (MonoSingleton<GameManager>.Instance.SelectedCustomer.BadAge)
                    {//ES0
                        // FakeID is false on this branch, so only FakePhoto decides. BadAge false
                        // gives true. BadAge true with a fake photo gives true. BadAge true with a
                        // genuine photo gives false.
                        if (MonoSingleton<GameManager>.Instance.SelectedCustomer.FakeID || MonoSingleton<GameManager>.Instance.SelectedCustomer.FakePhoto)
                            isCorrectAge = true;
                        else
                            isCorrectAge = false;
                    }
                    else
                    {//ES 1
                        isCorrectAge = true;
                    }
					//EJECTUAR INFORMACION DEL CHECKDOCUMENTATION ID_DATA E ISCORRECTAGE
					MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.CheckDocumentation( DocumentCheck.ID_DATA, isCorrectAge ) ;
				}
			}
		}
	}
	//FUNCION PARA COMPROBAR EL VOLANTE
	public void CheckFlyer()
	{
		// Unlike the other checks, this one does not test for a selected customer; one must be
		// selected before it is called.
		if (!MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie || MonoSingleton<DialogueManager>.Instance.PauseTutorial)
		{
			// m_IsCorrect is nullable and is passed on unchanged, null included.
			bool? _correct = MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)Clipboard.Document.FLYER].m_IsCorrect;
			MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.CheckDocumentation(DocumentCheck.FLYER, _correct);
		}
	}
	#endregion
	#region METODO DESDE CLIPBOARD PAUSAR JUEGO
	//ENTRAR EN PAUSA DESDE EL CLIPBOARD
	public IEnumerator EnterInPause()
	{// SI TU NO ESTAS EN PAUSA Y NO ESTAS DENTRO DE LA RAYA ENTRE LAS SITUACIONES DE PAUSA Y NE EL MENU NO ESTA EN OPCIONES NI EN PAUSA NI EN HELP
		// Entering is refused while already paused or in a pause transition, and when the
		// clipboard already shows PAUSE, OPTIONS or HELP. m_PauseFade is raised first, so Pause
		// reports true at once, and neither this coroutine nor ExitPause can start again while it
		// waits.
		if (!m_InPause && !m_PauseFade && MonoSingleton<CanvasManager>.Instance.GetMenuClipboard() != Clipboard.Menu.PAUSE && MonoSingleton<CanvasManager>.Instance.GetMenuClipboard() != Clipboard.Menu.OPTIONS && MonoSingleton<CanvasManager>.Instance.GetMenuClipboard() != Clipboard.Menu.HELP) { 
			// ESTAS EN LA RAYA
			m_PauseFade = true;
			//ESTA EL CLIPBPARD CON FADE O CLIPBPARD EN TRANSICION ESPERAS A QUE CLPBOARD CAMBIE
			while (MonoSingleton<CanvasManager>.Instance.GetStateClipboard() == Clipboard.State.TRANSITION || MonoSingleton<CanvasManager>.Instance.DoingFade)
			{
				yield return null;
			}
			//IDIOMA
			switch (MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage())
			{
				#region CASOS--ACTUALIZAR IDIOMAS SELECCIONABLES PARA NUEVOS IDIOMAS
				case LanguageManager.Language.SPA:
					m_LanguageChanged = 0;
					break;
				
				case LanguageManager.Language.ENG:
					m_LanguageChanged = 1;
					break;

				case LanguageManager.Language.FRE:
					m_LanguageChanged = 2;
					break;
				
				case LanguageManager.Language.GER:
					m_LanguageChanged = 3;
					break;
				#endregion
			}
			//ACTUALIZAR TEXTO
			m_Language.text = MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage().ToString();
			//TAREAS
			//MOVER DIALOGOS I FLECHAS Y SELECTOR DE VENTANAS
			MonoSingleton<CanvasManager>.Instance.m_ContainerDialogues.transform.SetParent(MonoSingleton<CanvasManager>.Instance.m_ContainerPause.transform);
            // Dialogues, the arrow and both selector windows move under the pause containers.
            // ExitPause moves the same four back, so the two lists must match.
            MonoSingleton<CanvasManager>.Instance.m_Arrow.transform.SetParent(MonoSingleton<CanvasManager>.Instance.m_ContainerPauseArrow);
            MonoSingleton<CanvasManager>.Instance.m_ContainerSelectorWindow3.transform.SetParent(MonoSingleton<CanvasManager>.Instance.m_ContainerPause.transform);
			MonoSingleton<CanvasManager>.Instance.m_ContainerSelectorWindow2.transform.SetParent(MonoSingleton<CanvasManager>.Instance.m_ContainerPause.transform);
            //SI RAW.BUTTONS
            if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null){
			  for (int i=0; i< MonoSingleton<CanvasManager>.Instance.Buttons.Count; i++)
			  {
				  // m_WasButtonActiveBeforeThePause holds five entries, so CanvasManager.Buttons
				  // must not hold more than five or this indexing throws. ExitPause writes these
				  // flags back only if a customer is still selected at that moment.
				  m_WasButtonActiveBeforeThePause[i] = MonoSingleton<CanvasManager>.Instance.Buttons[i].interactable;//RESPONDER SI ESTABAS O NO EN BOTON PERSONA CLICKADA
				  MonoSingleton<CanvasManager>.Instance.Buttons[i].interactable = false;
			  }		
			}
            //SI RAW.SELECTOR-WINDOW-3 ACTIVO
			if (MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow3[0].interactable)
			{
				// Only the first button of each selector is checked. If it is interactable, the
				// whole selector is disabled and its flag is set so ExitPause re-enables every
				// button. Each list needs at least one entry.
				isSelectorActive3 = true;//VARIABLE PARA ESPERAR AL MOMENTO QUE QUIZAS CAMBIE DE NUEVO EL NUMERO DE VENTANAS
				for (int i = 0; i < MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow3.Count; i++) {
					MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow3[i].interactable = false;//PARARLO
				}
			}
            //SI RAW.SELECTOR-WINDOW-2
            if (MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow2[0].interactable)
			{
				isSelectorActive2 = true;//VARIABLE PARA ESPERAR AL MOMENTO QUE QUIZAS CAMBIE DE NUEVO EL NUMERO DE VENTANAS
				for (int i = 0; i < MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow2.Count; i++) {
					MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow2[i].interactable = false;//PARARLO
				}
			}
            //FADE ÉN BACKGROUND TRUE
			StartCoroutine(MonoSingleton<CanvasManager>.Instance.FadeBackgroundPause(true));
			//GUARDAR EL MENU ACTIVO Y CAMBIAR A PAUSA
			m_ClipboardMenu = MonoSingleton<CanvasManager>.Instance.GetMenuClipboard();

			// The current menu is stored before switching to PAUSE, so ExitPause can restore it.
			yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.PAUSE));

			// SI EL CLIPBOARD ESTA DESACTIVADO PONGO A ACTIVADO
			m_ClipboardState = MonoSingleton<CanvasManager>.Instance.GetStateClipboard();
			// The state is recorded before the clipboard is opened; ExitPause reads it to choose
			// its exit path.
			if (m_ClipboardState == Clipboard.State.DEACTIVATE) {
				yield return StartCoroutine (MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard ());
			}

			MonoSingleton<BlackFadeManager>.Instance.ChangeCursor();
			// Time is frozen only after the menu change and the clipboard opening have finished,
			// and m_InPause is set after that. Until then m_PauseFade alone keeps Pause true.
			Time.timeScale = 0;
			m_InPause = true;//ENTRAR EN MENU PAUSA TRUE
			m_PauseFade = false;//SALIENDO DE PAUSA Y ENTRANDO EN OTRO SITIO DEL JUEGO LA RAYA FALSE
		}
	}

    //SALIR DE LA PAUSA PARA ENTRAR EN EL BUCLE DE JUEGO
	public IEnumerator ExitPause()
	{
		if (m_InPause && !m_PauseFade) 
		{
			// Pause is left only from the PAUSE, OPTIONS or HELP menus. From any other menu the
			// call does nothing and time stays frozen.
			if (MonoSingleton<CanvasManager>.Instance.GetMenuClipboard () == Clipboard.Menu.PAUSE || MonoSingleton<CanvasManager>.Instance.GetMenuClipboard () == Clipboard.Menu.OPTIONS || MonoSingleton<CanvasManager>.Instance.GetMenuClipboard() == Clipboard.Menu.HELP) {

				// PREGUNTA DEL CONFIRMAR COSAS
				MonoSingleton<CanvasManager>.Instance.CancelConfirmDialogue ();	

				m_PauseFade = true;//ESTAS ENTRE SITUACIONES DE PAUSA A NO PAUSA

				// Volumes go back to the saved options. Slider moves that were heard live but
				// never applied through ApplyChanges are dropped on leaving pause.
				MonoSingleton<AudioManager>.Instance.SetFXVolume (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume);
				MonoSingleton<AudioManager>.Instance.SetMusicVolume (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume, true);//MUSICA_EXCEPTO PREPARACION

				#region TAREAS
				//DIALOGUES Y ARROW Y SELECTORES
				MonoSingleton<CanvasManager>.Instance.m_ContainerDialogues.transform.SetParent (MonoSingleton<CanvasManager>.Instance.m_ContainerNotPause.transform);
				MonoSingleton<CanvasManager>.Instance.m_Arrow.transform.SetParent (MonoSingleton<CanvasManager>.Instance.m_ContainerArrow);
				MonoSingleton<CanvasManager>.Instance.m_ContainerSelectorWindow3.transform.SetParent (MonoSingleton<CanvasManager>.Instance.m_ContainerNotPause.transform);
				MonoSingleton<CanvasManager>.Instance.m_ContainerSelectorWindow2.transform.SetParent (MonoSingleton<CanvasManager>.Instance.m_ContainerNotPause.transform);
				// Time is restored before the clipboard coroutines below are awaited. m_PauseFade
				// stays true until they finish, so Pause still reports true during that wait.
				Time.timeScale = 1;//ORIGINAL TIMESCALE
                                   //CLIPBOARD FADE

                StartCoroutine(MonoSingleton<CanvasManager>.Instance.FadeBackgroundPause(false));
				//SI SELECTEDCUSTOMER ES DIFERENTE NULO...RESTAURAR LOS BOTONES
				if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null){
					for (int i=0; i < MonoSingleton<CanvasManager>.Instance.Buttons.Count; i++){
						MonoSingleton<CanvasManager>.Instance.Buttons[i].interactable = m_WasButtonActiveBeforeThePause[i];
					}		
				}
				if (isSelectorActive3){
					isSelectorActive3 = false ;
					for (int indexButton=0; indexButton< MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow3.Count; indexButton++)
					{
						MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow3[indexButton].interactable = true;
					}
				}
				if (isSelectorActive2){
					isSelectorActive2 = false ;
					for (int indexButton=0; indexButton< MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow2.Count; indexButton++)
					{
						MonoSingleton<CanvasManager>.Instance.ButtonsSelectorWindow2[indexButton].interactable = true;
					}
				}
				#endregion

				// The recorded state picks the exit path. DEACTIVATE restores the menu shown
				// before pausing; any other state toggles the clipboard. ComeBack forces
				// DEACTIVATE and the post-it methods force ACTIVATE to choose between them.
				if (m_ClipboardState == Clipboard.State.DEACTIVATE) 
				{
					 yield return StartCoroutine (MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard (m_ClipboardMenu));
				}
				else
					{ 
						yield return StartCoroutine (MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard ());
					}

				m_InPause = false; //ya no esta en pausa
				m_PauseFade = false;//ya no entre situaciones entre pausa y no pausa
			}	
		}
	}

	//FUNCION IR A LAS OPCIONES DESDE EL CLIPBOARD
	public void GoToOptions()
	{	//SI NO TIENE COOLDOWN
		if (!m_Cooldown) 
		{ //SONIDO, FLUJO
				MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
				StartCoroutine(WaitCooldown());
				
				StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.OPTIONS));
		}
	}
	// FUNCION PARA MOSTRAR EL DIALOGO DE CONFIRMAR SALIDA
	public void Exit()
	{
		if (!m_Cooldown) 
		{//FUNCION SI NO TIENES ESPERA
				StartCoroutine(WaitCooldown());
				// ExitPause cancels this confirmation through CancelConfirmDialogue.
				MonoSingleton<CanvasManager>.Instance.MenuButtons(false);//MENU BORRADO VELOCIDAD Y QUITAR
				MonoSingleton<CanvasManager>.Instance.ConfirmDialogue.SetActive(true);//ENSEÑAR CONFIRMAR DIALOGO
				MonoSingleton<CanvasManager>.Instance.m_BackgroundPause.gameObject.SetActive(true);//ENSEÑAR EL FONDO PAUSA
		}
	}
	//FUNCION PARA VOLVER A PAUSA DESDE OPCIONES
	public void ComeBack()
	{ //SI NO TIENE LA FUNCION COOLDOWN
		if (!m_Cooldown)
		{ //SONIDO
				MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
				StartCoroutine(WaitCooldown());
				// ExitPause is not started while a pause transition runs. DEACTIVATE makes it
				// restore the menu that was open before pausing.
				if (!m_PauseFade)//SI TE HAS PULSADO ANTES VUELVE A PAUSE
				{//NO PASARLO POR EL ACTIVATE
					m_ClipboardState = Clipboard.State.DEACTIVATE;
					StartCoroutine(ExitPause());
				}
		}
	}
	//FUNCION CAMBIO IDIOMA EN MENU PAUSA
	public void Languages(bool plus)
	{
		MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
		if (plus)
		{ //SUMAS 1 pulsas boton
			// Four languages use indexes 0 to 3, in the order SPA, ENG, FRE, GER. Plus from 3
			// wraps to 0 and minus from 0 wraps to 3. Adding a language means changing this range
			// and the index switches in SetInitialValues, EnterInPause, ApplyChanges and
			// SaveValues together.
			m_LanguageChanged++;
			if (m_LanguageChanged >= 4)
			{//SI 4 O MÁS->TERMINA ZERO
				m_LanguageChanged = 0;
			}
		}else{
			//RESTA UNO
			m_LanguageChanged--;
			if (m_LanguageChanged < 0)
			{ //...SI LLEGAS A MENOS 1 VAS A 3
				m_LanguageChanged = 3;
			}
		}
		//ACTUALIZAR TEXTO DEL IDIOMA
		switch (m_LanguageChanged)
		{
			case 0:
				m_Language.text = "ESP";
				break;
			case 1:
				m_Language.text = LanguageManager.Language.ENG.ToString();
				break;
			case 2:
				m_Language.text = LanguageManager.Language.FRE.ToString();
				break;
			case 3:
				m_Language.text = LanguageManager.Language.GER.ToString();
				break;
		}
	}
	//FUNCION CAMBIAR RESOLUCION
	public void changeResolution(bool plus)
	{//SON		
		MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
		if (plus)
		{//SUMAS 1 AL PULSAR
			m_ResolutionChanged++;
			// Steps wrap through m_Resolutions. With 3 entries, plus from 2 goes to 0 and minus
			// from 0 goes to 2. Only the label changes here.
			if (m_ResolutionChanged >= m_Resolutions.Length) 
			{
				m_ResolutionChanged = 0; //TERMINA ZERO
			}
		}
		else
		{//RESTA AL PULSAR
			m_ResolutionChanged--;
			if (m_ResolutionChanged < 0) 
			{
				m_ResolutionChanged = m_Resolutions.Length - 1 ; //VAS A LA ULTIMA
			}
		}
		m_Resolution.text = m_Resolutions[m_ResolutionChanged].width + " x " + m_Resolutions [m_ResolutionChanged].height; 
	}
	//FUNCION PARA ACTIVAR O DECTIVAR VENTANA
	public void ActiveDeactiveWindowed()
	{   
		// The first call plays no sound and later ones play CHECK. The toggle value is only stored
		// as pending here.
		if (!m_FlagFirstTimeWindowed)
		{ //MUSICA
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.CHECK);
		}
		//ES SIEMPRE FALSE
		m_FlagFirstTimeWindowed = false;
        //ACTUALIZAR BOTON
        m_IsWindowedChanged = m_ToggleWindowed.isOn;
	}
	//FUNCION PARA CAMBIAR CALIDAD
	public void changeQuality(bool plus)
	{//SONIDO
		MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
		if (plus)
		{ //SUMAS 1
			m_LevelOfQualityChanged++;
			// Wraps through the project's quality levels. The key uses the level's name: a level
			// named "High" gives "CLIPBOARD_QUALITY_High".
			if (m_LevelOfQualityChanged >= QualitySettings.names.Length)
			{
				m_LevelOfQualityChanged = 0;//VUELVES AL PRIMERO
			}
		}else{
			//RESTAS 1
			m_LevelOfQualityChanged--;
			if (m_LevelOfQualityChanged < 0)
			{
				m_LevelOfQualityChanged = QualitySettings.names.Length - 1;//VUELVES AL ULTIMO
			}
		}
		//TEXTO DE CALIDAD
		QualityText.Key = "CLIPBOARD_QUALITY_" + QualitySettings.names[m_LevelOfQualityChanged];
	}
	//FUNCION PARA CAMBIAR MODOS DE TEXTO
	public void changeTextsMode(bool plus)
	{//SON
		MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
		if (plus)
		{ //SUMAS 1
			m_TextModeIndexChanged++;
			// Only two text modes, 0 and 1, are cycled. The index is cast to
			// DialogueManager.eTextModes to build the localization key, so both values must exist
			// in that enum.
			if (m_TextModeIndexChanged >= 2)
			{
				m_TextModeIndexChanged = 0;//TERMINAS ZERO
			}
		}else{
			m_TextModeIndexChanged--;//RESTAS 1
			if (m_TextModeIndexChanged < 0)
			{
				m_TextModeIndexChanged = 1;//VAS A 1
			}
		}
		//PONE TEXTO DISLEXIA
		TextsModeText.Key = "CLIPBOARD_TEXTSMODE_" + ((DialogueManager.eTextModes)m_TextModeIndexChanged).ToString();
	}
	//FUNCION CAMBIAR EL VOLUMEN DE LA MUSICA
	public void changeVolumeMusic()
	{
		// Music volume is heard live but saved only by ApplyChanges. ExitPause and SaveValues
		// bring back the saved value.
		m_MusicVolumeChanged = m_SliderMusicVolume.value;
		MonoSingleton<AudioManager>.Instance.SetMusicVolume(m_MusicVolumeChanged, true);
	}
	//FUNCION PARA CAMBIAR EL VOLUMENT DE LOS FX
	public void changeVolumeFX()
	{//MUSICA
		AudioManager.FXSounds _sound = AudioManager.FXSounds.BUTTON;
		// The button sound is not restarted while it is already playing, so dragging the slider
		// does not stack copies.
		if (!MonoSingleton<AudioManager>.Instance.IsPlayingSound(_sound))
		{
			MonoSingleton<AudioManager>.Instance.PlayFX(_sound);
		}
		//LUEGO ACTUALIZA EL VOLUMEN 
		m_FXVolumeChanged = m_SliderVolumeFX.value;
		MonoSingleton<AudioManager>.Instance.SetFXVolume(m_FXVolumeChanged);
	}
    
    /// <summary>
    /// Only the pending values and the sliders change here. Nothing is saved until ApplyChanges.
    /// </summary>
    public void RestoreDefaultValues()
	{ //VOLVER POR DEFECTO LOS VOLUMENES DE MUSICA Y FX
		if (!m_Cooldown)
		{
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
			StartCoroutine(WaitCooldown());
			m_FXVolumeChanged = DEFAULT_VOLUME_FX;
			m_MusicVolumeChanged = DEFAULT_VOLUME_MUSIC;

			m_SliderVolumeFX.value = m_FXVolumeChanged;
			m_SliderMusicVolume.value = m_MusicVolumeChanged;
		}
    }
	//FUNCION PARA APARECER EL OUTLINE CUANDO TE MUEVES EN MOVIMIENTO JOYSTICK
	public void FeedBackOutLine()
	{
		// The bounds are checked, so an out-of-range position does nothing. Only the first
		// customer of the slot gets the outline.
		if(m_CurrentPosition >= 0 && m_CurrentPosition < MonoSingleton<GameManager>.Instance.PositionQueue.Count && MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers.Count > 0)
		{
			MonoSingleton<GameManager>.Instance.PositionQueue[m_CurrentPosition].Customers[0].Controller.SetOutlineActive(true);
		}
	}
    //FUNCION PARA APLICAR CAMBIO DE INDIOMA
    public void ApplyChanges(bool goToPause = true)
	{
		// Text mode and volumes are copied into the saved options first, then the language is
		// selected. The options are saved at the end whether or not goToPause returns to the pause
		// menu.
		if(m_TextModeIndexChanged != MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex){
			MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = m_TextModeIndexChanged;
		}
		if (m_FXVolumeChanged != MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume)
		{
			MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume = m_FXVolumeChanged;
		}
		if (m_MusicVolumeChanged != MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume)
		{
			MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume = m_MusicVolumeChanged;
		}
		//CAMBIO IDIOMA
		switch(m_LanguageChanged)
		{
			// An index outside 0 to 3 selects nothing, so the current language is kept. The saved
			// language is read back afterwards from LanguageManager, so it records what
			// SelectLanguage actually set.
			case 0:
				MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.SPA);
				break;
			case 1:
				MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.ENG);
				break;
			case 2:
				MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.FRE);
				break;
			case 3:
				MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.GER);
				break;
				
		}
		//CAMBIO IDIOMA
		MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language = MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage();
		//EJECUTAR CAMBIO IDIOMIA
		GetLocalizeText.ReLocalizeAll();
		//PAUSA LUEGO
		if (goToPause)
		{
			// MUSICA
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
			StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeMenuClipboard(Clipboard.Menu.PAUSE));
			MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.ChangeDayClipboard();
		}
		//GUARDAS LAS OPCIONES UNA VEZ APLICADAS
		MonoSingleton<SaveLoadData>.Instance.SaveOptions();

	}
    //FUNCION PARA RECUPERAR LOS VALORES GUARDADOS EN OPTIONS
    public void SaveValues(){
		// RECUPERAR LOS VALORES GUARDADOS EN OPTIONS
		m_LanguageChanged = (int)MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language;//IDIOMA
		// This reloads the saved options into the pending fields, labels and sliders, discarding
		// unapplied language, text mode and volume changes. Pending resolution, windowed and
		// quality choices are left as they are.
		m_TextModeIndexChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex;
		m_MusicVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;
		m_FXVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;

		switch (m_LanguageChanged)
		{
			case 0:
				m_Language.text = "ESP";
				break;
			case 1:
				m_Language.text = LanguageManager.Language.ENG.ToString();
				break;
			case 2:
				m_Language.text = LanguageManager.Language.FRE.ToString();
				break;
			case 3:
				m_Language.text = LanguageManager.Language.GER.ToString();
				break;

		}
		//RESETEO DISLEXIA
		TextsModeText.Key = "CLIPBOARD_TEXTSMODE_" + ((DialogueManager.eTextModes)m_TextModeIndexChanged).ToString();
		//ACTUALIZACION CAMBIO
		m_SliderVolumeFX.value = m_FXVolumeChanged;
		m_SliderMusicVolume.value = m_MusicVolumeChanged;
	}
	#endregion
	#endregion
   /// <summary>
   /// Passed to CheckDocumentation together with a nullable bool.
   /// </summary>
   public enum DocumentCheck{//TIPOS DE DOCUMENTACION PARA PONER AL CUSTOMER
		ID_PICTURE,//SI LA FOTO ESTA MAL FALSIFICADA
		ID_DATA,//SI LOS DATOS ESTAN MAL
		ID_FAKE,//SI EL DNI O PASAPORTE FAKE PASADO ANTES DE LA FOTO
		FLYER//SI LOS VOLANTES SIN FALSOS O BUENOS
	}
	//TIPO DE REGISTROS DE INTERACCIONES CON CUSTOMER
	public enum KindInspection{
		NONE,//NO HAY REGISTROS
		DRUNK,//DROGAS
		GUN,//ARMAS
		BAG,//BOLSAS DE BASURA
		ID,//DNI, NIE, Pasaporte y Fotos SOLO
		ID_DATA,//Fecha de caducidad, validez y lugar de nacimiento SOLO
		BRIBERY,//Dinero al pasaporte o DNI, costumbres de leyes no establecidas--DINERO AL DNI
		/// <summary>
		/// Keep COUNT last. Its value, 7, is the number of entries before it.
		/// </summary>
		COUNT
	}
}
