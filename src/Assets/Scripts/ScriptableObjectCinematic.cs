/// <summary>
/// Unity asset wrapping one LevelManager.Cinematic so it can be authored as data.
/// </summary>
[System.Serializable]
public class ScriptableObjectCinematic : UnityEngine.ScriptableObject
{
    public LevelManager.Cinematic m_Cinematic;
}
