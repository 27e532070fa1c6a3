/// <summary>
/// Unity asset holding one language pack, created on construction.
/// </summary>
[System.Serializable]
public class ScriptableObjectLanguage : UnityEngine.ScriptableObject
{
    public LanguageManager.LanguagePack m_Language = new LanguageManager.LanguagePack();
}
