// CREDITS: in the game, the club's door on the credits day (LevelManager.LevelToLoad = 100) with
// GameManager.Credits set: the day's people pass and, after ten of them, CanvasManager.InitCredit shows
// CanvasManager.CreditComponent, the scrolling credits, which end in the main menu. This holds the credits.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void CREDITS()
        {
            Transform c = Add<Canvas>("CreditsCanvas").transform;
            CreditsManager credits = Add<CreditsManager>("Credits", c);
            EndingText("CreditsText", credits.transform, "CREDITS_THANKS");
            credits.enabled = false;
            credits.gameObject.SetActive(false);
        }
    }
}
