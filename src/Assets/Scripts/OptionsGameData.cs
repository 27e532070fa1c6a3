/// <summary>
/// Serializable player settings: language, quality, text mode, resolution, volumes (default 0.5)
/// and windowed mode (default true).
/// </summary>
[System.Serializable]
public class OptionsGameData
{
    public LanguageManager.Language m_Language;

    public int m_QualitySettings;
    public int m_TextModeIndex;
    public int m_ResolutionIndex;
    public int m_HeightResolution;
    public int m_WidthResolution;

    public float m_FXVolume = 0.5f;
    public float m_MusicVolume = 0.5f;

    public bool m_Windowed = true;
}
