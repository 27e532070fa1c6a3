/*
 * Hides a crowd of objects one at a time as a normalised time value rises, and starts a sunrise
 * camera effect once at a set point. A caller passes the time to DeactivateByTime on each update.
 * Each call hides at most one array entry, picked by the highest threshold the time exceeds.
 * NoCrowd reports when every entry is hidden, and DeactivateCrowd hides them all at once.
 */
using UnityEngine;

public class Crowd : MonoBehaviour
{
    /// <summary>
    /// Indexed by DeactivateByTime up to 14, so it needs at least 15 entries.
    /// </summary>
    public GameObject[] m_Crowd;

    /// <summary>
    /// Latch that lets the sunrise coroutine start only once per true transition.
    /// </summary>
    private bool m_Sunrise = false;

    private float SUNRISE_TIME = 300.0f;

    public bool SunriseFlag
    {
        get { return m_Sunrise; }
        set { m_Sunrise = false; }
    }

	/// <summary>
	/// Only the first matching branch runs, so 0.87 hides index 2 only. Thresholds step by 0.05
	/// down to 0.40, then by 0.10. A time of 0.10 or less hides nothing.
	/// </summary>
	public void DeactivateByTime(float time)
    {
        if (time > 0.92f)
        {
            m_Crowd[0].SetActive(false);
        }
        else if (time > 0.90f)
        {
            // Sunrise
            if (!m_Sunrise && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayTime > SUNRISE_TIME)
            {
                m_Sunrise = true;
                StartCoroutine(MonoSingleton<CameraManager>.Instance.Sunrise(true));
            }

            m_Crowd[1].SetActive(false);
        }
        else if (time > 0.85f)
        {
            m_Crowd[2].SetActive(false);
        }
        else if (time > 0.80f)
        {
            m_Crowd[3].SetActive(false);
        }
        else if (time > 0.75f)
        {
            m_Crowd[4].SetActive(false);
        }
        else if (time > 0.70f)
        {
            m_Crowd[5].SetActive(false);
        }
        else if (time > 0.65f)
        {
            m_Crowd[6].SetActive(false);
        }
        else if (time > 0.60f)
        {
            m_Crowd[7].SetActive(false);
        }
        else if (time > 0.55f)
        {
            m_Crowd[8].SetActive(false);
        }
        else if (time > 0.50f)
        {
            m_Crowd[9].SetActive(false);
        }
        else if (time > 0.45f)
        {
            m_Crowd[10].SetActive(false);
        }
        else if (time > 0.40f)
        {
            m_Crowd[11].SetActive(false);
        }
        else if (time > 0.30f)
        {
            m_Crowd[12].SetActive(false);
        }
        else if (time > 0.20f)
        {
            m_Crowd[13].SetActive(false);
        }
        else if (time > 0.10f)
        {
            m_Crowd[14].SetActive(false);
        }
    }

    /// <summary>
    /// Returns true if every entry is inactive. An empty array also gives true.
    /// </summary>
    public bool NoCrowd()
    {
        for (int i = 0; i < m_Crowd.Length; i++)
        {
            if (m_Crowd[i].activeSelf)
            {
                return false;
            }
        }

        return true;
    }

    public void DeactivateCrowd()
    {
        for (int i = 0; i < m_Crowd.Length; i++)
        {
            m_Crowd[i].SetActive(false);
        }
    }
}
