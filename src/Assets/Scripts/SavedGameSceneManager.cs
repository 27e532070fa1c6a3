/*
 * Builds and drives the saved-game selection screen. Each stored day in SaveLoadData becomes a
 * button in a grid with one row per ramification and one column per day, inside a tree panel that
 * scrolls horizontally. Awake sizes the grid and calls LoadDays, which creates the buttons through
 * CreateSavedButtons. After a deletion, RefreshSavedGames destroys the buttons and rebuilds them
 * the same way. Clicks open a load question, or a delete question once ChangeDeleteMode has
 * rebound every button, and ActivateAllButtons(false) blocks the rest of the screen while a
 * question or popup is open. A shared 0.2-second cooldown flag set by WaitCooldown makes the
 * guarded handlers ignore repeated input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.EventSystems;

public class SavedGameSceneManager : MonoBehaviour
{
    /// <summary>
    /// Parent whose children mark the vertical position of each ramification row; Awake takes one
    /// RectTransform per child, so row i of the grid uses the child at index i.
    /// </summary>
    public GameObject Row;
    /// <summary>
    /// Reference placed one column to the right of the first row marker; its x distance to that
    /// marker is the column spacing used both for placing buttons and for scrolling.
    /// </summary>
    public RectTransform AuxRow;
    /// <summary>
    /// Posiciones de las 3 filas
    /// </summary>
    private RectTransform[] m_RowPositions;
    /// <summary>
    /// Primera fila
    /// </summary>
    private RectTransform row0;

    public GameObject SavedGamePrefab;
    public GameObject SavedGamesTree;
    /// <summary>
    /// Scrolled by changing its anchored x; the value it has in Awake is kept as the leftmost,
    /// unscrolled position.
    /// </summary>
    public RectTransform SavedGamesTreeRectTransform;
    /// <summary>
    /// Guarda la posicion inicial del arbol
    /// </summary>
    private float m_IniPosSavedTree;

    /// <summary>
    /// Guarda las partidas guardadas
    /// </summary>
    private GameObject[][] m_SavedGames = new GameObject[SaveLoadData.MAX_RAMIFICATIONS][];

    public Button Right;
    public Button Left;
    public Button Back;
    public Button NewGame;
    public Button Delete;

    /// <summary>
    /// Columns that fit on screen; the tree only scrolls, and the arrow buttons only appear, when
    /// more day columns than this exist.
    /// </summary>
    private const int MAX_SAVEDGAMES_ON_SCREEN = 6;

    //Dias guardado
    private int m_CurrentSaveCol;
    /// <summary>
    /// Grid cell of the save marked as current, set while its button is created or when a load is
    /// confirmed; CenterView scrolls to this column.
    /// </summary>
    private int m_CurrentSaveRow;
    /// <summary>
    /// One past the highest occupied day column across all ramifications, recomputed by LoadDays;
    /// it stays 0 when nothing is saved.
    /// </summary>
    public int TotalLength = 0;

    /// <summary>
    /// Indica si se ha pulsado delete
    /// </summary>
    private bool m_DeleteOn;

    //Cosas del load y delete
    public GameObject LoadQuestion;
    public Button YesLoad;
    public Text LoadText;
    public GameObject DeleteQuestion;
    public Button YesDelete;
    //Popup para limite dias
    public GameObject ConfirmDialogue;
    public GameObject Arrow;
    public GameObject ModeSelector;
    public GetLocalizeText KeyAutomatic;
    public GetLocalizeText KeyManual;
    public MainMenuUI m_MainMenu;

    private float offset;

    /// <summary>
    /// Indica si se ha pinchado algo y no deja avanzar hasta que no pase un tiempo
    /// </summary>
    private bool m_Cooldown;

    /// <summary>
    /// Calcula la diferencia de posicion entre partidas
    /// </summary>
    private float m_OffsetPosition { get { return AuxRow.anchoredPosition.x - row0.anchoredPosition.x; } }
    /// <summary>
    /// Posicion final arbol partidas guardadas
    /// </summary>
    private float m_FinalPosSavedTree
    {
        get
        {
            // Scrolls left just far enough to bring the last column into the last visible slot.
            // Example: 9 columns, 6 on screen, spacing 150 and start 0 give 0 - 3 * 150 = -450.
            if (TotalLength > MAX_SAVEDGAMES_ON_SCREEN)
                return m_IniPosSavedTree - (TotalLength - MAX_SAVEDGAMES_ON_SCREEN) * m_OffsetPosition;
            else
                return m_IniPosSavedTree;
        }
    }

    public int SaveCol { get { return m_CurrentSaveCol; } }
    public int SaveRow { get { return m_CurrentSaveRow; } }
    public GameObject[][] SavedGames { get { return m_SavedGames; } }
    public bool DeleteFlag { get { return m_DeleteOn; } }

    void Awake()
    {
		// Dialogs and scroll arrows start hidden; ChangePositionSavedTree later decides which
		// arrows to show.
		ConfirmDialogue.gameObject.SetActive(false);
        Left.gameObject.SetActive(false);
        Right.gameObject.SetActive(false);
        LoadQuestion.SetActive(false);
        DeleteQuestion.SetActive(false);
        m_RowPositions = new RectTransform[Row.transform.childCount];
        for (int i = 0; i < Row.transform.childCount; ++i)
        {
            m_RowPositions[i] = Row.transform.GetChild(i).GetComponent<RectTransform>();
        }
        // Every ramification gets a full row of MAX_DAYS slots, so any [ramification][day] index
        // from the save data fits; empty slots stay null, and every loop over the grid skips them.
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            m_SavedGames[i] = new GameObject[SaveLoadData.MAX_DAYS];
        }

        //Eliminamos las partidas que pueda haber en las pantallas
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                m_SavedGames[i][j] = null;
            }
        }

        // Must be read before LoadDays, because button x positions and the scroll limits are
        // computed from this start value and from row0.
        m_IniPosSavedTree = SavedGamesTreeRectTransform.anchoredPosition.x;
        row0 = m_RowPositions[0].GetComponent<RectTransform>();
        LoadDays();

        // Half the width of the visible columns. Example: 6 * 150 / 2 = 450.
        offset = (MAX_SAVEDGAMES_ON_SCREEN * m_OffsetPosition) / 2;
    }

    /// <summary>
    /// Carga las partidas guardadas en pantalla
    /// </summary>
    public void LoadDays()
    {
        // Stored days are indexed [ramification][day]; a slot whose ID equals ID_NULL holds no
        // save.
        SessionStatData[][] savedDays = MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays;

        // Reset so that the width is recomputed from scratch on every rebuild.
        TotalLength = 0;

        //Creamos los botones
        bool first;
        // Ramifications are walked from last to first, and days left to right within each; first
        // stays true until the current row has drawn its rope to a parent.
        for (int i = savedDays.Length - 1; i >= 0; --i)
        {
            first = true;
            for (int j = 0; j < savedDays[i].Length; ++j)
            {
                if (savedDays[i][j].ID != SaveLoadData.ID_NULL)
                {   //Hay una partida

                    // Example: occupied days 0..4 in one row and 0..7 in another leave TotalLength
                    // at 8.
                    if (j + 1 > TotalLength)
                        TotalLength = j + 1;

                    CreateSavedButtons(i, j);
                    // The first day of a row gets the left pushpin. The last slot of the row, or a
                    // day followed by a null entry, gets the right pushpin.
                    if (j == 0)
                        m_SavedGames[i][j].GetComponent<DaySavedGame>().ChangeLeftPushpin();
                    if (j + 1 == savedDays[i].Length || savedDays[i][j + 1] == null)
                        m_SavedGames[i][j].GetComponent<DaySavedGame>().ChangeRightPushpin();

                    // Only the first occupied day of a row other than row 0, past column 0, and
                    // with an empty slot before it, draws a rope up toward the row above.
                    if(i > 0 && j > 0 && first)
                    {
                        if(j == 0 || m_SavedGames[i][j-1] == null)
                        {
                            first = false;
                            m_SavedGames[i][j].GetComponent<DaySavedGame>().RopeToParent[0].SetActive(true);
                            // k counts extra rope segments. While a row above is empty at both
                            // this column and the one before, one more segment is lit, down to row
                            // 1. Example: a branch at column 3 of row 3, with row 2 empty at
                            // columns 2 and 3 and row 1 occupied at column 2, lights segments 0
                            // and 1.
                            int k = 0;
                            for(int l = i-1; l > 0; --l)
                            {
                                if (savedDays[l][j - 1].ID == SaveLoadData.ID_NULL && savedDays[l][j].ID == SaveLoadData.ID_NULL)
                                {
                                    ++k;
                                    m_SavedGames[i][j].GetComponent<DaySavedGame>().RopeToParent[k].SetActive(true);
                                }
                                else
                                    break;
                            }
                        }
                    }

                    // The rope to the next day shows only when the following slot in the same row
                    // holds a save.
                    if (j + 1 < savedDays[i].Length && savedDays[i][j + 1].ID != SaveLoadData.ID_NULL)
                        m_SavedGames[i][j].GetComponent<DaySavedGame>().RopeToNext.SetActive(true);
                }
            }
        }
    }

    void Update()
    {
        // ESC closes whichever question is open, the load question first, and otherwise returns to
        // the main menu; it is ignored during the click cooldown.
        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC) && !m_Cooldown)
        {
            if (LoadQuestion.activeSelf)
                NOLoad();
            else if (DeleteQuestion.activeSelf)
                NODelete();
            else
                MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.MAIN_MENU,true);
        }
    }

    /// <summary>
    /// Crea los botones y los coloca en las posiciones correspondientes
    /// </summary>
    /// <param name="i">Fila, ramificacion</param>
    /// <param name="j">Columna, dia</param>
    private void CreateSavedButtons(int i, int j)
    {
        // Each button keeps its own SessionStatData, so its click handler and the delete-mode
        // colouring can read it later.
        GameObject auxObject = (GameObject)Instantiate(SavedGamePrefab);
        DaySavedGame savedGame = auxObject.GetComponent<DaySavedGame>();
        savedGame.SaveData = MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[i][j];

        //Localize
        auxObject.transform.GetChild(0).GetComponent<GetLocalizeText>().Localize();
        Text day = auxObject.transform.GetChild(0).GetComponent<Text>();
        // The label shows the column plus 2, so the button in column 0 reads as day 2.
        day.text = day.text + " " + (j+2);

        auxObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());

            // Loading is allowed for the last day of a ramification, or for any day while free
            // ramifications remain; otherwise the limit popup opens instead of the question.
            if (MonoSingleton<SaveLoadData>.Instance.SavedGame.LastInRamification(savedGame.SaveData.ID) ||
                MonoSingleton<SaveLoadData>.Instance.SavedGame.FreeRamifications())
            { //Es el último dia de la ramificación   
                LoadText.text = GetLoadText(savedGame.SaveData);
                LoadQuestion.SetActive(true);
                ActivateAllButtons(false);

                // The Yes button receives this load action; NOLoad removes it if the question is
                // cancelled.
                YesLoad.onClick.AddListener(() =>
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
                    StartCoroutine(WaitCooldown());

                    MonoSingleton<SaveLoadData>.Instance.CurrentSessionDataID = savedGame.SaveData.ID;
                    // The level to load is the saved day ID plus one. Example: DayID 3 loads level
                    // 4.
                    MonoSingleton<LevelManager>.Instance.LevelToLoad = savedGame.SaveData.Day.DayID + 1;
                    // Session ID, level and time line are all set before PlayClick starts the day.
                    MonoSingleton<SaveLoadData>.Instance.UpdateTimeLine(savedGame.SaveData);
                    PlayClick();
                });
            }
            else
            {
                ConfirmDialogue.SetActive(true);
                ActivateAllButtons(false);
            }
        });

        // The current save is tinted green and its cell is recorded for CenterView; if several
        // saves are flagged, the last one created wins.
        if (savedGame.SaveData.CurrentSaveData)
        {
            auxObject.GetComponent<Button>().image.color = Color.green;
            m_CurrentSaveCol = j;
            m_CurrentSaveRow = i;
        }

        // Parented without keeping its world position, so the anchored position set next is
        // relative to the tree. x is start + spacing * column and y is the row marker's y.
        // Example: start 0, spacing 150 and column 2 give x 300.
        auxObject.transform.SetParent(SavedGamesTree.transform, false);
        auxObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_IniPosSavedTree + m_OffsetPosition * j, m_RowPositions[i].anchoredPosition.y);
        m_SavedGames[i][j] = auxObject;
    }

    /// <summary>
    /// Mueve el arbol partida a la derecha
    /// </summary>
    /// <param name="toRight"></param>
    public void MoveSavedTree(bool toRight)
    {
        if(!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());

            Vector2 posAux = SavedGamesTreeRectTransform.anchoredPosition;
            // Moving right shifts the tree left by one column spacing to reveal later days, and
            // moving left shifts it back; ChangePositionSavedTree then clamps the result.
            posAux.x = SavedGamesTreeRectTransform.anchoredPosition.x + ((toRight) ? m_OffsetPosition * -1f : m_OffsetPosition);
            ChangePositionSavedTree(posAux);
        }
    }

    /// <summary>
    /// Cambia la posición del arbol de partidas
    /// </summary>
    /// <param name="position">Casilla a la que tiene que ir</param>
    public void RepositionSavedTree(int position)
    {
        Vector2 posAux = SavedGamesTreeRectTransform.anchoredPosition;
        // Puts the given column at the left edge. Example: start 0, spacing 150 and column 4 give
        // -600, which is clamped to -450 when there are 9 columns.
        posAux.x = m_IniPosSavedTree - (position * m_OffsetPosition); 
        ChangePositionSavedTree(posAux);
    }

    /// <summary>
    /// Cambia la posición del arbol de partidas
    /// </summary>
    /// <param name="posAux">Posición a la que tiene que ir</param>
    private void ChangePositionSavedTree(Vector3 posAux)
    {
            // Clamps x between the final and initial positions and shows only the arrows that can
            // still move. The 1-unit margin snaps any position within one unit of an end onto that
            // end. With 6 columns or fewer, the tree stays fixed and both arrows are hidden.
            // Example: start 0, end -450 and x -449.5 snap to -450 and hide Right.
            if (TotalLength <= MAX_SAVEDGAMES_ON_SCREEN)
            {
                posAux.x = m_IniPosSavedTree;
                Left.gameObject.SetActive(false);
                Right.gameObject.SetActive(false);
            }
            else if (posAux.x + 1 >= m_IniPosSavedTree)
            {
                posAux.x = m_IniPosSavedTree;
                Left.gameObject.SetActive(false);
                Right.gameObject.SetActive(true);
            }
            else if (posAux.x - 1 <= m_FinalPosSavedTree)
            {
                posAux.x = m_FinalPosSavedTree;
                Left.gameObject.SetActive(true);
                Right.gameObject.SetActive(false);
            }
            else
            {
                Left.gameObject.SetActive(true);
                Right.gameObject.SetActive(true);
            }

        SavedGamesTreeRectTransform.anchoredPosition = posAux;
    }
    
    /// <summary>
    /// Al pulsar el boton pone el modo borrar
    /// </summary>
    public void DeleteMode()
    {
        // Guarded by the cooldown; ChangeDeleteMode itself has no guard.
        if(!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());
            ChangeDeleteMode();
        }
    }

    /// <summary>
    /// Pone o quita el modo borrar
    /// </summary>
    public void ChangeDeleteMode()
    {
        Color aux;
        // The flag flips first so that the loop below colours and rebinds every button for the new
        // mode.
        if (m_DeleteOn)
        {
            m_DeleteOn = false;
            aux = Color.white;
        }
        else
        {
            m_DeleteOn = true;
            aux = Color.red;
        }

        //Pone en rojo las opciones disponibles
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedGames[i][j] != null)
                {
                    // In delete mode all buttons turn red, the current save included. When the
                    // mode is left they turn white again, except the current save, which returns
                    // to green.
                    if (m_SavedGames[i][j].GetComponent<DaySavedGame>().SaveData.CurrentSaveData && !m_DeleteOn)
                        m_SavedGames[i][j].GetComponent<Button>().image.color = Color.green;
                    else
                        m_SavedGames[i][j].GetComponent<Button>().image.color = aux;

                    //Activa el papel
                    m_SavedGames[i][j].GetComponent<DaySavedGame>().PaperMill.enabled = m_DeleteOn;
                    // Replaces the click handler, so the button asks to delete in delete mode and
                    // to load otherwise.
                    SetLoadDeleteButton(i, j, m_DeleteOn);
                }
            }
        }
    }

    /// <summary>
    /// Desactiva el load y activa el delete
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    private void SetLoadDeleteButton(int i, int j, bool delete)
    {
        // Old listeners are removed first, so each button keeps a single handler. i and j are
        // parameters, so each lambda keeps its own cell.
        m_SavedGames[i][j].GetComponent<Button>().onClick.RemoveAllListeners();
        m_SavedGames[i][j].GetComponent<Button>().onClick.AddListener(() =>
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());

            // In this load handler the ramification check runs when Yes is pressed, not on the
            // first click as in CreateSavedButtons; if the check fails, the limit popup opens.
            if (!delete)
            {
                LoadText.text = GetLoadText(MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[i][j]);
                LoadQuestion.SetActive(true);
                ActivateAllButtons(false);

                // Clearing before adding stops the action of an earlier question from also running
                // on Yes.
                YesLoad.onClick.RemoveAllListeners();
                YesLoad.onClick.AddListener(() =>
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
                    StartCoroutine(WaitCooldown());

                    if (MonoSingleton<SaveLoadData>.Instance.SavedGame.LastInRamification(
                    MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[i][j].ID) ||
                    MonoSingleton<SaveLoadData>.Instance.SavedGame.FreeRamifications())
                    {
                        // The current cell is updated before the day starts.
                        m_CurrentSaveCol = j;
                        m_CurrentSaveRow = i;
                        MonoSingleton<SaveLoadData>.Instance.CurrentSessionDataID =
                            MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[i][j].ID;
                        MonoSingleton<LevelManager>.Instance.LevelToLoad =
                            MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[i][j].Day.DayID + 1;
                        MonoSingleton<SaveLoadData>.Instance.UpdateTimeLine(
                            MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[i][j]);
                        PlayClick();
                    }
                    else
                    {
                        ConfirmDialogue.SetActive(true);
                        ActivateAllButtons(false);
                    }
                });
            }
            else
            {
                DeleteQuestion.SetActive(true);
                ActivateAllButtons(false);

                YesDelete.onClick.RemoveAllListeners();
                YesDelete.onClick.AddListener(() =>
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
                    StartCoroutine(WaitCooldown());

                    //Borramos
                    MonoSingleton<SaveLoadData>.Instance.RemoveSavedDay(i, j);
                    // The day has just been removed from the save data, and the whole grid is
                    // rebuilt from that data.
                    RefreshSavedGames();
                    DeleteQuestion.SetActive(false);
                    // Buttons are re-enabled after the rebuild so that the newly created ones are
                    // included.
                    ActivateAllButtons(true);
                    // With nothing left, the main menu's Cancel is called; otherwise the view
                    // scrolls to the current save column.
                    if (MonoSingleton<SaveLoadData>.Instance.SavedGame.IsEmpty())
                        m_MainMenu.Cancel();
                    else
                        CenterView();
                    // The change is persisted by a SaveGame coroutine started last.
                    StartCoroutine(MonoSingleton<SaveLoadData>.Instance.SaveGame(false, false, true, false));
                });
            }
        });
    }

    /// <summary>
    /// Refresca las partidas guardadas en pantalla
    /// </summary>
    private void RefreshSavedGames()
    {
        //Primero las eliminamos
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedGames[i][j] != null)
                {
                    // DestroyImmediate removes the old buttons at once, before LoadDays creates
                    // their replacements in the same frame.
                    DestroyImmediate(m_SavedGames[i][j]);
                    m_SavedGames[i][j] = null;
                }
            }
        }

        // The rebuilt buttons carry the load handler from CreateSavedButtons, so delete mode is
        // reset to match.
        m_DeleteOn = false;
        LoadDays();
    }

    public void NOLoad()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());
            // Dropping the Yes listener keeps a cancelled load from running the next time the
            // question opens.
            YesLoad.onClick.RemoveAllListeners();
            LoadQuestion.SetActive(false);
            ActivateAllButtons(true);
        }
    }

    public void NODelete()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());
            // Dropping the Yes listener keeps a cancelled deletion from running later.
            YesDelete.onClick.RemoveAllListeners();
            DeleteQuestion.SetActive(false);
            ActivateAllButtons(true);
        }
    }

    /// <summary>
    /// Activa o desactiva los botones para que no se pinche algo cuando no toca
    /// </summary>
    /// <param name="activate"></param>
    public void ActivateAllButtons(bool activate)
    {
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedGames[i][j] != null)
                {
                    m_SavedGames[i][j].GetComponent<Button>().interactable = activate;
                }
            }
        }
        Left.interactable = activate;
        Right.interactable = activate;
        Back.interactable = activate;
        NewGame.interactable = activate;
        Delete.interactable = activate;
        // The arrow is hidden while a dialog is open; when buttons are re-enabled, its child
        // Animator gets active set to true.
        Arrow.SetActive(activate);
        if (activate)
            Arrow.transform.GetChild(0).GetComponent<Animator>().SetBool("active", true);
    }

    private void PlayClick()
    {
		// LevelManager loads its values before LoadManager starts the day.
		MonoSingleton<LevelManager>.Instance.LoadValues ();
        MonoSingleton<LoadManager>.Instance.StartDay();
    }

    /// <summary>
    /// Crea una nueva ramificación
    /// </summary>
    public void CreateNewGame()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());
            // A new game needs a free ramification. The time line is cleared, session stats are
            // released and level 0 is selected before the mode selector opens; otherwise the limit
            // popup shows.
            if (MonoSingleton<SaveLoadData>.Instance.SavedGame.FreeRamifications())
            {
                MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine.Clear();
                MonoSingleton<StatManager>.Instance.Release();
                MonoSingleton<LevelManager>.Instance.LevelToLoad = 0;
                ModeSelector.SetActive(true);
                ActivateAllButtons(false);
            }
            else
            {
                ConfirmDialogue.SetActive(true);
                ActivateAllButtons(false);
            }
        }
    }

    /// <summary>
    /// Closes the limit popup and gives control back to the screen.
    /// </summary>
    public void ConfirmClick()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());
            ConfirmDialogue.SetActive(false);
            ActivateAllButtons(true);
        }
    }

    /// <summary>
    /// Scrolls so the current save's column sits at the left edge, clamped by
    /// ChangePositionSavedTree.
    /// </summary>
    public void CenterView()
    {
        RepositionSavedTree(m_CurrentSaveCol);
    }

    /// <summary>
    /// Holds m_Cooldown for 0.2 seconds of real time, unaffected by Time.timeScale, and checks once
    /// per frame.
    /// </summary>
    private IEnumerator WaitCooldown(bool blackFade = false)
    {
        m_Cooldown = true;

        float start = Time.realtimeSinceStartup + 0.2f;
        while (Time.realtimeSinceStartup < start)
        {
            yield return null;
        }
        m_Cooldown = false;
    }

    private string GetLoadText(SessionStatData sesStatDat)
    {
        // The text has the work day label with the day ID plus 2, the money followed by $, a blank
        // line, then the save's date with a localized month name and its time. Example: DayID 3
        // shows day 5.
        string auxText = MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_WORK_DAY") + " ";
        auxText += (sesStatDat.Day.DayID + 2).ToString();
        auxText += Environment.NewLine;
        auxText += MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_CURRENT_MONEY") + " ";
        auxText += sesStatDat.Day.Money.ToString() + " $";
        auxText += Environment.NewLine;
        auxText += Environment.NewLine;
        auxText += sesStatDat.SessionTime.Day.ToString() + " ";
        switch (sesStatDat.SessionTime.Month)
        {
            case 1:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("JANUARY");
                break;
            case 2:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("FEBRUARY");
                break;
            case 3:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("MARCH");
                break;
            case 4:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("APRIL");
                break;
            case 5:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("MAY");
                break;
            case 6:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("JUNE");
                break;
            case 7:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("JULY");
                break;
            case 8:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("AUGUST");
                break;
            case 9:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("SEPTEMBER");
                break;
            case 10:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("OCTOBER");
                break;
            case 11:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("NOVEMBER");
                break;
            case 12:
                auxText += MonoSingleton<LanguageManager>.Instance.GetText("DECEMBER");
                break;
        }
        auxText += " " + sesStatDat.SessionTime.Year.ToString();
        auxText += Environment.NewLine;
        // HH gives a 24-hour clock.
        auxText += sesStatDat.SessionTime.ToString("HH:mm") + " h";

        return auxText;
    }
}
