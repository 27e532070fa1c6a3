// GAME_OVER: the screen after a game-over cinematic (GameOverUI); its button, or confirm, goes back to the main menu.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void GAME_OVER()
        {
            GameOverUI gameOver = Add<GameOverUI>("GameOverUI");
            Transform canvas = Add<Canvas>("GameOverCanvas").transform;
            Text("GameOverText", canvas).gameObject.AddComponent<GetLocalizeText>().Key = "GAME_OVER_TITLE";
            Button("MainMenuButton", canvas, gameOver.MainMenuClick);
        }
    }
}
