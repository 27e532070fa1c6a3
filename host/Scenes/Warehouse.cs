// WAREHOUSE: the last scene of the story, after CINEMATIC_33. Warren, Vinnie, his three goons and Torres,
// each with lips that move and a dialogue bubble; the skip button; the pause canvas (inactive).
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void WAREHOUSE()
        {
            WarehouseManager warehouse = Add<WarehouseManager>("WarehouseManager");
            int count = (int)WarehouseManager.characters.COUNT;
            Transform characters = Go("Characters").transform;
            warehouse.m_AnimatorLips = Many(count, i => Animator(Go(((WarehouseManager.characters)i) + "Lips", characters), "Idle"));

            Transform c = Add<Canvas>("WarehouseCanvas").transform;
            warehouse.m_ImagesDialogue = Many(count, i => Image("Dialogue" + (WarehouseManager.characters)i, c));
            warehouse.m_TextDialogue = Many(count, i =>
            {
                Text text = Text("Text" + (WarehouseManager.characters)i, warehouse.m_ImagesDialogue[i].transform);
                text.gameObject.AddComponent<ContentSizeFitter>();
                return text;
            });
            warehouse.m_SkipButton = Button("SkipButton", c, warehouse.SkipDialogues).gameObject;

            warehouse.m_CanvasPause = Add<Canvas>("PauseCanvas");
            Localize(Button("ContinueButton", warehouse.m_CanvasPause.transform, warehouse.ChangePauseState), "CONTINUE");
            Localize(Button("MainMenuButton", warehouse.m_CanvasPause.transform, warehouse.ReturnToMainMenu), "MAIN_MENU");
            warehouse.m_CanvasPause.gameObject.SetActive(false);
        }
    }
}
