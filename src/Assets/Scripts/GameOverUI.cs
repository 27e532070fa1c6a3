/*
 * Game-over screen that fades in from black on start and returns to the main menu on click or on
 * the first confirm press.
 */
using UnityEngine;

public class GameOverUI : MonoBehaviour
{
	/// <summary>
	/// Stops a held confirm from requesting the main menu twice.
	/// </summary>
	private bool pushed = false;

	private void Start()
	{
		MonoSingleton<BlackFadeManager>.Instance.StartCoroutine(MonoSingleton<BlackFadeManager>.Instance.FadeBlack(false, string.Empty, true));
	}

	public void MainMenuClick()
	{
		MonoSingleton<LevelManager>.Instance.GoToMainMenu();
	}

	private void Update()
	{
		if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM) && ! pushed) {
			pushed = true;
			MainMenuClick();
		}
	}
}
