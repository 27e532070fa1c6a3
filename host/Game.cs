// The Unity player's part: registers the scene builders, builds SPLASH, runs frames,
// takes typed input and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public class Game
    {
        public const float FRAME = 1f / 30f;

        public string Scene { get { return SceneManager.GetActiveScene().name; } }

        // A fresh start: every object of an earlier run is dropped, SPLASH is built and the main menu loads.
        public static Game Boot()
        {
            PlayerLoop.Reset();
            Scenes.Register();
            var game = new Game();
            Scenes.Splash();
            game.RunUntil(() => game.Scene == "MAIN_MENU" && !MonoSingleton<BlackFadeManager>.Instance.Pause && !MonoSingleton<BlackFadeManager>.Instance.BlackFadeActive, 60f);
            return game;
        }

        public void Frame() { PlayerLoop.Frame(FRAME); }

        public void Run(float seconds)
        {
            for (float t = 0; t < seconds && !Application.isQuitting; t += FRAME) Frame();
        }

        // Runs frames until the condition holds, or the time is up; says which.
        public bool RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !Application.isQuitting; t += FRAME)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        // Of the objects of a name, NAME is the last and NAME#k the k-th (from 0), in the screen's order.
        static T Named<T>(IEnumerable<T> objects, string name) where T : UnityEngine.Object
        {
            int hash = name.LastIndexOf('#');
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int k)) return objects.LastOrDefault(o => o.name == name);
            return objects.Where(o => o.name == name.Substring(0, hash)).ElementAtOrDefault(k);
        }

        // A button the pointer can click: active, interactable, its graphic on.
        static bool Clickable(Button button)
        {
            return button.isActiveAndEnabled && button.interactable && (button.targetGraphic == null || button.targetGraphic.isActiveAndEnabled);
        }

        // A click on the active UI button of that name.
        public bool Click(string name)
        {
            Button button = Named(UnityEngine.Object.FindObjectsOfType<Button>().Where(Clickable), name);
            bool clicked = button != null && button.Click();
            Frame();
            return clicked;
        }

        // The enabled cameras, the main one first: a world object is shown by the first whose culling mask holds its layer.
        static List<Camera> Cameras()
        {
            Camera main = Camera.main;
            return UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c != main).ToList();
        }

        static Camera Seeing(GameObject target, List<Camera> cameras)
        {
            return target == null ? null : cameras.FirstOrDefault(c => (c.cullingMask & 1 << target.layer) != 0);
        }

        // Whether a world object is on the screen: the main camera's always, another camera's (the close-up's) while in its view.
        static bool Shown(GameObject target, List<Camera> cameras)
        {
            Camera camera = Seeing(target, cameras);
            Vector3 v = camera == null ? Vector3.zero : camera.WorldToViewportPoint(target.transform.position);
            return camera == null || camera.CompareTag("MainCamera") || v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }

        // The mouse over the world object of that name, through the camera that shows it.
        static bool Aim(string name)
        {
            GameObject target = PlayerLoop.AllObjects.LastOrDefault(g => g.activeInHierarchy && g.name == name && g.GetComponent<Collider2D>() != null);
            Camera camera = Seeing(target, Cameras());
            if (target == null || camera == null) return false;
            Input.mousePosition = camera.WorldToScreenPoint(target.transform.position);
            return true;
        }

        // A click at a world object: the mouse goes to it and the left button goes down.
        public bool Point(string name)
        {
            if (!Aim(name)) return false;
            Frame();
            Input.Press("Mouse0");
            Frame();
            return true;
        }

        // Typing into an input field, or setting a slider, toggle or dropdown, of that name. What its handler
        // throws (or a value that is not a number) is reported, as a click's is, and the game goes on.
        public bool Type(string name, string value)
        {
            GameObject go = Named(PlayerLoop.AllObjects.Where(g => g.activeInHierarchy), name);
            try
            {
                if (go?.GetComponent<InputField>() is InputField field) { field.text = value; field.onEndEdit.Invoke(value); }
                else if (go?.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                else if (go?.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "1" || value == "true";
                else if (go?.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(value);
                else return false;
            }
            catch (Exception e) { PlayerLoop.Report(e); }
            Frame();
            return true;
        }

        // The left button held over a world object for that time, then released.
        public bool Hold(string name, float seconds)
        {
            if (!Aim(name)) return false;
            Input.Hold("Mouse0", true);
            Run(seconds);
            Input.Hold("Mouse0", false);
            Frame();
            return true;
        }

        public void Press(string key)
        {
            Input.Press(Enum.TryParse(key, out KeyCode code) ? code.ToString() : key);
            Frame();
        }

        // The scene's name, each visible picture (its sprite's name) and text, with the buttons that can be clicked and the objects that can be pointed at.
        public string Screen()
        {
            var sb = new StringBuilder("== " + Scene + " ==\n");
            foreach (GameObject go in PlayerLoop.AllObjects.Where(g => g.activeInHierarchy))
            {
                foreach (Image image in go.GetComponents<Image>())
                    if (image.enabled && image.color.a > 0.01f && image.sprite != null) sb.Append('<').Append(go.name).Append(": ").Append(image.sprite.name).Append(">\n");
                foreach (SpriteRenderer renderer in go.GetComponents<SpriteRenderer>())
                    if (renderer.enabled && renderer.color.a > 0.01f && renderer.sprite != null) sb.Append('<').Append(go.name).Append(": ").Append(renderer.sprite.name).Append(">\n");
                foreach (Text text in go.GetComponents<Text>())
                    if (text.enabled && text.color.a > 0.01f && !string.IsNullOrWhiteSpace(text.text)) sb.Append(go.name).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
                Button button = go.GetComponent<Button>();
                if (button != null && Clickable(button)) sb.Append("[").Append(go.name).Append("]\n");
            }
            sb.Append(Arrow());
            List<Camera> cameras = Cameras();
            var pointable = PlayerLoop.AllObjects.Where(g => g.activeInHierarchy && g.GetComponents<Collider2D>().Any(c => c.enabled) && Shown(g, cameras)).Select(g => g.name).ToList();
            if (pointable.Count > 0) sb.Append("point: ").Append(string.Join(", ", pointable)).Append('\n');
            return sb.ToString();
        }

        // The tutorial's arrow while it shows (CanvasManager.ActiveArrow), with what it points at: the place it took (by its
        // CanvasManager.Arrows name), the bribe's or the ID's, else the customer in the street it was put over.
        static string Arrow()
        {
            CanvasManager canvas = UnityEngine.Object.FindObjectsOfType<CanvasManager>().FirstOrDefault();
            if (canvas == null || !canvas.m_Arrow.gameObject.activeInHierarchy || canvas.ArrowIsDeactivate) return "";
            var arrow = (RectTransform)canvas.m_Arrow.transform;
            int place = canvas.m_PositionArrows.FindIndex(p => (Vector3)p.anchoredPosition == arrow.anchoredPosition);
            string target;
            if (arrow.parent == ((Bribery)canvas.m_Clipboard.m_Documents[(int)Clipboard.Document.BRIBERY]).m_ArrowPosition.parent) target = CanvasManager.Arrows.BRIBERY.ToString();
            else if (place >= 0) target = ((CanvasManager.Arrows)place).ToString();
            else if ((Vector3)arrow.anchoredPosition == Vector3.zero) target = CanvasManager.Arrows.ID.ToString();
            else
            {
                // Over a customer (or his emoticon, in a fight): the nearest across, 69 to the right of him on the canvas
                Camera camera = MonoSingleton<CameraManager>.Instance.m_CurrentCamera;
                float width = canvas.GetComponent<RectTransform>().sizeDelta.x;
                target = UnityEngine.Object.FindObjectsOfType<Customer>().Where(c => c.gameObject.activeInHierarchy)
                    .OrderBy(c => Math.Abs(camera.WorldToViewportPoint(c.transform.position).x * width - width * 0.5f + 69f - arrow.anchoredPosition.x))
                    .Select(c => c.name).FirstOrDefault();
            }
            return "<Arrow: " + target + ">\n";
        }

        const string Usage = "wait S | press KEY | axis NAME V | click NAME | type NAME VALUE | point NAME | hold NAME S | screen | quit";

        // One command; false when it is not known.
        public bool Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait": Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "press": Press(arg); break;
                case "axis":
                    string[] a = arg.Split(' ');
                    Input.SetAxis(a[0], float.Parse(a[1], CultureInfo.InvariantCulture));
                    Frame();
                    break;
                case "click": if (!Click(arg)) output.WriteLine("no button " + arg); break;
                case "type":
                    string[] t = arg.Split(' ', 2);
                    if (!Type(t[0], t.Length > 1 ? t[1] : "")) output.WriteLine("no field " + t[0]);
                    break;
                case "point": if (!Point(arg)) output.WriteLine("no object " + arg); break;
                case "hold":
                    string[] h = arg.Split(' ');
                    if (!Hold(h[0], float.Parse(h[1], CultureInfo.InvariantCulture))) output.WriteLine("no object " + h[0]);
                    break;
                case "screen": output.Write(Screen()); break;
                case "quit": Application.Quit(); break;
                default: return false;
            }
            return true;
        }

        public void Play(TextReader input, TextWriter output)
        {
            Action<Exception> thrown = e => output.WriteLine("! " + e.GetType().Name + ": " + e.Message);
            Action<string, double> reported = (id, progress) => output.WriteLine("achievement " + id + " " + progress);
            PlayerLoop.ExceptionThrown += thrown;
            Social.ProgressReported += reported;
            string line;
            while (!Application.isQuitting && (line = input.ReadLine()) != null)
            {
                try { if (!Execute(line, output)) output.WriteLine("commands: " + Usage); }
                // A number the command can't read, or a missing one: its usage, and the run goes on.
                catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
                {
                    output.WriteLine("usage: " + Usage.Split(" | ").First(u => u.StartsWith(line.Trim().Split(' ')[0] + " ")));
                }
            }
            // The run is over: its output no longer hears what the game throws or reports.
            PlayerLoop.ExceptionThrown -= thrown;
            Social.ProgressReported -= reported;
        }
    }
}
