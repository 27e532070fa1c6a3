/*
 * Tracks whether the cursor hovers this object, through Unity's mouse enter and exit callbacks.
 */
using UnityEngine;

public class MouseOver : MonoBehaviour
{
	#region PUBLIC

	public bool m_CursorIsOver;

	#endregion




	#region MonoBehaviour Methods

	public void OnMouseEnter()
	{
		this.m_CursorIsOver = true;
	}

	public void OnMouseExit()
	{
		this.m_CursorIsOver = false;
	}

	#endregion
}
