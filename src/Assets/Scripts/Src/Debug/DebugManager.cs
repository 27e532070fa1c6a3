/*
 * Keeps a debug singleton that switches itself off on wake, has an empty GUI hook, and can
 * estimate what percentage of the current level's customers fall under bad conditions from its
 * social-class and subclass shares.
 */
using UnityEngine;

public class DebugManager : MonoSingleton<DebugManager>
{
	private void Awake()
	{
		// With the component disabled, Unity calls neither OnGUI nor Update on it until something
		// enables it again.
		enabled = false;
	}

	private void OnGUI()
	{
		
	}

	/// <summary>
	/// Each subclass share is its class percentage times its subclass percentage, scaled to a
	/// fraction; for example, high class 20 and yuppie 50 give 20 * 0.5 / 100 = 0.1, and with
	/// m_BadConditions 40 that becomes 0.04. The sum of all nine fractions is multiplied by 100, so
	/// that subclass adds 4.
	/// </summary>
	private float BadConditions()
	{
		LevelManager.Level currentLevel = LevelManager.Instance.CurrentLevel;
		float num = currentLevel.m_HighSocialPercentage * (currentLevel.m_YuppiePercentage / 100f) / 100f;
		// Subclasses listed in m_BadQuality keep their full share; every other subclass is scaled
		// by its loaded m_BadConditions percentage.
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.YUPPIE))
		{
			num *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.YUPPIE).m_BadConditions / 100f;
		}
		float num2 = currentLevel.m_HighSocialPercentage * (currentLevel.m_PreppyPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.PREPPY))
		{
			num2 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.PREPPY).m_BadConditions / 100f;
		}
		float num3 = (float)currentLevel.m_MedSocialPercentage * (currentLevel.m_NormalPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.NORMAL))
		{
			num3 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.NORMAL).m_BadConditions / 100f;
		}
		float num4 = (float)currentLevel.m_MedSocialPercentage * (currentLevel.m_GuidoPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.GUIDO))
		{
			num4 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.GUIDO).m_BadConditions / 100f;
		}
		float num5 = currentLevel.m_MedSocialPercentage * (currentLevel.m_EmoPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.EMO))
		{
			num5 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.EMO).m_BadConditions / 100f;
		}
		float num6 = (float)currentLevel.m_MedSocialPercentage * (currentLevel.m_RockerPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.ROCKER))
		{
			num6 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.ROCKER).m_BadConditions / 100f;
		}
		float num7 = currentLevel.m_LowSocialPercentage * (currentLevel.m_PunkPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.PUNK))
		{
			num7 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.PUNK).m_BadConditions / 100f;
		}
		float num8 = currentLevel.m_LowSocialPercentage * (currentLevel.m_HomelessPercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.HOMELESS))
		{
			num8 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.HOMELESS).m_BadConditions / 100f;
		}
		float num9 = currentLevel.m_LowSocialPercentage * (currentLevel.m_JunkiePercentage / 100f) / 100f;
		if (!currentLevel.m_BadQuality.Contains(Customer.eSubSocialClass.JUNKIE))
		{
			num9 *= (float)LoadManager.Instance.LoadSocialClass(Customer.eSubSocialClass.JUNKIE).m_BadConditions / 100f;
		}
		// The sum lists num6, num5 and num4 out of order, but addition gives the same total.
		return (num + num2 + num3 + num6 + num5 + num4 + num8 + num9) * 100f;
	}

}
