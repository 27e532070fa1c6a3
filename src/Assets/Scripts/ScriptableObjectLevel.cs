/// <summary>
/// Unity asset wrapping one LevelManager.Level configuration as data.
/// </summary>
[System.Serializable]
public class ScriptableObjectLevel : UnityEngine.ScriptableObject
{
    public LevelManager.Level m_LevelConfiguration;
}
