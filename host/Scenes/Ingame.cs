// INGAME: a day at the door. The street (cameras, door, decorations, queue, crowd, cars), the customer and
// Warren prefabs, and the canvas: Warren and the customer in the close-up, the action buttons, the dialogue
// bubbles, the option selectors and the clipboard with its documents, rules, VIP list, pause and options.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the whole door scene in one go; CREDITS calls this first and then adds its
        /// credits to the CanvasManager built here, so any object it needs must come from this
        /// method.
        /// </summary>
        public static void INGAME()
        {
            // Every root is built inactive and wakes at the end, its fields set, as in a loaded scene.
            var roots = new List<GameObject>();
            // Creates an inactive root and records it; children made under it stay inactive in the
            // hierarchy too, so none of their components wake before their fields are set. Prefabs
            // go under Build.Prefab's holder instead and are never added to this list.
            GameObject Root(string name, bool ui = false) { GameObject go = Go(name, null, ui, false); roots.Add(go); return go; }

            // The first root made, so it is also the first one switched on by the loop at the end.
            Root("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<StandaloneInputModule>();

            // ---- Prefabs: the six bodies, a customer, Warren in the street
            GameObject[] bodies = Many(6, i => Street.Body(Street.Bodies[i]));
            // The customer prefab sits under the inactive Prefabs holder, so it only runs in the
            // copies GameManager is given it to make.
            GameObject customerPrefab = Prefab("Customer");
            customerPrefab.layer = LayerMask.NameToLayer("Customer");
            Customer customer = customerPrefab.AddComponent<Customer>();
            // The box collider is what Game.Aim and Game.Screen look for, so customers can be
            // named in "point" and "hold" commands.
            BoxCollider2D click = customerPrefab.AddComponent<BoxCollider2D>();
            // Size 3 by 6 with offset (0, 2) spans x from -1.5 to 1.5 and y from -1 to 5 around
            // the customer's position.
            click.size = new Vector2(3, 6);
            click.offset = new Vector2(0, 2);
            // The controller lives on a child and points back at the Customer; it gets the six
            // body prefabs in Street.Bodies order.
            CustomerController controller = Go("Body", customerPrefab.transform).AddComponent<CustomerController>();
            controller.m_Customer = customer;
            controller.PositionsCustomerRefPrefabs = bodies;
            customer.EmoticonContainer = Go("EmoticonContainer", customerPrefab.transform);
            // The emoticon animator has an entry state only and no transitions.
            customer.Emoticon = Animator(Go("Emoticon", customer.EmoticonContainer.transform), "None");
            // Empty here; Game.Screen prints a text only once it is non-blank, enabled and not
            // transparent.
            customer.DebugTextState = Text("DebugState", customerPrefab.transform);

            GameObject player = Prefab("Warren");
            // Warren's player holds a list with a single sprite renderer, on its own child object.
            player.AddComponent<Player>().Renderer = new List<SpriteRenderer> { Go("WarrenSprite", player.transform).AddComponent<SpriteRenderer>() };
            player.AddComponent<PlayerController>();
            Animator(player, "Idle");

            // ---- The street, its cameras and the close-ups
            GameObject world = Root("CameraManager");
            // Holds the cameras and every street object below; the whole street wakes when this
            // root is switched on.
            CameraManager cameras = world.AddComponent<CameraManager>();
            Transform w = world.transform;
            cameras.m_CurrentCamera = Go("MainCamera", w).AddComponent<Camera>();
            // The tag matters to Game.Shown, which counts anything seen by a MainCamera-tagged
            // camera as on screen, and to Game.Cameras, which puts Camera.main first.
            cameras.m_CurrentCamera.tag = "MainCamera";
            // The noise effect is present but starts off.
            cameras.m_CurrentCamera.gameObject.AddComponent<NoiseAndScratches>().enabled = false;
            cameras.m_CanvasCameraCustomer = Go("CustomerCamera", w).AddComponent<Camera>();
            // This camera sees only the customer UI layer.
            cameras.m_CanvasCameraCustomer.cullingMask = 1 << LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);
            cameras.m_CanvasCameraCustomer.orthographicSize = 8;
            // The main camera's mask is the bitwise complement, so between these two each layer
            // has exactly one camera: if that layer were 8, the customer mask is 256 and the main
            // mask is every bit but 256.
            cameras.m_CurrentCamera.cullingMask = ~cameras.m_CanvasCameraCustomer.cullingMask;
            cameras.m_canvasCameraPlayer = Go("WarrenCamera", w).AddComponent<Camera>();
            cameras.m_PlayerContainer = Go("WarrenCloseUp", w);
            // Warren's face in the close-up: an idle animator with PlayerAnimationController on
            // the same object.
            cameras.m_PlayerAnimator = Animator(Go("WarrenFace", cameras.m_PlayerContainer.transform), "Idle");
            cameras.m_PlayerAnimator.gameObject.AddComponent<PlayerAnimationController>();
            // The lips animator is a child of the face, so it moves with it.
            cameras.m_PlayerLipsAnimator = Animator(Go("WarrenLips", cameras.m_PlayerAnimator.transform), "Idle");
            // The two close-ups stand at x = -85.6 and x = -82.3, 3.3 apart; CloseUp puts them on
            // the customer UI layer, where Game.Shown requires them to fall inside the customer
            // camera's view.
            cameras.customerAloneLeftUI = Street.CloseUp("CustomerCloseUp", w, bodies, -85.6f);
            cameras.customerRightUI = Street.CloseUp("PartnerCloseUp", w, bodies, -82.3f);
            cameras.BackgroundAnimator = Animator(Go("Street", w), "Intro_prueba");
            // The intro state lasts 5 seconds and then moves to Idle; the animator component
            // itself starts disabled.
            State(cameras.BackgroundAnimator, "Intro_prueba", 5f, "Idle");
            cameras.BackgroundAnimator.enabled = false;
            cameras.m_SpriteFadeStabber = Street.Renderer("FadeStabber", w);
            cameras.m_Door = Street.Renderer("Door", w);
            // DoorManager shares the door's renderer and switches between the open and closed
            // sprites.
            cameras.Door = cameras.m_Door.gameObject.AddComponent<DoorManager>();
            cameras.Door.m_DoorRenderer = cameras.m_Door;
            cameras.Door.m_SpriteOpen = Sprite("DoorOpen");
            // The chained assignment gives the renderer the same closed sprite DoorManager holds,
            // so the door first shows closed.
            cameras.Door.m_SpriteClosed = cameras.m_Door.sprite = Sprite("DoorClosed");
            Transform decorations = Go("Decorations", w).transform;
            cameras.m_ContainersDecoration = new List<GameObject>();
            // One container per eDecoration name, in the order Enum.GetNames gives (by value), so
            // a list index matches an enum value when the values run 0, 1, 2 without gaps.
            foreach (string d in System.Enum.GetNames(typeof(CameraManager.eDecoration)))
            {
                // Each decoration starts inactive, with its sprite on a child.
                GameObject decoration = Go(d, decorations, false, false);
                Street.Renderer(d + "Sprite", decoration.transform);
                cameras.m_ContainersDecoration.Add(decoration);
            }
            cameras.m_Sun = Street.Renderer("Sun", w);
            cameras.m_LightLampPost = Street.Renderer("LampPost", w);
            cameras.m_LightLogo = Street.Renderer("Logo", w);
            cameras.m_LightBackDoor = Street.Renderer("BackDoorLight", w);
            cameras.m_Sunshade = Street.Renderer("Sunshade", w);
            // Two street lights, held in a list apart from the single named lights above.
            cameras.m_Lights = new List<SpriteRenderer> { Street.Renderer("StreetLight1", w), Street.Renderer("StreetLight2", w) };

            // ---- The canvas
            GameObject canvasGo = Root("Canvas", true);
            canvasGo.AddComponent<Canvas>();
            CanvasManager canvas = canvasGo.AddComponent<CanvasManager>();
            Transform c = canvasGo.transform;
            canvas.m_Background = new[] { Image("CloseUpBackgroundLeft", c), Image("CloseUpBackgroundRight", c) };
            canvas.m_BackgroundPause = Image("PauseBackground", c);
            // Black at 60% opacity; having no sprite, Game.Screen never lists it.
            canvas.m_BackgroundPause.color = new Color(0, 0, 0, 0.6f);
            canvas.m_ContainerNotPause = Go("NotPause", c, true);
            canvas.m_ContainerPause = Go("InPause", c, true);
            // The dialogues sit under the not-paused container, so hiding that container hides
            // every bubble.
            canvas.m_ContainerDialogues = Go("Dialogues", canvas.m_ContainerNotPause.transform, true);
            Transform bubbles = canvas.m_ContainerDialogues.transform;
            // Each bubble's text object is named after its speaker, so Game.Screen prints lines
            // such as "Warren: ..." for it.
            canvas.m_DialoguePlayer = Street.Bubble("Warren", bubbles, out canvas.m_ImageDialoguePlayer);
            canvas.m_DialogueThought = Street.Bubble("Thought", bubbles, out canvas.m_ImageDialogueThought);
            canvas.m_DialogueCustomer = Street.Bubble("Customer", bubbles, out canvas.m_ImageDialogueCustomer);
            canvas.m_DialogueRight = Street.Bubble("Partner", bubbles, out canvas.m_ImageDialogueRight);
            canvas.m_DialogueLeftFight = Street.Bubble("Rival", bubbles, out canvas.m_ImageDialogueLeftFight);
            canvas.m_DialogueAssistant = Street.Bubble("Donnie", bubbles, out canvas.m_ImageDialogueAssistant);
            canvas.m_ImageDialogueAssistantDonie = new[] { Image("DonniePortrait", bubbles) };
            // Donnie's portrait is a one-element array, and its animator is on that same image
            // object.
            canvas.m_AnimatorDonnie = Animator(canvas.m_ImageDialogueAssistantDonie[0].gameObject, "Idle");

            // The action buttons (ENTER, DOC, MEDIATE, HIT, BEATIT), in and out of the canvas
            canvas.m_ButtonsContainer = Place(Go("ActionButtons", c, true), 200, -300).gameObject;
            // Each place has an out-of-canvas twin 800 units away: the buttons at x = 200 against
            // -600, the customer frame at 600 against 1400.
            canvas.m_ButtonsContainerPositionOutCanvas = Place(Go("ActionButtonsOut", c, true), -600, -300).gameObject;
            canvas.m_ButtonsImageAtRight = Place(Go("CustomerFrame", c, true), 600, 0).gameObject;
            canvas.m_ButtonsImageAtRightPositionOutCanvas = Place(Go("CustomerFrameOut", c, true), 1400, 0).gameObject;

            // The clipboard (its pages and documents are built with the managers) and its button
            GameObject clipboardGo = Go("ClipboardPanel", c, true);
            // The clipboard's pages and documents are filled in later by Street.BuildClipboard,
            // once InputManager exists.
            Clipboard clipboard = clipboardGo.AddComponent<Clipboard>();
            canvas.m_Clipboard = clipboard;
            // No click handler yet: InputManager does not exist at this point, so its listener is
            // added further down.
            canvas.m_ClipboardButton = (RectTransform)Button("Clipboard", c).transform;

            // The option selectors (2 or 3 options), over the dialogues
            canvas.m_ContainerSelectorWindow3 = Go("Selector3", canvas.m_ContainerNotPause.transform, true);
            // Both selectors hold buttons named Option1 and Option2, so a click by name picks the
            // last clickable one unless the NAME#k form of Game.Named is used.
            canvas.m_ContainerSelectorWindow2 = Go("Selector2", canvas.m_ContainerNotPause.transform, true);
            // The option copy gives each closure its own number; the loop variable alone is shared
            // and would give every button its final value. The InputManager is looked up at click
            // time, since it is only made below.
            for (int i = 1; i <= 3; i++) { int option = i; Button("Option" + i, canvas.m_ContainerSelectorWindow3.transform, () => MonoSingleton<InputManager>.Instance.OptionSelected(option)); }
            for (int i = 1; i <= 2; i++) { int option = i; Button("Option" + i, canvas.m_ContainerSelectorWindow2.transform, () => MonoSingleton<InputManager>.Instance.OptionSelected(option)); }

            // The tutorial arrow and its places (apart, as each stands beside what it points at), the options arrows
            canvas.m_ContainerArrow = Go("ArrowContainer", canvas.m_ContainerNotPause.transform, true).transform;
            // The arrow shown over the pause menu has a container of its own under the pause
            // container.
            canvas.m_ContainerPauseArrow = Go("PauseArrowContainer", canvas.m_ContainerPause.transform, true).transform;
            // Starts at ArrowDeactivate; "active" = 1 sends it to ArrowActive from any state, and
            // 0 brings it back only from ArrowActive.
            canvas.m_Arrow = Animator(Go("Arrow", canvas.m_ContainerArrow, true), "ArrowDeactivate", On("active", "ArrowActive", 1), On("active", "ArrowDeactivate", 0, "ArrowActive"));
            // One place per CanvasManager.Arrows name at x = -500 + 50i, y = 300 (the fourth at
            // -350). Game.Arrow finds the place by matching the arrow's anchored position, so
            // these must differ; y = 300 also keeps them all away from (0, 0), which it reads as
            // the ID.
            canvas.m_PositionArrows = new List<RectTransform>(Many(System.Enum.GetNames(typeof(CanvasManager.Arrows)).Length, i => Place(Go("ArrowPlace" + i, c, true), -500 + 50 * i, 300)));
            canvas.ArrowSelector = (RectTransform)Go("ArrowSelector", c, true).transform;
            // Each selector arrow sits on a place object of its own under ArrowSelector.
            canvas.ArrowLeft = Animator(Go("ArrowLeft", Go("ArrowLeftPlace", canvas.ArrowSelector, true).transform, true), "Idle");
            canvas.ArrowRight = Animator(Go("ArrowRight", Go("ArrowRightPlace", canvas.ArrowSelector, true).transform, true), "Idle");
            canvas.m_SpriteLogoTicket1 = Sprite("TicketLogo1");
            canvas.m_SpriteLogoTicket2 = Sprite("TicketLogo2");
            canvas.m_SpriteLogoTicket3 = Sprite("TicketLogo3");

            // ---- The managers
            GameObject inputGo = Root("InputManager");
            // InputManager's four sprite materials are looked up by shader name.
            InputManager input = inputGo.AddComponent<InputManager>();
            input.m_Default = new Material(Shader.Find("Sprites/Default"));
            input.m_Outline = new Material(Shader.Find("Sprites/Outline"));
            input.m_Group = new Material(Shader.Find("Sprites/Group"));
            input.m_GroupOutline = new Material(Shader.Find("Sprites/GroupOutline"));
            input.m_Canvas = canvasGo.GetComponent<Canvas>();

            canvas.ButtonContainers = new RectTransform[5];
            canvas.Buttons = new List<Button>();
            // The names and actions arrays line up by index: Enter calls CanvasEnter, Documents
            // calls CanvasAskDoc, and so on, giving "click Documents" for the second.
            UnityAction[] actions = { input.CanvasEnter, input.CanvasAskDoc, input.CanvasMediate, input.CanvasHit, input.CanvasBeatIt };
            string[] names = { "Enter", "Documents", "Mediate", "Hit", "BeatIt" };
            for (int i = 0; i < 5; i++)
            {
                // Each button sits in a place of its own under the in-canvas button container,
                // kept in ButtonContainers by the same index.
                canvas.ButtonContainers[i] = (RectTransform)Go(names[i] + "Place", canvas.m_ButtonsContainer.transform, true).transform;
                canvas.Buttons.Add(Button(names[i], canvas.ButtonContainers[i], actions[i]));
            }
            // The clipboard button's listener, deferred until this point because it needs the
            // InputManager.
            canvas.m_ClipboardButton.GetComponent<Button>().onClick.AddListener(input.ActiveClipboard);
            canvas.ConfirmDialogue = Go("ConfirmQuit", c, true);
            Label("QuitQuestion", canvas.ConfirmDialogue.transform, "CLIPBOARD_EXIT_QUESTION");
            // Localize tags the button's existing label with the key; it adds no new child.
            Localize(Button("QuitYes", canvas.ConfirmDialogue.transform, canvas.ExitConfirmDialogue), "CLIPBOARD_YES");
            Localize(Button("QuitNo", canvas.ConfirmDialogue.transform, canvas.CancelConfirmDialogue), "CLIPBOARD_NO");
            // Needs both the InputManager, for the document and option handlers, and the canvas,
            // for the positions placed on it.
            Street.BuildClipboard(clipboard, input, canvas);

            GameObject gameGo = Root("GameManager");
            GameManager game = gameGo.AddComponent<GameManager>();
            // Gets the customer and Warren prefabs from above.
            game.m_customerPrefabSprite = customerPrefab;
            game.m_PlayerPrefab = player;
            game.WaitingForGroup = new List<Customer>();
            // InitialPos, Spawn1Exit1, EnterPos, NerdsPos, PlayerFightPos, FrontDoorPos, SaviorPos, VIPPos,
            // EnterFinishPos, PlayerFinishPos, EnterMiddlePos, Exit2, Spawn2Exit3
            Vector3[] places = { new Vector3(25, -5, 0), new Vector3(-45, -10, 0), new Vector3(22, -8, 0), new Vector3(8, -14, 0),
                                 new Vector3(16, -9, 0), new Vector3(20, -9, 0), new Vector3(-45, -14, 0), new Vector3(18, -15, 0),
                                 new Vector3(25, 0, 10), new Vector3(19, -6, 0), new Vector3(24, -4, 5), new Vector3(45, -12, 0), new Vector3(-45, -16, 0) };
            // The thirteen names line up with the thirteen places by index: EnterPos, the third,
            // stands at (22, -8, 0).
            string[] placeNames = { "InitialPos", "Spawn1Exit1", "EnterPos", "NerdsPos", "PlayerFightPos", "FrontDoorPos", "SaviorPos", "VIPPos",
                                    "EnterFinishPos", "PlayerFinishPos", "EnterMiddlePos", "Exit2", "Spawn2Exit3" };
            // Street.At sets world positions, so each one holds whatever GameManager's own
            // position is.
            game.Positions = Many(13, i => Street.At(Go(placeNames[i], gameGo.transform), places[i]));
            game.m_Queue = Go("Queue", gameGo.transform);
            // Eleven spots, 4.5 apart leftwards from x = 12: spot 0 at 12, spot 10 at -33, all at
            // y = -10.
            QueuePosition[] queue = Many(11, i => Street.At(Go("QueuePosition" + i, game.m_Queue.transform), new Vector3(12 - 4.5f * i, -10, 0)).gameObject.AddComponent<QueuePosition>());
            // Each spot's only neighbour is the one before it; spot 0 has an empty list, so
            // QueuePosition3 links only to QueuePosition2.
            for (int i = 0; i < queue.Length; i++) queue[i].AdjacentPositions = new List<QueuePosition>(i > 0 ? new[] { queue[i - 1] } : new QueuePosition[0]);
            foreach (QueuePosition position in queue) position.gameObject.AddComponent<DrawGizmo>();
            game.Crowd = Go("Crowd", gameGo.transform).AddComponent<Crowd>();
            // Fifteen crowd sprites, kept as their game objects.
            game.Crowd.m_Crowd = Many(15, i => Street.Renderer("Crowd" + i, game.Crowd.transform).gameObject);

            DialogueManager dialogues = Root("DialogueManager").AddComponent<DialogueManager>();
            // The notes are images parented to the clipboard panel, not to a page of their own.
            Transform notes = canvas.m_Clipboard.transform;
            dialogues.m_Note = Image("Note", notes);
            dialogues.m_Note2 = Image("Note2", notes);
            dialogues.m_NoteVIP1 = Image("NoteVip1", notes);
            dialogues.m_NoteVIP2 = Image("NoteVip2", notes);
            dialogues.m_NoteVIP3 = Image("NoteVip3", notes);
            dialogues.m_NoteDealer = Image("NoteDealer", notes);
            dialogues.m_NotePhoneNumber = Image("NotePhoneNumber", notes);
            dialogues.m_PsychiatristCard = Image("PsychiatristCard", notes);
            dialogues.m_Recording = Image("Recording", notes);
            dialogues.m_Portrait = Sprite("Portrait");

            // RulesManager gets no fields from the builder.
            Root("RulesManager").AddComponent<RulesManager>();

            GameObject carGo = Root("CarManager");
            // The car root carries the car's renderer, its manager's four sprites and its animator
            // together.
            Street.At(carGo.transform, new Vector3(30, -18, 0));
            carGo.AddComponent<SpriteRenderer>();
            carGo.AddComponent<CarManager>().m_SpritesCars = new List<Sprite>(Many(4, i => Sprite("Car" + i)));
            // Each move starts only from None when its parameter is 1; "stop" and "stopStabber"
            // going to 0 send a parked car to Leave, and "firegunAction" = 1 fires from
            // StoppedFiregun.
            Animator car = Animator(carGo, "None", On("moveWS", "MoveWS", 1, "None"), On("moveToStop", "MoveToStop", 1, "None"),
                On("moveToStopStabber", "MoveToStopStabber", 1, "None"), On("moveToStopFiregun", "MoveToStopFiregun", 1, "None"),
                On("stop", "Leave", 0, "Stopped"), On("stopStabber", "Leave", 0, "StoppedStabber"), On("firegunAction", "Firegun", 1, "StoppedFiregun"));
            State(car, "MoveWS", 3f, "None", "MoveWithoutStop");
            // A trip to the stop: MoveToStop (2 s), Arrive (0.1 s), Park (0.1 s), then Stopped;
            // the last argument of each State is the message it carries.
            State(car, "MoveToStop", 2f, "Arrive", "MoveToStop");
            State(car, "Arrive", 0.1f, "Park", "MoveFromStop");
            State(car, "Park", 0.1f, "Stopped", "Stop");
            State(car, "MoveToStopStabber", 2f, "ArriveStabber", "MoveToStopStabber");
            State(car, "ArriveStabber", 0.1f, "ParkStabber", "MoveFromStopStabber");
            State(car, "ParkStabber", 0.1f, "StoppedStabber", "StopStabber");
            // Stopped, StoppedStabber and StoppedFiregun have no State call here; the transitions
            // above are their only way out.
            State(car, "MoveToStopFiregun", 2f, "StoppedFiregun", "FiregunIsReady");
            // Leave takes 2 seconds, Firegun 1, and both return the car to None for the next move.
            State(car, "Leave", 2f, "None");
            State(car, "Firegun", 1f, "None");

            BackgroundLoader background = Root("BackgroundLoader").AddComponent<BackgroundLoader>();
            // The two backgrounds are prefabs, each given a sprite renderer.
            background.m_Background = new[] { Prefab("StreetBackground"), Prefab("ClubFront") };
            foreach (GameObject b in background.m_Background) b.AddComponent<SpriteRenderer>();

            // Wakes the roots in the order they were made: EventSystem, CameraManager, Canvas,
            // InputManager, GameManager, DialogueManager, RulesManager, CarManager,
            // BackgroundLoader.
            foreach (GameObject root in roots) root.SetActive(true);
        }
    }

    // The INGAME builder's parts.
    static class Street
    {
        // The body prefabs, in CustomerController's order (male normal, skinny, fat, female normal, skinny, fat).
        public static readonly string[] Bodies = { "Male_Normal", "Male_Skinny", "Male_Fat", "Female_Normal", "Female_Skinny", "Female_Fat" };

        // A body of one build (PositionsCustomerRef): its animator, nine parts, six parts on each side, the star.
        public static GameObject Body(string kind)
        {
            // A prefab per build, named for example Body_Male_Fat.
            GameObject body = Prefab("Body_" + kind);
            PositionsCustomerRef r = body.AddComponent<PositionsCustomerRef>();
            // Setting "ini" to 1 moves it from None to the idle state of its build, such as
            // Idle_Male_Fat.
            Animator(body, "None", On("ini", "Idle_" + kind, 1, "None"));
            // The renderers take their names from ConstantCustomerEditor's part arrays; the
            // single-sided parts come first and then both sides with _L and _R.
            r.SpritesRef = Many(9, i => Renderer(ConstantCustomerEditor.PARTS_CUSTOMER[i], body.transform));
            r.SpritesRefDualLeft = Many(6, i => Renderer(ConstantCustomerEditor.PARTS_CUSTOMER_DUAL[i] + "_L", body.transform));
            r.SpritesRefDualRight = Many(6, i => Renderer(ConstantCustomerEditor.PARTS_CUSTOMER_DUAL[i] + "_R", body.transform));
            // The named fields are bound by index into SpritesRef: 0 lips, 1 heads, 2 hip, up to 8
            // chest, so the part arrays' order decides which renderer each field gets.
            r.lips = r.SpritesRef[0]; r.hip = r.SpritesRef[2]; r.eyebrows = r.SpritesRef[3]; r.nose = r.SpritesRef[4];
            r.eyes = r.SpritesRef[5]; r.hair_bck = r.SpritesRef[6]; r.hair_frn = r.SpritesRef[7]; r.chest = r.SpritesRef[8]; r.heads = r.SpritesRef[1];
            // Each side uses the same index layout: 0 arm down, 1 leg down, 2 arm up, 3 hands, 4
            // leg up, 5 shoes.
            r.Left_arm_dwn = r.SpritesRefDualLeft[0]; r.Left_leg_dwn = r.SpritesRefDualLeft[1]; r.Left_arm_up = r.SpritesRefDualLeft[2];
            r.Left_hands = r.SpritesRefDualLeft[3]; r.Left_leg_up = r.SpritesRefDualLeft[4]; r.Left_shoes = r.SpritesRefDualLeft[5];
            r.Right_arm_dwn = r.SpritesRefDualRight[0]; r.Right_leg_dwn = r.SpritesRefDualRight[1]; r.Right_arm_up = r.SpritesRefDualRight[2];
            r.Right_hands = r.SpritesRefDualRight[3]; r.Right_leg_up = r.SpritesRefDualRight[4]; r.Right_shoes = r.SpritesRefDualRight[5];
            r.Star = Renderer("Star", body.transform);
            // The lips animator sits on the lips renderer's own object, with HelperAnimatorLips
            // beside it.
            r.m_AnimatorLips = Animator(r.lips.gameObject, "Idle");
            r.lips.gameObject.AddComponent<HelperAnimatorLips>();
            return body;
        }

        // A customer in the close-up: the bodies in CustomerUI's order (male fat, skinny, normal, female fat, skinny, normal),
        // on the CustomerUI layer that the customer camera shows, with the collider that InputManager's click on a couple's partner hits.
        public static CustomerUI CloseUp(string name, Transform parent, GameObject[] bodies, float x)
        {
            CustomerUI ui = At(Go(name, parent), new Vector3(x, 0, 0)).gameObject.AddComponent<CustomerUI>();
            // This layer is the one the customer camera alone sees.
            ui.gameObject.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);
            BoxCollider2D click = ui.gameObject.AddComponent<BoxCollider2D>();
            click.size = new Vector2(3, 6);
            click.offset = new Vector2(0, 2);
            // The male three and then the female three, each trio reversed from Street.Bodies
            // (indices 2, 1, 0, then 5, 4, 3).
            ui.PositionsCustomerRefPrefabs = new[] { bodies[2], bodies[1], bodies[0], bodies[5], bodies[4], bodies[3] };
            // The gun and the bag start inactive, each with its sprite already set.
            ui.InspectableGun = Go("Gun", ui.transform, false, false);
            ui.InspectableGun.AddComponent<SpriteRenderer>().sprite = Sprite("InspectableGun");
            ui.InspectableBag = Go("Bag", ui.transform, false, false);
            ui.InspectableBag.AddComponent<SpriteRenderer>().sprite = Sprite("InspectableBag");
            // Four ghost objects, inactive and without renderers.
            ui.GhostFemaleNormal = Go("GhostFemaleNormal", ui.transform, false, false);
            ui.GhostMaleFat = Go("GhostMaleFat", ui.transform, false, false);
            ui.GhostMaleSkinny = Go("GhostMaleSkinny", ui.transform, false, false);
            ui.GhostMaleNormal = Go("GhostMaleNormal", ui.transform, false, false);
            return ui;
        }

        // The clipboard: the documents, the principal page, the VIP list, the rules, the pause and the options,
        // with the tabs (selectors) that move between them.
        public static void BuildClipboard(Clipboard clip, InputManager input, CanvasManager canvas)
        {
            Transform k = clip.transform;
            clip.imgR1 = Image("ImageR1", k);
            clip.imgR2 = Image("ImageR2", k);
            // The document and money places are set on the canvas, outside the clipboard; money
            // moves from (900, -100) to (300, -100).
            clip.m_PositionDocumentCustomer = Place(Go("FromCustomer", canvas.transform, true), 900, 0);
            clip.m_PosIniMoney = Place(Go("MoneyFrom", canvas.transform, true), 900, -100);
            clip.m_PosFinishMoney = Place(Go("MoneyTo", canvas.transform, true), 300, -100);
            clip.m_ContainerPositionsInClipboard = Go("DocumentPlaces", k, true);
            // Nine places on a diagonal: x = -120 + 30i, y = 40 - 10i, from (-120, 40) to (120,
            // -40).
            for (int i = 0; i < 9; i++) Place(Go("DocumentPlace" + i, clip.m_ContainerPositionsInClipboard.transform, true), -120 + 30 * i, 40 - 10 * i);

            // The documents, in Clipboard.Document order
            Transform docs = Go("Documents", k, true).transform;
            Letter letter = Go("Letter", docs, true).AddComponent<Letter>();
            letter.m_Image = Image("LetterImage", letter.transform);
            letter.m_ImageLetter = Sprite("Letter");
            // PersistentItem2 is made before PersistentItem, matching their places in m_Documents.
            Bribery persistent2 = Item("PersistentItem2", docs), persistent = Item("PersistentItem", docs);
            Flyer flyer = Go("Flyer", docs, true).AddComponent<Flyer>();
            // The ticket is a button, so a click on it calls CheckFlyer; its image is what Flyer
            // holds.
            flyer.m_Ticket = Button("Ticket", flyer.transform, input.CheckFlyer).image;
            flyer.m_Logo = Image("TicketLogo", flyer.transform);
            flyer.m_Label = Label("TicketLabel", flyer.transform, "NONE");
            flyer.m_Text = Label("TicketText", flyer.transform, "NONE");
            flyer.m_SpriteTicket = Sprite("Ticket");
            flyer.m_SpriteFakeTicket = Sprite("FakeTicket");
            Bribery bribe = Item("Bribe", docs);
            // Replaces the image Item made with the Money button's image, so clicking the bills
            // calls CheckMoney.
            bribe.m_Image = Button("Money", bribe.transform, input.CheckMoney).image;
            bribe.m_MouseOverBribery = bribe.m_Image.gameObject.AddComponent<MouseOver>();
            bribe.m_MoneySpriteLow = Sprite("FewBills");
            bribe.m_MoneySpriteHigh = Sprite("ManyBills");
            bribe.m_Collider = Image("MoneyCollider", bribe.transform);
            // Game.Arrow reports BRIBERY when the arrow's parent matches this place's parent, the
            // Bribe object itself.
            bribe.m_ArrowPosition = (RectTransform)Go("ArrowPlace", bribe.transform, true).transform;
            Bribery item = Item("Item", docs);
            item.m_FramePhoto = Image("PhotoFrame", item.transform);
            // IdCard1 to IdCard3, then SecondIdCard for the fourth.
            DNI[] ids = Many(4, i => IdCard(i < 3 ? "IdCard" + (i + 1) : "SecondIdCard", docs, input));
            UniversityCard student = Go("StudentCard", docs, true).AddComponent<UniversityCard>();
            student.m_Card = Image("StudentCardImage", student.transform);
            student.m_NameId = Text("StudentName", student.transform);
            student.m_SecondNameId = Text("StudentSurname", student.transform);
            student.m_SpriteCard = Sprite("StudentCard");
            student.m_SpriteFakeCard = Sprite("FakeStudentCard");
            // Game.Arrow casts the entry at Clipboard.Document.BRIBERY to Bribery, so that slot
            // must hold one of the Bribery items (positions 1, 2, 4 or 5). Only the first and
            // fourth IDs appear in this list.
            clip.m_Documents = new List<DocumentClipboard> { letter, persistent2, persistent, flyer, bribe, item, ids[0], ids[3], student };
            // The second and third IDs are reached only through these fields.
            clip.m_ID1 = ids[0]; clip.m_ID2 = ids[1]; clip.m_ID3 = ids[2];

            // The pages
            clip.m_ContainerPrincipal = Go("Principal", k, true);
            clip.m_ContainerListVIPS = Go("VipList", k, true);
            Label("VipTitle", clip.m_ContainerListVIPS.transform, "CLIPBOARD_VIPS");
            // Eight VIP name texts, empty until filled.
            clip.m_NamesListVIPs = Many(8, i => Text("Vip" + (i + 1), clip.m_ContainerListVIPS.transform));
            clip.m_ImgPadVip = Image("VipPad", clip.m_ContainerListVIPS.transform);
            clip.m_ContainerBasicRules = Go("Rules", k, true);
            // The rules component is on the Rules page container, and its page buttons sit on the
            // container too.
            clip.m_BasicRules = Rules(clip.m_ContainerBasicRules, canvas);
            clip.m_ImgPadRules = Image("RulesPad", clip.m_ContainerBasicRules.transform);

            clip.m_ContainerPause = Go("PauseMenu", k, true);
            Transform p = clip.m_ContainerPause.transform;
            Label("PauseTitle", p, "CLIPBOARD_PAUSE");
            // Resume, Options and Quit call InputManager directly.
            Localize(Button("Resume", p, input.ComeBack), "CLIPBOARD_RESUME");
            Localize(Button("Options", p, input.GoToOptions), "CLIPBOARD_OPTIONS");
            Localize(Button("Quit", p, input.Exit), "CLIPBOARD_EXIT");

            clip.m_ContainerOptions = Go("Options", k, true);
            Transform o = clip.m_ContainerOptions.transform;
            // Index 0 is the title and 1 to 3 are the row labels; each label's parent is its row,
            // which the controls below use to find their row.
            clip.OptionsTexts = new[] { Label("OptionsTitle", o, "CLIPBOARD_OPTIONS"), Row("FxRow", o, "CLIPBOARD_FX"), Row("MusicRow", o, "CLIPBOARD_MUSIC"), Row("LanguageRow", o, "CLIPBOARD_LANGUAGE") };
            // A Slider makes a UI object; Game.Type sets it by name, for instance "type FxVolume
            // 0.5".
            input.m_SliderVolumeFX = Add<Slider>("FxVolume", clip.OptionsTexts[1].transform.parent);
            // The listener drops the slider's value and calls InputManager's handler without
            // arguments.
            input.m_SliderVolumeFX.onValueChanged.AddListener(v => input.changeVolumeFX());
            input.m_SliderMusicVolume = Add<Slider>("MusicVolume", clip.OptionsTexts[2].transform.parent);
            input.m_SliderMusicVolume.onValueChanged.AddListener(v => input.changeVolumeMusic());
            // The language row and its label object are held by the clipboard; the language name
            // text goes in the same row.
            clip.Language = clip.OptionsTexts[3].transform.parent.gameObject;
            clip.LabelLanguage = clip.OptionsTexts[3].gameObject;
            input.m_Language = Text("Language", clip.Language.transform);
            Button("LanguagePrevious", clip.Language.transform, () => input.Languages(false));
            Button("LanguageNext", clip.Language.transform, () => input.Languages(true));
            Transform textMode = Go("TextModeRow", o, true).transform;
            // The GetLocalizeText of the label is kept rather than the text, with the automatic
            // mode's key as the starting one.
            input.TextsModeText = Label("TextMode", textMode, "CLIPBOARD_TEXTSMODE_AUTOMATIC").GetComponent<GetLocalizeText>();
            Button("TextModePrevious", textMode, () => input.changeTextsMode(false));
            Button("TextModeNext", textMode, () => input.changeTextsMode(true));
            clip.Quality = Go("QualityRow", o, true);
            input.QualityText = Label("Quality", clip.Quality.transform, "CLIPBOARD_QUALITY_High").GetComponent<GetLocalizeText>();
            Button("QualityPrevious", clip.Quality.transform, () => input.changeQuality(false));
            Button("QualityNext", clip.Quality.transform, () => input.changeQuality(true));
            clip.Windowed = Go("WindowedRow", o, true);
            // Game.Type turns this on with "1" or "true" and off with anything else.
            input.m_ToggleWindowed = Add<Toggle>("Windowed", clip.Windowed.transform);
            input.m_ToggleWindowed.onValueChanged.AddListener(v => input.ActiveDeactiveWindowed());
            clip.Resolution = Go("ResolutionRow", o, true);
            input.m_Resolution = Text("Resolution", clip.Resolution.transform);
            Button("ResolutionPrevious", clip.Resolution.transform, () => input.changeResolution(false));
            Button("ResolutionNext", clip.Resolution.transform, () => input.changeResolution(true));
            // The three buttons at the foot of the options page, localized and kept together in
            // OptionsButtons.
            clip.OptionsButtons = new[] { Localize(Button("Defaults", o, input.RestoreDefaultValues), "CLIPBOARD_DEFAULT"),
                                          Localize(Button("Apply", o, () => input.ApplyChanges(true)), "CLIPBOARD_APPLY"),
                                          Localize(Button("OptionsBack", o, input.ClipboardGoToPause), "CLIPBOARD_BACK") };

            // The tabs: each has one child (its label), as Clipboard.Start reads them
            clip.m_ContainerSelectorsHiden = Go("TabsHidden", k, true);
            // The shown container starts empty; every tab is made in the hidden one.
            clip.m_ContainerSelectorsOver = Go("TabsShown", k, true);
            // Button gives each tab exactly one child, its text, and Localize only tags that
            // child.
            clip.Selectors = new List<Button>
            {
                Localize(Button("MainTab", clip.m_ContainerSelectorsHiden.transform, input.ClipboardGoToPrincipal), "CLIPBOARD_MAIN"),
                Localize(Button("VipTab", clip.m_ContainerSelectorsHiden.transform, input.ClipboardGoToListVIPS), "CLIPBOARD_VIPS"),
                Localize(Button("RulesTab", clip.m_ContainerSelectorsHiden.transform, input.ClipboardGoToBasicRules), "CLIPBOARD_RULES"),
                Localize(Button("PauseTab", clip.m_ContainerSelectorsHiden.transform, input.ClipboardGoToPause), "CLIPBOARD_PAUSE"),
            };
        }

        // The rules: the rules of the day (with the ticket and the student card), the rules of every day, the help pages.
        public static BasicRules Rules(GameObject container, CanvasManager canvas)
        {
            BasicRules rules = container.AddComponent<BasicRules>();
            Transform r = container.transform;
            // Six pages: 0 for today's rules, 1 for every night's, 2 to 5 for help.
            rules.m_Pages = new List<GameObject>(Many(6, i => Go("RulesPage" + (i + 1), r, true)));
            Transform today = rules.m_Pages[0].transform, always = rules.m_Pages[1].transform;
            rules.m_HeaderRulesDay = Label("RulesTitle", today, "BASIC_RULES_TITLE");
            rules.m_Date = new[] { Text("RulesDate", today) };
            // Three rules of the day, keyed NONE until set.
            rules.m_RulesDay = new List<GetLocalizeText>(Many(3, i => Label("RuleOfTheDay" + (i + 1), today, "NONE").GetComponent<GetLocalizeText>()));
            rules.m_Ticket = Go("RulesTicket", today, true);
            rules.m_Logo = Image("RulesTicketLogo", rules.m_Ticket.transform);
            rules.m_Text1 = Label("RulesTicketLabel", rules.m_Ticket.transform, "NONE");
            rules.m_Text2 = Label("RulesTicketText", rules.m_Ticket.transform, "NONE");
            rules.m_StudentCard = Go("RulesStudentCard", today, true);
            Label("RulesStudentCardText", rules.m_StudentCard.transform, "BASIC_RULES_STUDENT_CARD");
            Label("EveryNightTitle", always, "BASIC_RULES_EVERY_NIGHT");
            // Objects Rule1 to Rule7 carry keys ending 0 to 6.
            rules.m_RulesPersistent = new List<GetLocalizeText>(Many(7, i => Label("Rule" + (i + 1), always, "BASIC_RULES_PERSISTENT_" + i).GetComponent<GetLocalizeText>()));
            // Pages 2 to 5 get Help1 to Help4 with keys ending 1 to 4.
            for (int i = 2; i < 6; i++) Label("Help" + (i - 1), rules.m_Pages[i].transform, "BASIC_RULES_HELP_" + (i - 1));
            // The page buttons and the page number sit on the container, so they stay visible
            // whichever page shows.
            rules.m_PreviousButton = Button("RulesPrevious", r, rules.Previous).gameObject;
            rules.m_NextButton = Button("RulesNext", r, rules.Next).gameObject;
            rules.m_NumberFoot = Text("RulesPageNumber", r);
            rules.TextPause = Text("RulesPause", r);
            return rules;
        }

        public static DNI IdCard(string name, Transform parent, InputManager input)
        {
            // A UI object so that the card and its parts get RectTransforms.
            DNI id = Go(name, parent, true).AddComponent<DNI>();
            id.m_ImageId = Image("IdBackground", id.transform);
            id.m_NameId = Text("IdName", id.transform);
            id.m_SecondNameId = Text("IdSurname", id.transform);
            // The photo is a button's image, so clicking it calls CheckPictureID.
            id.m_ImagePhoto = Button("IdPhoto", id.transform, input.CheckPictureID).image;
            id.m_MouseOverPhoto = id.m_ImagePhoto.gameObject.AddComponent<MouseOver>();
            id.m_ImageFakeId = Image("IdFake", id.transform);
            // The data button's own label is renamed IdBirthYear and used as the card's data text,
            // so Game.Screen prints "IdBirthYear: ..." and clicking the text calls CheckDataID.
            Button data = Button("IdData", id.transform, input.CheckDataID);
            id.m_TextData = data.GetComponentInChildren<Text>(true);
            id.m_TextData.name = "IdBirthYear";
            id.m_MouseOverData = data.gameObject.AddComponent<MouseOver>();
            // The arrow's place on this card, a child of the card.
            id.m_ArrowPosition = (RectTransform)Go("ArrowPlace", id.transform, true).transform;
            return id;
        }

        public static Bribery Item(string name, Transform parent)
        {
            // The shared builder for the persistent items, the bribe and the item: two images
            // named after the object, such as BribeImage and BribeImage2.
            Bribery item = Go(name, parent, true).AddComponent<Bribery>();
            item.m_Image = Image(name + "Image", item.transform);
            item.m_Image2 = Image(name + "Image2", item.transform);
            return item;
        }

        // A text bubble: its image and its text (the speaker's name), the text fitting its content.
        public static Text Bubble(string speaker, Transform parent, out Image image)
        {
            // The image is passed out for the caller's image field; the text goes inside it.
            image = Image(speaker + "Bubble", parent);
            Text text = Text(speaker, image.transform);
            // A ContentSizeFitter is added to each text, so the text's size follows its content.
            text.gameObject.AddComponent<ContentSizeFitter>();
            return text;
        }

        // An options row: its label, in a row of its own.
        public static Text Row(string name, Transform parent, string key)
        {
            // "FxRow" becomes a row object holding a label "FxLabel"; Replace changes every "Row"
            // in the name.
            return Label(name.Replace("Row", "Label"), Go(name, parent, true).transform, key);
        }

        /// <summary>
        /// Sets the world position, not the local one, and returns the transform for chaining.
        /// </summary>
        public static Transform At(GameObject go, Vector3 position) { go.transform.position = position; return go.transform; }
        public static Transform At(Transform t, Vector3 position) { t.position = position; return t; }

        /// <summary>
        /// A plain (non-UI) child with a sprite renderer, used for every street sprite and body
        /// part.
        /// </summary>
        public static SpriteRenderer Renderer(string name, Transform parent) { return Go(name, parent).AddComponent<SpriteRenderer>(); }
    }
}
