/*
 * Letter document whose LoadSprite shows its fixed letter sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Letter : DocumentClipboard
{
	#region PUBLIC

	public Sprite m_ImageLetter;

	#endregion




	#region API

	public void LoadSprite()
	{
		this.m_Image.sprite = this.m_ImageLetter;
	}

	#endregion
}
