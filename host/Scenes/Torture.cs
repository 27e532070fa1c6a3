// TORTURE: the basement after day 19. Vinnie watches, the mole sits in the chair and Warren holds the pad
// (a collider under the mouse); each speaker has a bubble, a text and lips.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void TORTURE()
        {
            Camera camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);

            TortureManager torture = Add<TortureManager>("TortureManager");
            // COUNT is used as the number of characters. Each index is cast back to the enum, so
            // every person object is named after its character.
            int count = (int)TortureManager.characters.COUNT;
            GameObject[] people = Many(count, i => Go(((TortureManager.characters)i).ToString()));
            // Every character gets a Lips child with its own Animator, at the same index as in
            // people.
            torture.m_AnimatorLips = Many(count, i => Go("Lips", people[i].transform).AddComponent<Animator>());
            // In this builder, only Vinnie and the victim get an Animator on the body itself.
            torture.m_Vinnie = people[(int)TortureManager.characters.VINNIE_SIT].AddComponent<Animator>();
            torture.m_Victim = people[(int)TortureManager.characters.VICTIM].AddComponent<Animator>();

            GameObject pad = Go("Pad");
            pad.transform.position = new Vector3(0, -3, 0);
            // The collider lets the mouse hit the pad. The collider, sprite renderer and animator
            // all sit on the one object, placed three units below centre.
            pad.AddComponent<BoxCollider2D>();
            torture.m_ImagePadTorture = pad.AddComponent<SpriteRenderer>();
            torture.m_ImagePadTorture.sprite = Sprite("Pad");
            torture.m_Button = pad.AddComponent<Animator>();

            Transform canvas = Add<Canvas>("Canvas").transform;
            // Bubbles and texts take the person's name, and each text is a child of the bubble at
            // the same index.
            torture.m_ImagesDialogue = Many(count, i => Image("Bubble" + people[i].name, canvas));
            torture.m_TextDialogue = Many(count, i => Text("Dialogue" + people[i].name, torture.m_ImagesDialogue[i].transform));
            foreach (Text text in torture.m_TextDialogue) text.gameObject.AddComponent<ContentSizeFitter>();
            torture.m_SkipButton = Button("SkipButton", canvas, torture.SkipDialogues).gameObject;

            torture.m_CanvasPause = Add<Canvas>("CanvasPause");
            Button("ResumeButton", torture.m_CanvasPause.transform, torture.ChangePauseState);
            Button("MainMenuButton", torture.m_CanvasPause.transform, torture.ReturnToMainMenu);
            torture.m_CanvasPause.gameObject.SetActive(false);
        }
    }
}
