/// <summary>
/// Unity asset wrapping one LevelManager.Event for authoring as data.
/// </summary>
[System.Serializable]
public class ScriptableObjectEvent : UnityEngine.ScriptableObject
{
    public LevelManager.Event m_Event;
}
