/*
 * Loads one string table per language from Unity Resources and serves localized text and randomly
 * picked dialogue keys. LoadValues must run first: it reads each language asset into a
 * LanguagePack, keeps the packs in a static list in enum order, then has LoadListMessages probe
 * every dialogue prefix with suffixes _1 to _10 and keep the keys GetText can resolve. GetText
 * adds a platform suffix to some keys and looks them up in the current language's pack.
 * GetDialogueKey draws from the per-prefix key lists, pairing greeting answers with the last
 * greeting and removing other picks until a list empties and is refilled.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;


public class LanguageManager : MonoSingleton<LanguageManager>
{
    /// <summary>
    /// Member names are used verbatim as text-key prefixes (HI is probed as HI_1, HI_2 and so on),
    /// and each member's integer value indexes m_Messages, so renaming or reordering changes which
    /// keys are loaded; COUNT must stay last because it is the list count.
    /// </summary>
    public enum DialoguesKeys
    {
        HI = 0,
        HI_ANS,
        HI_DRUNK,
        HI_DRUNK_ANS,
        FIGHTVSPLAYER,
        FIGHTVSPLAYER_IN_S,
        FIGHTVSPLAYER_IN_F,
        FIGHTVSPLAYER_MED,
        FIGHTVSPLAYER_MED_F,
        FIGHTVSPLAYER_MED_S,
        FIGHTVSPLAYER_OUT_F,
        FIGHTVSPLAYER_OUT_S,
        FIGHTVSPLAYER_DOC,
        TAUNT,
        TAUNT_ANS,
        DOCS,
        DOCS_ANS,
        OUT,
        OUT_ANS,
        OUT_BULLIED,
        OUT_BULLY,
        MED,
        MED_FIGHT,
        MED_BULLIED,
		IN,
		IN_ANS,
		BULLIED,
		MED_UNI_F,
		ENTER_BULLIED,
		ROCKER_GUIDO,
		ROCKER_F_GUIDO_F,
		ROCKER_HIGH,
		ROCKER_F_HIGH_F,
		GUIDO_ROCKER,
		GUIDO_F_ROCKER_F,
		GUIDO_PUNK,
		GUIDO_F_PUNK_F,
		GUIDO_EMO,
		GUIDO_F_EMO_F,
		PREPPY_LOW,
		PREPPY_F_LOW_F,
		YUPPIE_LOW,
		PUNK_GUIDO,
		PUNK_F_GUIDO_F,
		PUNK_HIGH,
		PUNK_F_HIGH_F,
		CHECK_BAD_AGE,
		CHECK_BAD_ID,
		CHECK_BAD_PHOTO,
		CHECK_GOOD_PHOTO,
		CHECK_GOOD_AGE,
		FIGHTVSPLAYER_MED_F_BIDIRECCIONAL,
		FIGHTVSPLAYER_MED_F_MONODIRECCIONAL,
		COUNT
	}

    /// <summary>
    /// Each name is the resource loaded from LanguagePackDirectory (SPA loads "Languages/SPA"), and
    /// each value is the position of its pack in m_LangaugesPack; COUNT stays last as the number of
    /// packs.
    /// </summary>
    public enum Language
    {
        SPA = 0,
        ENG,
        FRE,
        GER,

        COUNT
    }


    [System.Serializable]
    public class LanguagePack
    {
        public const string BAD_KEY_RETURN = "BAD KEY ";
        public List<Pair> localisedStrings;
        public Language m_Language = Language.COUNT;

        private Dictionary<string, string> strings = new Dictionary<string, string>();

        [System.Serializable]
        public class Pair
        {
            public string Key = string.Empty;
            public string Value = string.Empty;
        }

        /// <summary>
        /// On a duplicate key the first text is kept, an error is logged and false is returned.
        /// </summary>
        public bool AddNewString(string key, string text)
        {
            if (!strings.ContainsKey(key))
            {
                strings.Add(key, text);

                return true;
            }
            else
            {
                Debug.LogError("Ya existe esta key : " + key);

                return false;
            }
        }

        /// <summary>
        /// A missing key yields the key prefixed with BAD_KEY_RETURN, e.g. "BAD KEY HI_11", which
        /// callers detect by searching for BAD_KEY.
        /// </summary>
        public string GetString(string key)
        {
            if (strings.ContainsKey(key))
            {
                return strings[key];
            }
            else
            {
                return BAD_KEY_RETURN + key;
            }
        }
    }

    /// <summary>
    /// Index of the last HI or HI_DRUNK pick, read by the next HI_ANS or HI_DRUNK_ANS request to
    /// choose a matching answer.
    /// </summary>
    private int LastRandomIndex;

    /// <summary>
    /// Static and filled once, in Language order, so a pack's position equals its (int)Language
    /// value.
    /// </summary>
    private static List<LanguagePack> m_LangaugesPack = new List<LanguagePack>();
    public static string LanguagePackDirectory = "Languages/";

    /// <summary>
    /// Highest numeric suffix probed per dialogue prefix, so keys _1 through _10 are tried.
    /// </summary>
    private static uint MAX_MESSAGE = 10;
    public static string BAD_KEY = "BAD KEY";
    public static string ERROR_MESSAGE = "No se ha cargado los textos";
    public static string REFERENCE = "DIALOGUE_DAY";

    private static string SEPARATOR = "_";
    public static bool m_LanguagesLoaded = false;
    private static Language m_CurrentLanguage = Language.ENG;

    /// <summary>
    /// One list of still-available full keys per DialoguesKeys member, indexed by its integer
    /// value.
    /// </summary>
    private List<List<string>> m_Messages = new List<List<string>>();

    public const string STEAM_ENGLISH = "english";
    public const string STEAM_SPANISH = "spanish";
    public const string STEAM_GERMAN = "german";
    public const string STEAM_FRENCH = "french";
	
	public Language GetCurrentLanguage ()
	{
		return m_CurrentLanguage;
	}

    /// <summary>
    /// Only later lookups change; m_Messages keeps the keys found in whichever language was current
    /// when LoadValues ran.
    /// </summary>
    public void SelectLanguage(Language newLanguage)
    {
        m_CurrentLanguage = newLanguage;
    }

    /// <summary>
    /// The static flag makes the assets load only once, however many times this is called.
    /// </summary>
    public void LoadValues()
    {
        if (!m_LanguagesLoaded)
        {
            for (int i = 0; i < (int)Language.COUNT; i++)
            {
                string path = LanguageManager.LanguagePackDirectory + System.Enum.GetName(typeof(Language), i);

                ScriptableObjectLanguage tempSO = Resources.Load(path) as ScriptableObjectLanguage;

                LanguagePack pack = new LanguagePack();

                // The pack's language tag is copied from the asset, but lookups find the pack by
                // loop order, not by this value.
                pack.m_Language = tempSO.m_Language.m_Language;

                for(int j = 0; j < tempSO.m_Language.localisedStrings.Count; j++)
                {
                    pack.AddNewString(tempSO.m_Language.localisedStrings[j].Key, tempSO.m_Language.localisedStrings[j].Value);
                }

                m_LangaugesPack.Add(pack);
            }

            // The flag must be set before LoadListMessages, because until then GetText returns the
            // not-loaded message, which lacks BAD_KEY, so every probed key would be accepted.
            m_LanguagesLoaded = true;

            LoadListMessages();
        }
    }

    private void LoadListMessages()
    {
        for(int i = 0; i < (int) DialoguesKeys.COUNT; i++)
        {
            m_Messages.Add(new List<string>());
        }

        string key = string.Empty;

        // With the suffix loop outermost, each list receives its keys in ascending suffix order.
        for(int j = 0; j < MAX_MESSAGE; j++)
        {
            for(int i = 0; i < (int) DialoguesKeys.COUNT; i++)
            {
                key = ((DialoguesKeys) i).ToString() + SEPARATOR + (j + 1).ToString();;

                // A key is kept only if the current pack has it; e.g. if HI_1 to HI_9 exist but
                // HI_10 does not, the HI list holds nine keys.
                if(!GetText(key).Contains(BAD_KEY))
                {
                    m_Messages[i].Add(key);
                }
            }
        }
    }
    
    /// <summary>
    /// Refills one emptied list for a single prefix, probing suffixes _1 to _10 in the same way as
    /// LoadListMessages.
    /// </summary>
    private void ReLoadListMessages(List<string> list, string key)
    {
        string newKey = string.Empty;

        for(int j = 0; j < MAX_MESSAGE; j++)
        {
            newKey = key + SEPARATOR + (j + 1).ToString();

            if(!GetText(newKey).Contains(BAD_KEY))
            {
                list.Add(newKey);
            }
        }
    }

    public string GetText(string key)
	{
        // Only keys in this list get a platform suffix; all other keys are looked up unchanged.
        if (key == "BASIC_RULES_PAGE_2_1" || key == "BASIC_RULES_PAGE_2_3" || key == "BASIC_RULES_PAGE_2_4" || key == "BASIC_RULES_PAGE_2_5" || key == "BASIC_RULES_PAGE_2_6" || key == "BASIC_RULES_PAGE_2_7"
              || key == "BASIC_RULES_PAGE_3_5" || key == "BASIC_RULES_PAGE_3_6" || key == "BASIC_RULES_PAGE_3_7" || key == "BASIC_RULES_PAGE_4_5"
            || key == "TUTORIAL_100_2_1_DONNIE_WARREN" || key == "TUTORIAL_0_1_1_DONNIE_WARREN" || key == "TUTORIAL_100_1_1_DONNIE_WARREN" || key == "TUTORIAL_2_1_2_DONNIE_WARREN" || key == "TUTORIAL_9_0_3_DONNIE_WARREN" || key == "TUTORIAL_3_2_2_DONNIE_WARREN" || key == "TUTORIAL_4_0_2_DONNIE_WARREN" || key == "TUTORIAL_8_1_1_DONNIE_WARREN" || key == "TUTORIAL_5_0_1_DONNIE_WARREN" || key == "TUTORIAL_5_0_2_DONNIE_WARREN" || key == "TUTORIAL_2_0_5_DONNIE_WARREN" || key == "TUTORIAL_3_0_3_DONNIE_WARREN"
            || key == "TUTORIAL_SALARY8_0" || key == "TUTORIAL_PAYMENT5_0" || key == "TUTORIAL_PAYMENT6_0" || key == "TUTORIAL_PAYMENT12_0" || key == "TUTORIAL_PAYMENT12_1" || key == "TUTORIAL_PAYMENT12_2" || key == "TUTORIAL_PAYMENT12_3" || key == "TUTORIAL_12_1_1_DONNIE_WARREN" || key == "TUTORIAL_100_2_1_DONNIE_WARREN" || key == "TUTORIAL_5_0_2_DONNIE_WARREN") //These keys receive the correct keys for platform-specific versions
        {
            // This branch and the next both append _MOBILE, so only listed keys in neither branch
            // get _SWITCH: "BASIC_RULES_PAGE_2_1" becomes "BASIC_RULES_PAGE_2_1_SWITCH" while
            // "TUTORIAL_PAYMENT5_0" becomes "TUTORIAL_PAYMENT5_0_MOBILE".
            if (key == "TUTORIAL_3_2_2_DONNIE_WARREN" || key == "TUTORIAL_4_0_2_DONNIE_WARREN" || key == "TUTORIAL_8_1_1_DONNIE_WARREN" || key == "TUTORIAL_5_0_1_DONNIE_WARREN" || key == "TUTORIAL_5_0_2_DONNIE_WARREN" || key == "TUTORIAL_2_0_5_DONNIE_WARREN" || key == "TUTORIAL_100_2_1_DONNIE_WARREN" || key == "TUTORIAL_0_1_1_DONNIE_WARREN" || key == "TUTORIAL_9_0_3_DONNIE_WARREN" || key == "TUTORIAL_3_0_3_DONNIE_WARREN")
            {
                key += "_MOBILE";
            }
            else if (key == "BASIC_RULES_PAGE_4_5" || key == "TUTORIAL_100_1_1_DONNIE_WARREN" || key == "TUTORIAL_2_1_2_DONNIE_WARREN" || key == "TUTORIAL_3_2_2_DONNIE_WARREN" || key == "TUTORIAL_4_0_2_DONNIE_WARREN" || key == "TUTORIAL_9_0_3_DONNIE_WARREN" || key == "TUTORIAL_0_1_1_DONNIE_WARREN" || key == "TUTORIAL_8_1_1_DONNIE_WARREN"
                || key == "TUTORIAL_SALARY8_0" || key == "TUTORIAL_PAYMENT5_0" || key == "TUTORIAL_PAYMENT6_0" || key == "TUTORIAL_PAYMENT12_0" || key == "TUTORIAL_PAYMENT12_1" || key == "TUTORIAL_PAYMENT12_2" || key == "TUTORIAL_PAYMENT12_3" || key == "TUTORIAL_100_2_1_DONNIE_WARREN" || key == "TUTORIAL_5_0_2_DONNIE_WARREN")
            {
                key += "_MOBILE";
            }
            else
            {
                key += "_SWITCH";
            }
        }
        
        if(m_LanguagesLoaded)
        {
            // The pack is picked by position, which relies on the load order matching the Language
            // enum.
            return m_LangaugesPack[(int)m_CurrentLanguage].GetString(key);
        }
        else
        {
            return "No se ha cargado los textos";
        }
    }

    public string GetDialogueKey(DialoguesKeys dialogueKey)
    {
        // Lists other than the greeting pairs shrink as picks are removed, so an empty one is
        // refilled with every resolvable variant.
        if(m_Messages[(int)dialogueKey].Count == 0)
        {
            ReLoadListMessages(m_Messages[(int)dialogueKey], dialogueKey.ToString());
        }

        // The integer overload excludes the upper bound, so the index runs from 0 to Count - 1.
        int index = UnityEngine.Random.Range(0, m_Messages[(int)dialogueKey].Count);

        bool cameRandom = false;

        // Greeting picks are remembered but not removed, so the greeting list keeps its full
        // length.
        if(dialogueKey == DialoguesKeys.HI || dialogueKey == DialoguesKeys.HI_DRUNK)
        {
            LastRandomIndex = index;
        }
        else if(dialogueKey == DialoguesKeys.HI_ANS || dialogueKey == DialoguesKeys.HI_DRUNK_ANS)
        {
            int range2;
            int range1 = 0;

            // Range(range1, range2) with range2 = range1 + 1 always returns range1, so the answer
            // index is the greeting index rounded down to even: greeting 5 gives range 4 to 5 and
            // answer 4, greeting 4 also gives 4, and 8 is used directly.
            if(LastRandomIndex != 8)
            {
                if(LastRandomIndex % 2 == 0)
                {
                    range1 = LastRandomIndex;
                    range2 = LastRandomIndex + 1;
                }
                else
                {
                    range1 = LastRandomIndex - 1;
                    range2 = LastRandomIndex;
                }
                index = UnityEngine.Random.Range(range1, range2);
            }
            else
            {
                index = 8;
            }
        }
        else
        {
            // Any other dialogue key is drawn without repetition: the chosen key is removed below,
            // and the list is refilled only once it is empty.
            cameRandom = true;
        }

        string key = m_Messages[(int)dialogueKey][index];

        if(cameRandom)
        {
            m_Messages[(int)dialogueKey].Remove(key);
        }

        return key;
    }
}
