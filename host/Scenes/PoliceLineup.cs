// POLICE_LINEUP: the police station on day 22. Five suspects walk in from the side to their marks; each body
// is a collider on the "Customer" layer that the mouse picks. The cop and Warren speak in bubbles; a yes/no
// selector asks whether Warren points at one of them.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void POLICE_LINEUP()
        {
            Camera camera = Add<Camera>("Main Camera");
            // Tagging it MainCamera lets Camera.main return it, and a z of -10 keeps it in front
            // of the sprites laid out at z 0.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            // Without an EventSystem, Unity UI buttons such as the selector and skip buttons
            // receive no clicks.
            Add<EventSystem>("EventSystem");

            PoliceLineupManager lineup = Add<PoliceLineupManager>("PoliceLineupManager");
            // The suspects' assets, in the scene's order: the paths the manager holds (the scene's m_Scriptables are these assets).
            string[] suspects = (string[])typeof(PoliceLineupManager).GetField("ScriptableObjectPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lineup);
            // The number of suspects is the length of the manager's private path array read above,
            // and each asset loads from the path at the same index; Resources.Load gives null for
            // a path that holds no such asset.
            lineup.m_Scriptables = Many(suspects.Length, i => Resources.Load<ScriptableObjectCustomer>(suspects[i]));
            lineup.m_Default = new Material(Shader.Find("Sprites/Default"));
            // Shader.Find gives null for a shader the build does not include, so both sprite
            // shaders must ship with the game.
            lineup.m_Outline = new Material(Shader.Find("Sprites/Outline"));
            lineup.m_PosIni = Many(suspects.Length, i => Go("Start" + i));
            lineup.m_Guiltys = Many(suspects.Length, i => Go("Guilty" + i));
            lineup.m_PadButtonGuilty = new SpriteRenderer[suspects.Length];
            for (int i = 0; i < suspects.Length; i++)
            {
                // Start points sit at x = 12 + 2i and lineup marks at x = -4 + 2i, the same
                // spacing shifted 16 units right. With five paths, the marks run -4, -2, 0, 2, 4,
                // centred on the camera, and the starts run 12 to 20.
                lineup.m_PosIni[i].transform.position = new Vector3(12 + 2 * i, 0, 0);
                lineup.m_Guiltys[i].transform.position = new Vector3(-4 + 2 * i, 0, 0);
                // The body is a child of its lineup mark, so index i ties body, mark, start point
                // and number sprite together.
                GameObject body = Go("Suspect" + i, lineup.m_Guiltys[i].transform);
                // NameToLayer gives -1 for a layer the project does not define, so CUSTOMER_LAYER
                // must name an existing layer.
                body.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_LAYER);
                body.AddComponent<BoxCollider2D>();
                body.AddComponent<Animator>();
                PositionsCustomerRef parts = body.AddComponent<PositionsCustomerRef>();
                // Each customer part gets one SpriteRenderer child named from PARTS_CUSTOMER, and
                // each dual part gets two, prefixed Left_ and Right_.
                parts.SpritesRef = Many(ConstantCustomerEditor.NUM_PARTS_CUSTOMER, j => Go(ConstantCustomerEditor.PARTS_CUSTOMER[j], body.transform).AddComponent<SpriteRenderer>());
                parts.SpritesRefDualLeft = Many(ConstantCustomerEditor.NUM_PARTS_CUSTOMER_DUAL, j => Go("Left_" + ConstantCustomerEditor.PARTS_CUSTOMER_DUAL[j], body.transform).AddComponent<SpriteRenderer>());
                parts.SpritesRefDualRight = Many(ConstantCustomerEditor.NUM_PARTS_CUSTOMER_DUAL, j => Go("Right_" + ConstantCustomerEditor.PARTS_CUSTOMER_DUAL[j], body.transform).AddComponent<SpriteRenderer>());
                lineup.m_PadButtonGuilty[i] = Go("Number" + i, lineup.m_Guiltys[i].transform).AddComponent<SpriteRenderer>();
                lineup.m_PadButtonGuilty[i].sprite = Sprite("Number" + i);
            }

            Transform canvas = Add<Canvas>("Canvas").transform;
            string[] speakers = { "WARREN", "COP" };
            lineup.m_ImagesDialogue = Many(speakers.Length, i => Image("Bubble" + speakers[i], canvas));
            // Index 0 is Warren and index 1 is the cop in both arrays, and each text is a child of
            // its own bubble.
            lineup.m_TextDialogue = Many(speakers.Length, i => Text("Dialogue" + speakers[i], lineup.m_ImagesDialogue[i].transform));
            foreach (Text text in lineup.m_TextDialogue) text.gameObject.AddComponent<ContentSizeFitter>();

            lineup.m_Selector = Go("Selector", canvas, true);
            // Yes calls Selection(1) and No calls Selection(2), and index 0 of the button, image
            // and text arrays is Yes.
            lineup.m_Buttonselector = new[] { Button("YesButton", lineup.m_Selector.transform, () => lineup.Selection(1)), Button("NoButton", lineup.m_Selector.transform, () => lineup.Selection(2)) };
            lineup.m_ImageSelector = Many(2, i => lineup.m_Buttonselector[i].GetComponent<Image>());
            lineup.m_TextSelector = Many(2, i => lineup.m_Buttonselector[i].GetComponentInChildren<Text>());
            lineup.m_Selector.SetActive(false);
            lineup.m_SkipButton = Button("SkipButton", canvas, lineup.SkipDialogues).gameObject;

            lineup.m_CanvasPause = Add<Canvas>("CanvasPause");
            Button("ResumeButton", lineup.m_CanvasPause.transform, lineup.ChangePauseState);
            Button("MainMenuButton", lineup.m_CanvasPause.transform, lineup.ReturnToMainMenu);
            lineup.m_CanvasPause.gameObject.SetActive(false);
        }
    }
}
