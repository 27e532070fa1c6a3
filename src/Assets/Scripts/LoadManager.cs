/*
 * Switches between game scenes and keeps the pool of customer assets the game draws from. A scene
 * change runs as a coroutine that fades to black, passes through the LOADING scene and picks
 * music. Load() may then swap the requested scene for another, based on the day and save flags,
 * before loading it by its enum name and fading back in with a header. Customer assets and
 * snapshot textures are loaded from Resources folders into dictionaries keyed by folder plus asset
 * name, and every key handed out is recorded in m_CustomersUsed so the random and fallback picks
 * skip it. LoadAllCustomers, and LoadSocialClasses for social class lookups, must finish before
 * any lookup, because the lookup methods index those dictionaries directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Other code reaches the single instance through MonoSingleton&lt;LoadManager&gt;.Instance, the
/// same way this class reaches GameManager, LevelManager and the other managers.
/// </summary>
public class LoadManager : MonoSingleton<LoadManager>
{
	/// <summary>
	/// Each name except COUNT is passed to LoadSceneAsync as a scene name, so renaming a value
	/// means renaming the scene to match. COUNT sits last and serves as the "no scene yet" value of
	/// m_PreviousScene.
	/// </summary>
	public enum eScene
	{
		SPLASH,		MAIN_MENU,		CINEMATIC,		INGAME,
		SUMMARY,		GAME_OVER,		BOSS,		LOADING,
		TORTURE,		POLICE_LINEUP,		POLAROID,		CREDITS,
		WAREHOUSE,		EPILOGUE,		COUNT,
	}

	#region Private properties
	/// <summary>
	/// Load() may rewrite this before loading, so after a transition it names the scene actually
	/// requested from the SceneManager, not always the one passed to GoToScene.
	/// </summary>
	private eScene m_CurrentScene					= eScene.SPLASH;
	/// <summary>
	/// Starts at COUNT so no real scene matches before the first transition. LoadScene sets it to
	/// the scene being left and never to LOADING.
	/// </summary>
	private eScene m_PreviousScene					= eScene.COUNT;

	/// <summary>
	/// Header text keys for cinematic fades are built by appending the day number, and on some days
	/// a "B", to these prefixes. Day 5, for example, gives START_CINEMATIC_HEADER_5.
	/// </summary>
	private const string START_HEADER			= "START_CINEMATIC_HEADER_";
	private const string END_HEADER				= "END_CINEMATIC_HEADER_";

	/// <summary>
	/// When Load() skips a cinematic, true sends the player to SUMMARY instead of INGAME. The skip
	/// and torture branches both leave it false.
	/// </summary>
	public bool CinematicToSummary				= false;

    /// <summary>
    /// Largest number of customer assets in any non-SPECIAL folder, set by LoadAllCustomers. It
    /// bounds every index scan in OtherCustomer, so those scans do nothing while it is still 0.
    /// </summary>
    int MAX_SUBCLASS;

    /// <summary>
    /// Prebuilt waits of 6, 3, 1.5, 1, 0.5 and 0.2 seconds; each name gives the length in tenths of
    /// a second. A WaitForSeconds can be yielded again, so coroutines can reuse these instead of
    /// allocating new ones.
    /// </summary>
    public WaitForSeconds Delay60 = new WaitForSeconds(6F);
    public WaitForSeconds Delay30 = new WaitForSeconds(3F);
    public WaitForSeconds Delay15 = new WaitForSeconds(1.5F);
    public WaitForSeconds Delay10 = new WaitForSeconds(1F);
    public WaitForSeconds Delay05 = new WaitForSeconds(0.5F);
    public WaitForSeconds Delay02 = new WaitForSeconds(0.2F);
    #endregion

    #region Properties
    /// <summary>
    /// Read-only views; only LoadScene and Load() change the backing fields.
    /// </summary>
    public eScene CurrentScene { get { return m_CurrentScene; } }
    public eScene PreviousScene { get { return m_PreviousScene; } }
    #endregion

    #region Customers resources

    /// <summary>
    /// Resources folders scanned by LoadAllCustomers, laid out as sex, body type, social subclass
    /// and age, and SKINNY body folders carry an extra SKINNY subclass. The positions matter:
    /// AvailableSocialClass reads the subclass at split index 3, and OtherCustomer rebuilds paths
    /// from indexes 0 to 4. Customers/SPECIAL keys split into only three parts.
    /// </summary>
    List<string> ScriptablePath = new List<string>(new string[]
    {
        "Customers/FEMALE/FAT/EMO/MEDIUM",
        "Customers/FEMALE/FAT/EMO/OLD",
        "Customers/FEMALE/FAT/EMO/YOUNG",
        "Customers/FEMALE/FAT/GUIDO/MEDIUM",
        "Customers/FEMALE/FAT/GUIDO/OLD",
        "Customers/FEMALE/FAT/GUIDO/YOUNG",
        "Customers/FEMALE/FAT/HOMELESS/MEDIUM",
        "Customers/FEMALE/FAT/HOMELESS/OLD",
        "Customers/FEMALE/FAT/HOMELESS/YOUNG",
        "Customers/FEMALE/FAT/JUNKIE/MEDIUM",
        "Customers/FEMALE/FAT/JUNKIE/OLD",
        "Customers/FEMALE/FAT/JUNKIE/YOUNG",
        "Customers/FEMALE/FAT/NORMAL/MEDIUM",
        "Customers/FEMALE/FAT/NORMAL/OLD",
        "Customers/FEMALE/FAT/NORMAL/YOUNG",
        "Customers/FEMALE/FAT/PREPPY/MEDIUM",
        "Customers/FEMALE/FAT/PREPPY/OLD",
        "Customers/FEMALE/FAT/PREPPY/YOUNG",
        "Customers/FEMALE/FAT/PUNK/MEDIUM",
        "Customers/FEMALE/FAT/PUNK/OLD",
        "Customers/FEMALE/FAT/PUNK/YOUNG",
        "Customers/FEMALE/FAT/ROCKER/MEDIUM",
        "Customers/FEMALE/FAT/ROCKER/OLD",
        "Customers/FEMALE/FAT/ROCKER/YOUNG",
        "Customers/FEMALE/FAT/YUPPIE/MEDIUM",
        "Customers/FEMALE/FAT/YUPPIE/OLD",
        "Customers/FEMALE/FAT/YUPPIE/YOUNG",
        "Customers/FEMALE/NORMAL/EMO/MEDIUM",
        "Customers/FEMALE/NORMAL/EMO/OLD",
        "Customers/FEMALE/NORMAL/EMO/YOUNG",
        "Customers/FEMALE/NORMAL/GUIDO/MEDIUM",
        "Customers/FEMALE/NORMAL/GUIDO/OLD",
        "Customers/FEMALE/NORMAL/GUIDO/YOUNG",
        "Customers/FEMALE/NORMAL/HOMELESS/MEDIUM",
        "Customers/FEMALE/NORMAL/HOMELESS/OLD",
        "Customers/FEMALE/NORMAL/HOMELESS/YOUNG",
        "Customers/FEMALE/NORMAL/JUNKIE/MEDIUM",
        "Customers/FEMALE/NORMAL/JUNKIE/OLD",
        "Customers/FEMALE/NORMAL/JUNKIE/YOUNG",
        "Customers/FEMALE/NORMAL/NORMAL/MEDIUM",
        "Customers/FEMALE/NORMAL/NORMAL/OLD",
        "Customers/FEMALE/NORMAL/NORMAL/YOUNG",
        "Customers/FEMALE/NORMAL/PREPPY/MEDIUM",
        "Customers/FEMALE/NORMAL/PREPPY/OLD",
        "Customers/FEMALE/NORMAL/PREPPY/YOUNG",
        "Customers/FEMALE/NORMAL/PUNK/MEDIUM",
        "Customers/FEMALE/NORMAL/PUNK/OLD",
        "Customers/FEMALE/NORMAL/PUNK/YOUNG",
        "Customers/FEMALE/NORMAL/ROCKER/MEDIUM",
        "Customers/FEMALE/NORMAL/ROCKER/OLD",
        "Customers/FEMALE/NORMAL/ROCKER/YOUNG",
        "Customers/FEMALE/NORMAL/YUPPIE/MEDIUM",
        "Customers/FEMALE/NORMAL/YUPPIE/OLD",
        "Customers/FEMALE/NORMAL/YUPPIE/YOUNG",
        "Customers/FEMALE/SKINNY/EMO/MEDIUM",
        "Customers/FEMALE/SKINNY/EMO/OLD",
        "Customers/FEMALE/SKINNY/EMO/YOUNG",
        "Customers/FEMALE/SKINNY/GUIDO/MEDIUM",
        "Customers/FEMALE/SKINNY/GUIDO/OLD",
        "Customers/FEMALE/SKINNY/GUIDO/YOUNG",
        "Customers/FEMALE/SKINNY/HOMELESS/MEDIUM",
        "Customers/FEMALE/SKINNY/HOMELESS/OLD",
        "Customers/FEMALE/SKINNY/HOMELESS/YOUNG",
        "Customers/FEMALE/SKINNY/JUNKIE/MEDIUM",
        "Customers/FEMALE/SKINNY/JUNKIE/OLD",
        "Customers/FEMALE/SKINNY/JUNKIE/YOUNG",
        "Customers/FEMALE/SKINNY/SKINNY/MEDIUM",
        "Customers/FEMALE/SKINNY/SKINNY/OLD",
        "Customers/FEMALE/SKINNY/SKINNY/YOUNG",
        "Customers/FEMALE/SKINNY/PREPPY/MEDIUM",
        "Customers/FEMALE/SKINNY/PREPPY/OLD",
        "Customers/FEMALE/SKINNY/PREPPY/YOUNG",
        "Customers/FEMALE/SKINNY/PUNK/MEDIUM",
        "Customers/FEMALE/SKINNY/PUNK/OLD",
        "Customers/FEMALE/SKINNY/PUNK/YOUNG",
        "Customers/FEMALE/SKINNY/ROCKER/MEDIUM",
        "Customers/FEMALE/SKINNY/ROCKER/OLD",
        "Customers/FEMALE/SKINNY/ROCKER/YOUNG",
        "Customers/FEMALE/SKINNY/YUPPIE/MEDIUM",
        "Customers/FEMALE/SKINNY/YUPPIE/OLD",
        "Customers/FEMALE/SKINNY/YUPPIE/YOUNG",
        "Customers/FEMALE/SKINNY/NORMAL/MEDIUM",
        "Customers/FEMALE/SKINNY/NORMAL/OLD",
        "Customers/FEMALE/SKINNY/NORMAL/YOUNG",
        "Customers/MALE/FAT/EMO/MEDIUM",
        "Customers/MALE/FAT/EMO/OLD",
        "Customers/MALE/FAT/EMO/YOUNG",
        "Customers/MALE/FAT/GUIDO/MEDIUM",
        "Customers/MALE/FAT/GUIDO/OLD",
        "Customers/MALE/FAT/GUIDO/YOUNG",
        "Customers/MALE/FAT/HOMELESS/MEDIUM",
        "Customers/MALE/FAT/HOMELESS/OLD",
        "Customers/MALE/FAT/HOMELESS/YOUNG",
        "Customers/MALE/FAT/JUNKIE/MEDIUM",
        "Customers/MALE/FAT/JUNKIE/OLD",
        "Customers/MALE/FAT/JUNKIE/YOUNG",
        "Customers/MALE/FAT/NORMAL/MEDIUM",
        "Customers/MALE/FAT/NORMAL/OLD",
        "Customers/MALE/FAT/NORMAL/YOUNG",
        "Customers/MALE/FAT/PREPPY/MEDIUM",
        "Customers/MALE/FAT/PREPPY/OLD",
        "Customers/MALE/FAT/PREPPY/YOUNG",
        "Customers/MALE/FAT/PUNK/MEDIUM",
        "Customers/MALE/FAT/PUNK/OLD",
        "Customers/MALE/FAT/PUNK/YOUNG",
        "Customers/MALE/FAT/ROCKER/MEDIUM",
        "Customers/MALE/FAT/ROCKER/OLD",
        "Customers/MALE/FAT/ROCKER/YOUNG",
        "Customers/MALE/FAT/YUPPIE/MEDIUM",
        "Customers/MALE/FAT/YUPPIE/OLD",
        "Customers/MALE/FAT/YUPPIE/YOUNG",
        "Customers/MALE/NORMAL/EMO/MEDIUM",
        "Customers/MALE/NORMAL/EMO/OLD",
        "Customers/MALE/NORMAL/EMO/YOUNG",
        "Customers/MALE/NORMAL/GUIDO/MEDIUM",
        "Customers/MALE/NORMAL/GUIDO/OLD",
        "Customers/MALE/NORMAL/GUIDO/YOUNG",
        "Customers/MALE/NORMAL/HOMELESS/MEDIUM",
        "Customers/MALE/NORMAL/HOMELESS/OLD",
        "Customers/MALE/NORMAL/HOMELESS/YOUNG",
        "Customers/MALE/NORMAL/JUNKIE/MEDIUM",
        "Customers/MALE/NORMAL/JUNKIE/OLD",
        "Customers/MALE/NORMAL/JUNKIE/YOUNG",
        "Customers/MALE/NORMAL/NORMAL/MEDIUM",
        "Customers/MALE/NORMAL/NORMAL/OLD",
        "Customers/MALE/NORMAL/NORMAL/YOUNG",
        "Customers/MALE/NORMAL/PREPPY/MEDIUM",
        "Customers/MALE/NORMAL/PREPPY/OLD",
        "Customers/MALE/NORMAL/PREPPY/YOUNG",
        "Customers/MALE/NORMAL/PUNK/MEDIUM",
        "Customers/MALE/NORMAL/PUNK/OLD",
        "Customers/MALE/NORMAL/PUNK/YOUNG",
        "Customers/MALE/NORMAL/ROCKER/MEDIUM",
        "Customers/MALE/NORMAL/ROCKER/OLD",
        "Customers/MALE/NORMAL/ROCKER/YOUNG",
        "Customers/MALE/NORMAL/YUPPIE/MEDIUM",
        "Customers/MALE/NORMAL/YUPPIE/OLD",
        "Customers/MALE/NORMAL/YUPPIE/YOUNG",
        "Customers/MALE/SKINNY/EMO/MEDIUM",
        "Customers/MALE/SKINNY/EMO/OLD",
        "Customers/MALE/SKINNY/EMO/YOUNG",
        "Customers/MALE/SKINNY/GUIDO/MEDIUM",
        "Customers/MALE/SKINNY/GUIDO/OLD",
        "Customers/MALE/SKINNY/GUIDO/YOUNG",
        "Customers/MALE/SKINNY/HOMELESS/MEDIUM",
        "Customers/MALE/SKINNY/HOMELESS/OLD",
        "Customers/MALE/SKINNY/HOMELESS/YOUNG",
        "Customers/MALE/SKINNY/JUNKIE/MEDIUM",
        "Customers/MALE/SKINNY/JUNKIE/OLD",
        "Customers/MALE/SKINNY/JUNKIE/YOUNG",
        "Customers/MALE/SKINNY/SKINNY/MEDIUM",
        "Customers/MALE/SKINNY/SKINNY/OLD",
        "Customers/MALE/SKINNY/SKINNY/YOUNG",
        "Customers/MALE/SKINNY/PREPPY/MEDIUM",
        "Customers/MALE/SKINNY/PREPPY/OLD",
        "Customers/MALE/SKINNY/PREPPY/YOUNG",
        "Customers/MALE/SKINNY/PUNK/MEDIUM",
        "Customers/MALE/SKINNY/PUNK/OLD",
        "Customers/MALE/SKINNY/PUNK/YOUNG",
        "Customers/MALE/SKINNY/ROCKER/MEDIUM",
        "Customers/MALE/SKINNY/ROCKER/OLD",
        "Customers/MALE/SKINNY/ROCKER/YOUNG",
        "Customers/MALE/SKINNY/YUPPIE/MEDIUM",
        "Customers/MALE/SKINNY/YUPPIE/OLD",
        "Customers/MALE/SKINNY/YUPPIE/YOUNG",
        "Customers/MALE/SKINNY/NORMAL/MEDIUM",
        "Customers/MALE/SKINNY/NORMAL/OLD",
        "Customers/MALE/SKINNY/NORMAL/YOUNG",
        "Customers/SPECIAL",
    });

    /// <summary>
    /// Keyed by folder plus "/" plus asset name, such as Customers/MALE/FAT/EMO/OLD/Customer_2.
    /// Stays null until LoadAllCustomers runs, and that method builds it only once.
    /// </summary>
    Dictionary<string, ScriptableObjectCustomer> m_CustomerDictionary     = null;
    /// <summary>
    /// Array copy of the dictionary keys, refreshed at the end of every LoadAllCustomers call and
    /// scanned by AvailableSocialClass.
    /// </summary>
    string[] m_CustomerKeys = null;

    /// <summary>
    /// Same folder layout as ScriptablePath, under Snapshots. LoadSnapshots keys each Texture2D the
    /// same way, as folder plus "/" plus texture name.
    /// </summary>
    List<string> SnapshotPath = new List<string>(new string[]
    {
        "Snapshots/FEMALE/FAT/EMO/MEDIUM",
        "Snapshots/FEMALE/FAT/EMO/OLD",
        "Snapshots/FEMALE/FAT/EMO/YOUNG",
        "Snapshots/FEMALE/FAT/GUIDO/MEDIUM",
        "Snapshots/FEMALE/FAT/GUIDO/OLD",
        "Snapshots/FEMALE/FAT/GUIDO/YOUNG",
        "Snapshots/FEMALE/FAT/HOMELESS/MEDIUM",
        "Snapshots/FEMALE/FAT/HOMELESS/OLD",
        "Snapshots/FEMALE/FAT/HOMELESS/YOUNG",
        "Snapshots/FEMALE/FAT/JUNKIE/MEDIUM",
        "Snapshots/FEMALE/FAT/JUNKIE/OLD",
        "Snapshots/FEMALE/FAT/JUNKIE/YOUNG",
        "Snapshots/FEMALE/FAT/NORMAL/MEDIUM",
        "Snapshots/FEMALE/FAT/NORMAL/OLD",
        "Snapshots/FEMALE/FAT/NORMAL/YOUNG",
        "Snapshots/FEMALE/FAT/PREPPY/MEDIUM",
        "Snapshots/FEMALE/FAT/PREPPY/OLD",
        "Snapshots/FEMALE/FAT/PREPPY/YOUNG",
        "Snapshots/FEMALE/FAT/PUNK/MEDIUM",
        "Snapshots/FEMALE/FAT/PUNK/OLD",
        "Snapshots/FEMALE/FAT/PUNK/YOUNG",
        "Snapshots/FEMALE/FAT/ROCKER/MEDIUM",
        "Snapshots/FEMALE/FAT/ROCKER/OLD",
        "Snapshots/FEMALE/FAT/ROCKER/YOUNG",
        "Snapshots/FEMALE/FAT/YUPPIE/MEDIUM",
        "Snapshots/FEMALE/FAT/YUPPIE/OLD",
        "Snapshots/FEMALE/FAT/YUPPIE/YOUNG",
        "Snapshots/FEMALE/NORMAL/EMO/MEDIUM",
        "Snapshots/FEMALE/NORMAL/EMO/OLD",
        "Snapshots/FEMALE/NORMAL/EMO/YOUNG",
        "Snapshots/FEMALE/NORMAL/GUIDO/MEDIUM",
        "Snapshots/FEMALE/NORMAL/GUIDO/OLD",
        "Snapshots/FEMALE/NORMAL/GUIDO/YOUNG",
        "Snapshots/FEMALE/NORMAL/HOMELESS/MEDIUM",
        "Snapshots/FEMALE/NORMAL/HOMELESS/OLD",
        "Snapshots/FEMALE/NORMAL/HOMELESS/YOUNG",
        "Snapshots/FEMALE/NORMAL/JUNKIE/MEDIUM",
        "Snapshots/FEMALE/NORMAL/JUNKIE/OLD",
        "Snapshots/FEMALE/NORMAL/JUNKIE/YOUNG",
        "Snapshots/FEMALE/NORMAL/NORMAL/MEDIUM",
        "Snapshots/FEMALE/NORMAL/NORMAL/OLD",
        "Snapshots/FEMALE/NORMAL/NORMAL/YOUNG",
        "Snapshots/FEMALE/NORMAL/PREPPY/MEDIUM",
        "Snapshots/FEMALE/NORMAL/PREPPY/OLD",
        "Snapshots/FEMALE/NORMAL/PREPPY/YOUNG",
        "Snapshots/FEMALE/NORMAL/PUNK/MEDIUM",
        "Snapshots/FEMALE/NORMAL/PUNK/OLD",
        "Snapshots/FEMALE/NORMAL/PUNK/YOUNG",
        "Snapshots/FEMALE/NORMAL/ROCKER/MEDIUM",
        "Snapshots/FEMALE/NORMAL/ROCKER/OLD",
        "Snapshots/FEMALE/NORMAL/ROCKER/YOUNG",
        "Snapshots/FEMALE/NORMAL/YUPPIE/MEDIUM",
        "Snapshots/FEMALE/NORMAL/YUPPIE/OLD",
        "Snapshots/FEMALE/NORMAL/YUPPIE/YOUNG",
        "Snapshots/FEMALE/SKINNY/EMO/MEDIUM",
        "Snapshots/FEMALE/SKINNY/EMO/OLD",
        "Snapshots/FEMALE/SKINNY/EMO/YOUNG",
        "Snapshots/FEMALE/SKINNY/GUIDO/MEDIUM",
        "Snapshots/FEMALE/SKINNY/GUIDO/OLD",
        "Snapshots/FEMALE/SKINNY/GUIDO/YOUNG",
        "Snapshots/FEMALE/SKINNY/HOMELESS/MEDIUM",
        "Snapshots/FEMALE/SKINNY/HOMELESS/OLD",
        "Snapshots/FEMALE/SKINNY/HOMELESS/YOUNG",
        "Snapshots/FEMALE/SKINNY/JUNKIE/MEDIUM",
        "Snapshots/FEMALE/SKINNY/JUNKIE/OLD",
        "Snapshots/FEMALE/SKINNY/JUNKIE/YOUNG",
        "Snapshots/FEMALE/SKINNY/SKINNY/MEDIUM",
        "Snapshots/FEMALE/SKINNY/SKINNY/OLD",
        "Snapshots/FEMALE/SKINNY/SKINNY/YOUNG",
        "Snapshots/FEMALE/SKINNY/PREPPY/MEDIUM",
        "Snapshots/FEMALE/SKINNY/PREPPY/OLD",
        "Snapshots/FEMALE/SKINNY/PREPPY/YOUNG",
        "Snapshots/FEMALE/SKINNY/PUNK/MEDIUM",
        "Snapshots/FEMALE/SKINNY/PUNK/OLD",
        "Snapshots/FEMALE/SKINNY/PUNK/YOUNG",
        "Snapshots/FEMALE/SKINNY/ROCKER/MEDIUM",
        "Snapshots/FEMALE/SKINNY/ROCKER/OLD",
        "Snapshots/FEMALE/SKINNY/ROCKER/YOUNG",
        "Snapshots/FEMALE/SKINNY/YUPPIE/MEDIUM",
        "Snapshots/FEMALE/SKINNY/YUPPIE/OLD",
        "Snapshots/FEMALE/SKINNY/YUPPIE/YOUNG",
        "Snapshots/FEMALE/SKINNY/NORMAL/MEDIUM",
        "Snapshots/FEMALE/SKINNY/NORMAL/OLD",
        "Snapshots/FEMALE/SKINNY/NORMAL/YOUNG",
        "Snapshots/MALE/FAT/EMO/MEDIUM",
        "Snapshots/MALE/FAT/EMO/OLD",
        "Snapshots/MALE/FAT/EMO/YOUNG",
        "Snapshots/MALE/FAT/GUIDO/MEDIUM",
        "Snapshots/MALE/FAT/GUIDO/OLD",
        "Snapshots/MALE/FAT/GUIDO/YOUNG",
        "Snapshots/MALE/FAT/HOMELESS/MEDIUM",
        "Snapshots/MALE/FAT/HOMELESS/OLD",
        "Snapshots/MALE/FAT/HOMELESS/YOUNG",
        "Snapshots/MALE/FAT/JUNKIE/MEDIUM",
        "Snapshots/MALE/FAT/JUNKIE/OLD",
        "Snapshots/MALE/FAT/JUNKIE/YOUNG",
        "Snapshots/MALE/FAT/NORMAL/MEDIUM",
        "Snapshots/MALE/FAT/NORMAL/OLD",
        "Snapshots/MALE/FAT/NORMAL/YOUNG",
        "Snapshots/MALE/FAT/PREPPY/MEDIUM",
        "Snapshots/MALE/FAT/PREPPY/OLD",
        "Snapshots/MALE/FAT/PREPPY/YOUNG",
        "Snapshots/MALE/FAT/PUNK/MEDIUM",
        "Snapshots/MALE/FAT/PUNK/OLD",
        "Snapshots/MALE/FAT/PUNK/YOUNG",
        "Snapshots/MALE/FAT/ROCKER/MEDIUM",
        "Snapshots/MALE/FAT/ROCKER/OLD",
        "Snapshots/MALE/FAT/ROCKER/YOUNG",
        "Snapshots/MALE/FAT/YUPPIE/MEDIUM",
        "Snapshots/MALE/FAT/YUPPIE/OLD",
        "Snapshots/MALE/FAT/YUPPIE/YOUNG",
        "Snapshots/MALE/NORMAL/EMO/MEDIUM",
        "Snapshots/MALE/NORMAL/EMO/OLD",
        "Snapshots/MALE/NORMAL/EMO/YOUNG",
        "Snapshots/MALE/NORMAL/GUIDO/MEDIUM",
        "Snapshots/MALE/NORMAL/GUIDO/OLD",
        "Snapshots/MALE/NORMAL/GUIDO/YOUNG",
        "Snapshots/MALE/NORMAL/HOMELESS/MEDIUM",
        "Snapshots/MALE/NORMAL/HOMELESS/OLD",
        "Snapshots/MALE/NORMAL/HOMELESS/YOUNG",
        "Snapshots/MALE/NORMAL/JUNKIE/MEDIUM",
        "Snapshots/MALE/NORMAL/JUNKIE/OLD",
        "Snapshots/MALE/NORMAL/JUNKIE/YOUNG",
        "Snapshots/MALE/NORMAL/NORMAL/MEDIUM",
        "Snapshots/MALE/NORMAL/NORMAL/OLD",
        "Snapshots/MALE/NORMAL/NORMAL/YOUNG",
        "Snapshots/MALE/NORMAL/PREPPY/MEDIUM",
        "Snapshots/MALE/NORMAL/PREPPY/OLD",
        "Snapshots/MALE/NORMAL/PREPPY/YOUNG",
        "Snapshots/MALE/NORMAL/PUNK/MEDIUM",
        "Snapshots/MALE/NORMAL/PUNK/OLD",
        "Snapshots/MALE/NORMAL/PUNK/YOUNG",
        "Snapshots/MALE/NORMAL/ROCKER/MEDIUM",
        "Snapshots/MALE/NORMAL/ROCKER/OLD",
        "Snapshots/MALE/NORMAL/ROCKER/YOUNG",
        "Snapshots/MALE/NORMAL/YUPPIE/MEDIUM",
        "Snapshots/MALE/NORMAL/YUPPIE/OLD",
        "Snapshots/MALE/NORMAL/YUPPIE/YOUNG",
        "Snapshots/MALE/SKINNY/EMO/MEDIUM",
        "Snapshots/MALE/SKINNY/EMO/OLD",
        "Snapshots/MALE/SKINNY/EMO/YOUNG",
        "Snapshots/MALE/SKINNY/GUIDO/MEDIUM",
        "Snapshots/MALE/SKINNY/GUIDO/OLD",
        "Snapshots/MALE/SKINNY/GUIDO/YOUNG",
        "Snapshots/MALE/SKINNY/HOMELESS/MEDIUM",
        "Snapshots/MALE/SKINNY/HOMELESS/OLD",
        "Snapshots/MALE/SKINNY/HOMELESS/YOUNG",
        "Snapshots/MALE/SKINNY/JUNKIE/MEDIUM",
        "Snapshots/MALE/SKINNY/JUNKIE/OLD",
        "Snapshots/MALE/SKINNY/JUNKIE/YOUNG",
        "Snapshots/MALE/SKINNY/SKINNY/MEDIUM",
        "Snapshots/MALE/SKINNY/SKINNY/OLD",
        "Snapshots/MALE/SKINNY/SKINNY/YOUNG",
        "Snapshots/MALE/SKINNY/PREPPY/MEDIUM",
        "Snapshots/MALE/SKINNY/PREPPY/OLD",
        "Snapshots/MALE/SKINNY/PREPPY/YOUNG",
        "Snapshots/MALE/SKINNY/PUNK/MEDIUM",
        "Snapshots/MALE/SKINNY/PUNK/OLD",
        "Snapshots/MALE/SKINNY/PUNK/YOUNG",
        "Snapshots/MALE/SKINNY/ROCKER/MEDIUM",
        "Snapshots/MALE/SKINNY/ROCKER/OLD",
        "Snapshots/MALE/SKINNY/ROCKER/YOUNG",
        "Snapshots/MALE/SKINNY/YUPPIE/MEDIUM",
        "Snapshots/MALE/SKINNY/YUPPIE/OLD",
        "Snapshots/MALE/SKINNY/YUPPIE/YOUNG",
        "Snapshots/MALE/SKINNY/NORMAL/MEDIUM",
        "Snapshots/MALE/SKINNY/NORMAL/OLD",
        "Snapshots/MALE/SKINNY/NORMAL/YOUNG",
        "Snapshots/SPECIAL",
    });

    /// <summary>
    /// Both stay null until their loader coroutine runs, and each loader fills its dictionary only
    /// once.
    /// </summary>
    Dictionary<string, Texture2D> m_SnapshotDictionary     = null;
    Dictionary<Customer.eSubSocialClass, ScriptableObjectSocialClass> m_SocialDictionary = null;

    /// <summary>
    /// Full customer keys already handed out or reserved; the random and fallback picks skip every
    /// key in it. Contains is a linear search, so each check costs the length of the list.
    /// </summary>
    List<string> m_CustomersUsed                           = new List<string>();

    /// <summary>
    /// StartDay sets this when LevelToLoad is 14 and a cinematic is started. While true it blocks
    /// the day-14 clause of the cinematic skip in Load(), and the next cinematic that is neither
    /// skipped nor turned into torture clears it.
    /// </summary>
    bool goTo14 = false;

    #endregion

    #region Customers

    /// <summary>
    /// Rebuilds the reserved set from scratch: every customer named by a GameManager event, whether
    /// as main, extra or group member, plus the save data's exception customer. The random picks
    /// then never hand those out.
    /// </summary>
    public void ResetCustomersUsed()
    {
        // Clearing first also frees every customer handed out before, so after this call the whole
        // pool is available again apart from the reserved names.
        m_CustomersUsed.Clear();

        for (int i = 0; i < MonoSingleton<GameManager>.Instance.Events.Count; i++)
        {
            m_CustomersUsed.Add(MonoSingleton<GameManager>.Instance.Events[i].ExtraCustomer);
            m_CustomersUsed.Add(MonoSingleton<GameManager>.Instance.Events[i].Customer);

            for(int j=0; j< MonoSingleton<GameManager>.Instance.Events[i].CustomerGroup.Count; j++)
            {
                m_CustomersUsed.Add(MonoSingleton<GameManager>.Instance.Events[i].CustomerGroup[j]);
            }
        }

        m_CustomersUsed.Add(MonoSingleton<SaveLoadData>.Instance.ExceptionCustomer);
    }

    /// <summary>
    /// Tells whether at least one loaded, unused customer has the given subclass. The subclass is
    /// the fourth path part: Customers/FEMALE/FAT/EMO/MEDIUM/Customer_0 splits into six parts, and
    /// part 3, EMO, is compared with the enum name. Keys under Customers/SPECIAL split into three
    /// parts and are skipped. m_CustomerKeys must already be filled by LoadAllCustomers.
    /// </summary>
    public bool AvailableSocialClass(Customer.eSubSocialClass subsocialclass)
    {
        string editorsocialclass = subsocialclass.ToString();

        for (int i = 0; i < m_CustomerKeys.Length; i++)
        {
            if (m_CustomerKeys[i].Split('/').Length > 3)
            {
                string socialclass = m_CustomerKeys[i].Split('/')[3];

                if (socialclass == editorsocialclass)
                {
                    if (!m_CustomersUsed.Contains(m_CustomerKeys[i]))
                    {
                        return true;
                    }
                }
            }
            
        }

        return false;
    }

    /// <summary>
    /// Picks uniformly from all loaded customers, SPECIAL ones included, without checking or
    /// updating m_CustomersUsed. Random.Range with int bounds excludes the upper bound, so the
    /// index stays inside the dictionary. At least one customer must be loaded.
    /// </summary>
    public ScriptableObjectCustomer GetCustomerRandom()
    {
        return m_CustomerDictionary.Values.ElementAt(Random.Range(0, m_CustomerDictionary.Count));
    }

    #endregion


    #region Level Control

    #region Properties
    /// <summary>
    /// Game-over reason. StartDay resets it to NONE, and Load() sets VINNIE_LETTER when it turns a
    /// SUMMARY into a cinematic.
    /// </summary>
    CinematicManager.eGameOver m_GameOver = CinematicManager.eGameOver.NONE;
    public CinematicManager.eGameOver GameOver { get { return m_GameOver; } set { m_GameOver = value; } }
    /// <summary>
    /// -1 means no final has been chosen. Any other value turns off the cinematic skip in Load(),
    /// and a cinematic then shows the EPILOGUE_HEADER_ key for that value.
    /// </summary>
    int m_Final = -1;
    public int Final { get { return m_Final; } set { m_Final = value; } }
    #endregion

    /// <summary>
    /// Begins a day: it resets the game-over state and session stats and flags the day as started.
    /// It then loads CINEMATIC when LevelToLoad is 32 or the current level asks for a start
    /// cinematic, and INGAME otherwise. Load() can still redirect the cinematic.
    /// </summary>
    public void StartDay()
    {
        GameOver = CinematicManager.eGameOver.NONE;
        MonoSingleton<LevelManager>.Instance.StartedDay = true;
        MonoSingleton<StatManager>.Instance.SessionStats.Reset();

        if (MonoSingleton<LevelManager>.Instance.LevelToLoad == 32 || MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StartCinematic)
        {
            // Only LevelToLoad 14 sets the flag, and only on the cinematic path; see goTo14.
            if (MonoSingleton<LevelManager>.Instance.LevelToLoad == 14)
            {
                goTo14 = true;
            }
            GoToScene(eScene.CINEMATIC);
        }
        else
        {
            GoToScene(eScene.INGAME);
        }
    }

    /// <summary>
    /// Starts the load without waiting for it. Nothing stops a second call from running alongside
    /// one already in progress.
    /// </summary>
    public void GoToScene(eScene scene, bool fadeBlack = true)
    {
        StartCoroutine(LoadCoroutine(scene, fadeBlack));
    }

    /// <summary>
    /// Returns at once when the target is already current. Otherwise it fades to black if asked,
    /// shows LOADING, loads snapshots and atlases on the first move away from SPLASH, and queues
    /// music for some targets. Last it loads the target through LoadScene, whose Load() may swap it
    /// for another scene.
    /// </summary>
    public IEnumerator LoadCoroutine(eScene scene, bool fadeBlack)
    {
        // If that's not the same scene
        if (m_CurrentScene != scene)
        {
            // Leaving gameplay stops the ambient sound and puts Time.timeScale back to 1, so a
            // pause set during play doesn't carry into the next scene.
            if (m_CurrentScene == eScene.INGAME)
            {
                MonoSingleton<AudioManager>.Instance.StopEnvironment();
                // For the end game pause
                // TURN OFF
                Time.timeScale = 1;
            }

            // Waits for the fade to finish, so the scene swap happens behind a black screen.
            if (fadeBlack)
            {
                yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(true));
            }

            // Loading
            yield return StartCoroutine(LoadScene(eScene.LOADING));

            // Load snapshots and all atlas
            if (m_PreviousScene == eScene.SPLASH)
            {
                // m_PreviousScene is SPLASH here only on the first transition, because
                // LoadScene(LOADING) has just stored the scene being left. LoadSnapshots also does
                // nothing once its dictionary exists.
                yield return StartCoroutine(LoadSnapshots());
                yield return StartCoroutine(ConstantCustomerEditor.LoadAllAtlas(false));
            }

            // The song is chosen before the target loads, and unlisted scenes keep whatever is
            // playing. EPILOGUE changes music only for Final 2 or 9, MAIN_MENU only when menu
            // music isn't already on, and SUMMARY only when HasToManage() is true. The choice uses
            // the requested scene, so a scene that Load() swaps in gets the music picked for the
            // original.
            switch (scene)
            {
                case eScene.TORTURE:
                    MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.CINEMATIC_TORTURE);
                    break;
                case eScene.POLICE_LINEUP:
                    MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.CINEMATIC_POLICE_LINEUP);
                    break;
                case eScene.WAREHOUSE:
                    MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.WAREHOUSE);
                    break;
                case eScene.EPILOGUE:
                    if (Final == 2 || Final == 9)
                    {
                        MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.CINEMATIC_BAD_FINAL);
                    }
                    break;
                case eScene.MAIN_MENU:
                    if (!MonoSingleton<AudioManager>.Instance.MusicMainMenu)
                    {
                        MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.MENU);
                    }
                    break;
                case eScene.SUMMARY:
                    if (MonoSingleton<LevelManager>.Instance.HasToManage())
                    {
                        MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.MANAGER);
                    }
                    break;
            }

            // Current is LOADING now, so this second LoadScene leaves m_PreviousScene as the scene
            // left before the loading screen.
            yield return StartCoroutine(LoadScene(scene));
        }
    }


	/// <summary>
	/// Records the scene being left and the new target, then runs Load() to completion.
	/// </summary>
	private IEnumerator LoadScene(eScene scene)
	{
		// change the CurrentObject
		if (m_CurrentScene != eScene.LOADING)
		{
			// Skipping LOADING keeps the loading screen out of the history. Going from INGAME to
			// SUMMARY, the LOADING call stores INGAME as previous. The SUMMARY call then finds
			// LOADING current and keeps INGAME, which Load() and the header code test.
			m_PreviousScene = m_CurrentScene;
		}

		// Change to the correct scene
		m_CurrentScene = scene;

		// And load the scene
		yield return StartCoroutine(Load());
	}

	/// <summary>
	/// Decides which scene really loads and loads it by enum name. Then, for most scenes other than
	/// INGAME and LOADING, it fades in with a header text and starts that scene's manager.
	/// </summary>
	private IEnumerator Load()
	{
        // Skips the requested cinematic when there is no final, no game over and LevelToLoad is
        // below 32, and one of four day/flag pairs matches. Those pairs are: day 14 without Liz
        // and without goTo14; day 22 without Cinematic15; day 18 not reached from INGAME and
        // without Liz; day 26 without VinnieLetter. The days are CurrentLevel.m_DayID values.
        if (m_CurrentScene == eScene.CINEMATIC &&
            MonoSingleton<LevelManager>.Instance.LevelToLoad < 32 &&
            Final == -1 && GameOver == CinematicManager.eGameOver.NONE &&
            ((MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 14 && !MonoSingleton<SaveLoadData>.Instance.Liz && !goTo14) ||
            (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 22 && !MonoSingleton<SaveLoadData>.Instance.Cinematic15) ||
            (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 18 && m_PreviousScene != eScene.INGAME && !MonoSingleton<SaveLoadData>.Instance.Liz) ||
            (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 26 && !MonoSingleton<SaveLoadData>.Instance.VinnieLetter)))
        {

            // A skip on day 14 records a timeline event named CINEMATIC_15, with a BAD choice and
            // Action COUNT, so the session stats still get an entry for it.
            if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 14)
            {
                TimeLine time = new TimeLine();
                time.EventName = "CINEMATIC_15";
                time.Choice = LevelManager.eChoice.BAD;
                time.Action = CustomerState.Action.COUNT;
                MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(time);
            }


            // The flag is used up here: true sends the skip to SUMMARY and clears the flag, false
            // sends it to INGAME.
            if (CinematicToSummary)
            {
                CinematicToSummary = false;
                m_CurrentScene = eScene.SUMMARY;
            }
            else
            {
                m_CurrentScene = eScene.INGAME;    
            }
        }
        else if (m_CurrentScene == eScene.CINEMATIC &&
            MonoSingleton<LevelManager>.Instance.LevelToLoad < 32 &&
            MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 18 && m_PreviousScene == eScene.INGAME &&
            GameOver == CinematicManager.eGameOver.NONE)
        {
            // A day-18 cinematic reached straight from INGAME, with LevelToLoad below 32 and no
            // game over, becomes the TORTURE scene instead. Unlike the skip above, this branch
            // requires the arrival from INGAME and doesn't test Final.
            CinematicToSummary = false;
            m_CurrentScene = eScene.TORTURE;
        }
        else if (m_CurrentScene == eScene.CINEMATIC)
        {
            // A cinematic that really plays clears goTo14, so the day-14 skip can apply again
            // later.
            goTo14 = false;
        }

        // A SUMMARY on day 27 without VinnieLetter becomes a cinematic with game-over reason
        // VINNIE_LETTER. With Final at -1 and LevelToLoad below 32, the header code below then
        // builds END_CINEMATIC_HEADER_28 for it, because GameOver is no longer NONE.
        if (m_CurrentScene == eScene.SUMMARY && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 27 && !MonoSingleton<SaveLoadData>.Instance.VinnieLetter)
        {
            GameOver = CinematicManager.eGameOver.VINNIE_LETTER;
            m_CurrentScene = eScene.CINEMATIC;
        }

        // Load the corresponding scene
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(System.Enum.GetName(typeof(eScene), m_CurrentScene));

        // Yielding the AsyncOperation resumes this coroutine only after loading completes, so the
        // fade-in and manager calls below run on the loaded scene.
        yield return async;

        // INGAME and LOADING get no fade-in call from this method.
        if (m_CurrentScene != eScene.INGAME && m_CurrentScene != eScene.LOADING)
        {
            // The cinematic header is chosen in this order: the epilogue key when Final is set, a
            // fixed key when LevelToLoad is 32 or more, and otherwise a key built from the day.
            if (m_CurrentScene == eScene.CINEMATIC)
            {
                if (Final != -1)
                {
                    // Epilogue
                    yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, "EPILOGUE_HEADER_" + Final + ""));
                }
                else if (MonoSingleton<LevelManager>.Instance.LevelToLoad >= 32)
                {
                    yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, "CINEMATIC_HEADER_33"));
                }
                else
                {
                    // Headers use the day after CurrentLevel.m_DayID. With m_DayID 4, an arrival
                    // not from INGAME and no game over, the key is START_CINEMATIC_HEADER_5.
                    int day = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID + 1;

                    // Arriving from INGAME or with a game over selects the END_ header. Its last
                    // argument is true only for day 18 with no game over.
                    if (m_PreviousScene == eScene.INGAME || GameOver != CinematicManager.eGameOver.NONE)
                    {
                        yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, END_HEADER + day, true, day == 18 && GameOver == CinematicManager.eGameOver.NONE));
                    }
                    else if ((day == 12 && MonoSingleton<SaveLoadData>.Instance.Dealer) || (day == 32 && MonoSingleton<SaveLoadData>.Instance.Torres))
                    {
                        // Days 12 and 32 switch to a variant key ending in B when the Dealer or
                        // Torres save flag is set, such as START_CINEMATIC_HEADER_12B.
                        yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, START_HEADER + day + "B"));
                    }
                    else
                    {
                        yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, START_HEADER + day));
                    }
                }

                // The one-second pause comes after the fade and before the manager is told the
                // fade is done and asked for its first dialogue line.
                yield return new WaitForSeconds(1F);

                MonoSingleton<CinematicManager>.Instance.FinishBlackFade = true;
                MonoSingleton<CinematicManager>.Instance.NextDialogue();
            }
            else if (m_CurrentScene == eScene.TORTURE)
            {
                // Torture always uses the key the CINEMATIC branch would build as END_HEADER + day
                // for m_DayID 18.
                yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, "END_CINEMATIC_HEADER_19"));
                yield return new WaitForSeconds(1F);
                MonoSingleton<TortureManager>.Instance.FinishBlackFade = true;
                MonoSingleton<TortureManager>.Instance.NextDialogue(false);
            }
            else if (m_CurrentScene == eScene.POLICE_LINEUP)
            {
                // The lineup starts its entrance coroutine on PoliceLineupManager right after the
                // fade, with no extra pause.
                yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, "CINEMATIC_HEADER_POLICELINEUP"));
                MonoSingleton<PoliceLineupManager>.Instance.FinishBlackFade = true;
                MonoSingleton<PoliceLineupManager>.Instance.StartCoroutine(MonoSingleton<PoliceLineupManager>.Instance.EnterGuiltys());
            }
            else if (m_CurrentScene == eScene.WAREHOUSE)
            {
                // The chain ambience starts right after the fade-in, before the one-second pause
                // and the first dialogue line.
                yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, "CINEMATIC_HEADER_WHAREHOUSE"));
                MonoSingleton<AudioManager>.Instance.PlayEnvironment(AudioManager.Environment.CHAIN);
                yield return new WaitForSeconds(1F);
                MonoSingleton<WarehouseManager>.Instance.FinishBlackFade = true;
                MonoSingleton<WarehouseManager>.Instance.NextDialogue();
            }
            else if(m_CurrentScene == eScene.POLAROID)
            {
                // POLAROID fades in without header text and then hands control to PolaroidManager.
                yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false));
                MonoSingleton<PolaroidManager>.Instance.StartSequence();
            }
            else if(m_CurrentScene == eScene.CREDITS)
            {

            }
            else
            {
                // The remaining scenes, such as MAIN_MENU, SUMMARY and EPILOGUE, get a plain
                // fade-in without header text.
                yield return MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false));
            }
        }
	}

    #endregion

    #region Loaders

    /// <summary>
    /// Loads one ScriptableObjectSocialClass per subclass from Resources/SocialClass/&lt;enum
    /// name&gt;, one per frame. It walks the enum by increment from YUPPIE up to, but not
    /// including, COUNT. The dictionary is built only once, and a missing or mistyped asset is
    /// stored as null because of the as cast.
    /// </summary>
    public IEnumerator LoadSocialClasses()
    {
        if (m_SocialDictionary == null)
        {
            m_SocialDictionary = new Dictionary<Customer.eSubSocialClass, ScriptableObjectSocialClass>();

            for (Customer.eSubSocialClass i = Customer.eSubSocialClass.YUPPIE; i != Customer.eSubSocialClass.COUNT; i++)
            {
                m_SocialDictionary.Add(i, Resources.Load("SocialClass/" + i.ToString()) as ScriptableObjectSocialClass);

                yield return null;
            }
        }
    }

    /// <summary>
    /// Plain dictionary lookup, so LoadSocialClasses must have run first. A subclass outside YUPPIE
    /// to COUNT throws KeyNotFoundException.
    /// </summary>
    public ScriptableObjectSocialClass LoadSocialClass(Customer.eSubSocialClass socialClass)
    {
        return m_SocialDictionary[socialClass];
    }

    /// <summary>
    /// Loads every folder in ScriptablePath, one folder per frame, and keys each asset by folder
    /// plus "/" plus its name. When a key repeats, the first asset is kept. It also tracks
    /// MAX_SUBCLASS. The dictionary is built once, but m_CustomerKeys is refreshed on every call.
    /// </summary>
    public IEnumerator LoadAllCustomers()
    {
        if (m_CustomerDictionary == null)
        {
            m_CustomerDictionary = new Dictionary<string, ScriptableObjectCustomer>();

            for (int i = 0; i < ScriptablePath.Count; i++)
            {
                ScriptableObjectCustomer[] temp = Resources.LoadAll<ScriptableObjectCustomer>(ScriptablePath[i]);

                // SPECIAL is left out of MAX_SUBCLASS, so its size never widens the fallback
                // scans.
                if (temp.Length > MAX_SUBCLASS && !ScriptablePath[i].Contains("SPECIAL"))
                {
                    MAX_SUBCLASS = temp.Length;
                }

                for (int j = 0; j < temp.Length; j++)
                {
                    if (!m_CustomerDictionary.ContainsKey(ScriptablePath[i] + "/" + temp[j].name))
                    {
                        m_CustomerDictionary.Add(ScriptablePath[i] + "/" + temp[j].name, temp[j]);
                    }
                }

                yield return null;
            }
        }

        // Sits outside the null check, so it also runs when the dictionary already existed.
        m_CustomerKeys = m_CustomerDictionary.Keys.ToArray();
    }

    /// <summary>
    /// Same pattern as LoadAllCustomers, for Texture2D snapshots: one folder per frame, the first
    /// texture kept on a repeated key, and built only once. LoadCoroutine calls it on the first
    /// move away from SPLASH.
    /// </summary>
    public IEnumerator LoadSnapshots()
    {
        if (m_SnapshotDictionary == null)
        {
            m_SnapshotDictionary = new Dictionary<string, Texture2D>();

            for (int i = 0; i < SnapshotPath.Count; i++)
            {
                Texture2D[] temp = Resources.LoadAll<Texture2D>(SnapshotPath[i]);

                for (int j = 0; j < temp.Length; j++)
                {
                    if (!m_SnapshotDictionary.ContainsKey(SnapshotPath[i] + "/" + temp[j].name))
                    {
                        m_SnapshotDictionary.Add(SnapshotPath[i] + "/" + temp[j].name, temp[j]);
                    }
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// With specific set, path is a full key that must exist, and the result isn't added to
    /// m_CustomersUsed. Otherwise path is a folder ending in "/", such as
    /// Customers/MALE/FAT/EMO/OLD/, and a random Customer_n inside it is tried before OtherCustomer
    /// widens the search. isForPhoto picks without reserving, and group lets the fallback break up
    /// waiting groups.
    /// </summary>
    public ScriptableObjectCustomer LoadCustomer(string path, bool specific = true, bool isForPhoto = false, bool group = false)
    {
        ScriptableObjectCustomer ret = null;

        if (specific)
        {
            if (m_CustomerDictionary.ContainsKey(path))
            {
                ret = m_CustomerDictionary[path];
            }
            else
            {
                // A missing exact key logs and returns null at once, skipping the error log below.
                Debug.Log("No tenemos esta key" + path);

                return null;
            }
        }
        else
        {
            // SizeCustomer counts Customer_0, Customer_1 and so on until the first gap, and idx is
            // then drawn from [0, count). With three customers, idx is 0, 1 or 2. With none,
            // Random.Range(0, 0) yields 0, and the index != 0 test sends the call to
            // OtherCustomer.
            int index = SizeCustomer(path);
            int idx = Random.Range(0, index);

            string fullPath = path + "Customer_" + idx;

            // A random pick that is already used isn't retried here. OtherCustomer takes over and
            // scans the same folder from Customer_0 first.
            if (index != 0 && !m_CustomersUsed.Contains(fullPath))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(fullPath);
                }

                ret = m_CustomerDictionary[fullPath];
            }
            else
            {
                ret = OtherCustomer(fullPath, isForPhoto, group);
            }
        }

        // Reached when OtherCustomer found nothing at all.
        if (ret == null)
        {
            Debug.LogError("Nos hemos quedado sin customers: " + path + ("Customer_"));
        }

        return ret;
    }

    /// <summary>
    /// Fallback search that loosens one path part at a time and always skips used and unknown keys.
    /// The order is: the same folder from index 0, then either sex, then each body type, then the
    /// other subclasses of the same broad class, then the other ages. Last comes a random unused
    /// customer from anywhere. fullPath must split into at least five parts: sex at 1, body at 2,
    /// subclass at 3, age at 4. Every hit is added to m_CustomersUsed unless isForPhoto is set.
    /// </summary>
    ScriptableObjectCustomer OtherCustomer(string fullPath, bool isForPhoto, bool group)
    {
        string[] temp = fullPath.Split('/');

        // Rebuilds the original folder, for example Customers/FEMALE/FAT/EMO/MEDIUM/ from
        // Customers/FEMALE/FAT/EMO/MEDIUM/Customer_3.
        string firstpath = temp[0] + "/" + temp[1] + "/" + temp[2] + "/" + temp[3] + "/" + temp[4] + "/";

        // Scans indexes 0 to MAX_SUBCLASS - 1, so gaps in the numbering are stepped over, unlike
        // in SizeCustomer.
        for (int i = 0; i < MAX_SUBCLASS; i++)
        {
            if (CustomerAvailable(firstpath + "Customer_" + i))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(firstpath + "Customer_" + i);
                }

                return m_CustomerDictionary[firstpath + "Customer_" + i];
            }
        }

        //para aqui las posibilidades o quedarnos sin clientes, probemos con otros sexos
        firstpath = temp[0] + "/";
        // Keeps body, subclass and age and tries FEMALE, then MALE, at each index; this includes
        // the original sex again.
        string secondpath = temp[2] + "/" + temp[3] + "/" + temp[4] + "/";

        string finalpath;

        Customer.eSocialClass finalsocial = Customer.eSocialClass.COUNT;

        string endpath = temp[4] + "/";

        for (int i = 0; i < MAX_SUBCLASS; i++)
        {
            finalpath = firstpath + "FEMALE/" + secondpath + "Customer_" + i;
            if (CustomerAvailable(finalpath))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(finalpath);
                }

                return m_CustomerDictionary[finalpath];
            }

            finalpath = firstpath + "MALE/" + secondpath + "Customer_" + i;
            if (CustomerAvailable(finalpath))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(finalpath);
                }

                return m_CustomerDictionary[finalpath];
            }
        }

        // Keeps sex, subclass and age and tries FAT, NORMAL and SKINNY at each index.
        firstpath = temp[0] + "/" + temp[1] + "/";
        secondpath = temp[3] + "/" + temp[4] + "/";

        for (int i = 0; i < MAX_SUBCLASS; i++)
        {
            finalpath = firstpath + "FAT/" + secondpath + "Customer_" + i;
            if (CustomerAvailable(finalpath))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(finalpath);
                }

                return m_CustomerDictionary[finalpath];
            }

            finalpath = firstpath + "NORMAL/" + secondpath + "Customer_" + i;
            if (CustomerAvailable(finalpath))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(finalpath);
                }

                return m_CustomerDictionary[finalpath];
            }

            finalpath = firstpath + "SKINNY/" + secondpath + "Customer_" + i;
            if (CustomerAvailable(finalpath))
            {
                if (!isForPhoto)
                {
                    m_CustomersUsed.Add(finalpath);
                }

                return m_CustomerDictionary[finalpath];
            }
        }

        // Maps the subclass to a broad class for the next step. YUPPIE and PREPPY are HIGH;
        // JUNKIE, HOMELESS and PUNK are LOW; anything else, SKINNY included, is MEDIUM. Contains
        // is used, so the part only has to include the name.
        if (temp[3].Contains("YUPPIE") || temp[3].Contains("PREPPY"))
        {
            finalsocial = Customer.eSocialClass.HIGH;
        }
        else if (temp[3].Contains("JUNKIE") || temp[3].Contains("HOMELESS") || temp[3].Contains("PUNK"))
        {
            finalsocial = Customer.eSocialClass.LOW;
        }
        else
        {
            finalsocial = Customer.eSocialClass.MEDIUM;
        }

        // Keeps sex, body and age. HIGH tries PREPPY then YUPPIE; LOW tries PUNK, JUNKIE and
        // HOMELESS; MEDIUM tries NORMAL, ROCKER, EMO and GUIDO. A MEDIUM search never tries the
        // SKINNY subclass folders.
        firstpath = temp[0] + "/" + temp[1] + "/" + temp[2] + "/";

        for (int i = 0; i < MAX_SUBCLASS; i++)
        {
            if (finalsocial == Customer.eSocialClass.HIGH)
            {
                finalpath = firstpath + "PREPPY/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

                finalpath = firstpath + "YUPPIE/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }
            }
            else if (finalsocial == Customer.eSocialClass.LOW)
            {
                finalpath = firstpath + "PUNK/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

                finalpath = firstpath + "JUNKIE/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

                finalpath = firstpath + "HOMELESS/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

            }
            else
            {
                finalpath = firstpath + "NORMAL/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

                finalpath = firstpath + "ROCKER/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

                finalpath = firstpath + "EMO/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }

                finalpath = firstpath + "GUIDO/" + endpath + "Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }
            }
        }

        // Keeps sex, body and subclass and tries every age other than the original, in the order
        // OLD, MEDIUM, YOUNG.
        firstpath = temp[0] + "/" + temp[1] + "/" + temp[2] + "/" + temp[3] + "/";

        for (int i = 0; i < MAX_SUBCLASS; i++)
        {
            if (temp[4] != "OLD")
            {
                finalpath = firstpath + "OLD/Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }
            }
            if (temp[4] != "MEDIUM")
            {
                finalpath = firstpath + "MEDIUM/Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }
            }
            if (temp[4] != "YOUNG")
            {
                finalpath = firstpath + "YOUNG/Customer_" + i;
                if (CustomerAvailable(finalpath))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(finalpath);
                    }

                    return m_CustomerDictionary[finalpath];
                }
            }
        }

        // Reached only when every structured step has failed. With group set, every customer
        // waiting for a group is made SINGLE with an empty group list, and the waiting list is
        // cleared.
        if (group)
        {
            //set group
            for (int i = 0; i < MonoSingleton<GameManager>.Instance.WaitingForGroup.Count; i++)
            {
                MonoSingleton<GameManager>.Instance.WaitingForGroup[i].CustomerType = Customer.eCustomerType.SINGLE;
                MonoSingleton<GameManager>.Instance.WaitingForGroup[i].Group.Clear();
            }

            MonoSingleton<GameManager>.Instance.WaitingForGroup.Clear();
        }

        // Last resort. If every loaded key is already used, it logs and returns null.
        List<string> keys = m_CustomerDictionary.Keys.ToList();

        int length = keys.Count;
        int idx = 0;

        if (keys.All(k => m_CustomersUsed.Contains(k)))
        {
            Debug.LogError("NO QUEDAN MAS CUSTOMERS");            
            return null;
        }

        ScriptableObjectCustomer ret;


        // Draws random keys until one is unused and its asset name doesn't contain EVENT. The
        // counter i moves only on unused EVENT assets; used keys and hits don't move it. After
        // length such draws the loop ends, logs and returns null.
        for (int i = 0; i < length; )
        {
            idx = Random.Range(0, length);

            if (!m_CustomersUsed.Contains(keys[idx]))
            {
                ret = m_CustomerDictionary[keys[idx]];
                if (!ret.name.Contains("EVENT"))
                {
                    if (!isForPhoto)
                    {
                        m_CustomersUsed.Add(keys[idx]);
                    }

                    return m_CustomerDictionary[keys[idx]];
                }
                i++;
            }
        }

        Debug.Log("No quedan NI UN cliente ");

        return null;
    }

    /// <summary>
    /// True only for a key that is loaded and not yet used.
    /// </summary>
    bool CustomerAvailable(string path)
    {
        return !m_CustomersUsed.Contains(path) && m_CustomerDictionary.ContainsKey(path);
    }

    /// <summary>
    /// The key is the snapshot folder plus "/" plus the texture name. LoadSnapshots must have run
    /// and the key must exist, or the indexer throws.
    /// </summary>
    public Texture2D LoadSnapshot(string path)
    {
        return m_SnapshotDictionary[path];
    }

    /// <summary>
    /// Counts consecutive Customer_n keys from 0 under path, which must end with "/". With
    /// Customer_0, Customer_1, Customer_2 and Customer_4 present it returns 3, because the missing
    /// Customer_3 stops the count. With no Customer_0 it returns 0.
    /// </summary>
    public int SizeCustomer(string path)
    {
        int count = 0;

        while(true)
        {
            if(m_CustomerDictionary.ContainsKey(path + "Customer_" + count))
            {
                count++;
            }
            else
            {
                break;
            }
        }

        return count;
    }

    #endregion
}
