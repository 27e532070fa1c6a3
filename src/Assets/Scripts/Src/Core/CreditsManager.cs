/*
 * Moves this object up at a frame-rate-independent speed until its local height passes the limit,
 * then loads the main menu after a delay.
 */
using UnityEngine;
using System.Collections;

public class CreditsManager : MonoBehaviour
{
	private const float POS_Y = 3100f;
	private float SPEED     = 100f;


	private void Update()
	{
		transform.position = new Vector3(transform.position.x, transform.position.y + SPEED * Time.deltaTime, transform.position.z);
		if (transform.localPosition.y > POS_Y)
		{
			StartCoroutine(LoadMaineMenu());
			// Disabling stops Update so the coroutine starts once; disabling a component does not
			// stop its running coroutines.
			enabled = false;
		}
	}

	private IEnumerator LoadMaineMenu()
	{
		yield return LoadManager.Instance.Delay30;

		LoadManager.Instance.GoToScene(LoadManager.eScene.MAIN_MENU, true);
	}
	             
}
