/*
 * Switches the club door's sprite between open and closed, mirrors that state in
 * CameraManager.m_DoorState, and plays the matching sound effect and AudioManager door call;
 * closing is a coroutine that waits before doing this.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The club's door: opens for whoever goes in and closes behind them
/// </summary>
public class DoorManager : MonoBehaviour
{
    #region Variables Publicas

    private const float TIME_CLOSE_DOOR = 0.5f;

    public SpriteRenderer m_DoorRenderer;
    public Sprite m_SpriteOpen;
    public Sprite m_SpriteClosed;

    #endregion Variables Publicas

    #region API

    public void OpenDoor(Customer customer)
    {
        m_DoorRenderer.sprite = m_SpriteOpen;
        MonoSingleton<CameraManager>.Instance.m_DoorState = CameraManager.DoorState.OPEN;
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.OPEN_DOOR);
        MonoSingleton<AudioManager>.Instance.OpenDoor();
    }

    public IEnumerator CloseDoor(Customer customer)
    {
        // The half-second wait keeps the open sprite and OPEN state for a moment after the call,
        // so the door closes visibly behind whoever went in.
        yield return new WaitForSeconds(TIME_CLOSE_DOOR);

        m_DoorRenderer.sprite = m_SpriteClosed;
        MonoSingleton<CameraManager>.Instance.m_DoorState = CameraManager.DoorState.CLOSED;
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.CLOSE_DOOR);
        MonoSingleton<AudioManager>.Instance.CloseDoor();
    }

    #endregion API
}
