/*
 * Forwards a click to the load manager singleton, which starts the day.
 */
using UnityEngine;

public class CinematicUI : MonoBehaviour
{
  public void PlayClick()
  {
    MonoSingleton<LoadManager>.Instance.StartDay();
  }
}
