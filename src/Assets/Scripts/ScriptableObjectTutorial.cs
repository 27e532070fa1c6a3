/// <summary>
/// Unity asset wrapping one LevelManager.Tutorial as data.
/// </summary>
[System.Serializable]
public class ScriptableObjectTutorial : UnityEngine.ScriptableObject
{
    public LevelManager.Tutorial m_Tutorial;
}
