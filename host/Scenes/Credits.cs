// CREDITS: in the game, the club's door on the credits day (LevelManager.LevelToLoad = 100) with
// GameManager.Credits set: the day's people pass and, after ten of them, CanvasManager.InitCredit shows
// CanvasManager.CreditComponent, the scrolling credits, which end in the main menu. This holds the door
// as INGAME builds it and the credits in its canvas.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void CREDITS()
        {
            INGAME();
            MonoSingleton<GameManager>.Instance.Credits = true;
            CanvasManager canvas = MonoSingleton<CanvasManager>.Instance;
            CreditsManager credits = Add<CreditsManager>("Credits", canvas.transform);
            Label("CreditsText", credits.transform, "CREDITS_THANKS");
            credits.enabled = false;
            credits.gameObject.SetActive(false);
            canvas.CreditComponent = credits;
        }
    }
}
