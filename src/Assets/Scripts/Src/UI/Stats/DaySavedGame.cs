/*
 * Holds one saved day's stats and rope links; each method swaps one pushpin image to the shared
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class DaySavedGame : MonoBehaviour {
	public SessionStatData SaveData;
	public GameObject[] RopeToParent;
	public GameObject RopeToNext;
	public Sprite m_PushpinSprite;
	public Image m_PushpinLeft;
	public Image m_PushpinRight;
	public Image PaperMill;

	public void ChangeLeftPushpin(){
			m_PushpinLeft.sprite = m_PushpinSprite;
	}

	public void ChangeRightPushpin(){
		m_PushpinRight.sprite = m_PushpinSprite;
	}

}
