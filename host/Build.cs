// Helpers for the scene builders: the objects and components a scene holds, as the editor would make them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Build
    {
        public static GameObject Go(string name, Transform parent = null, bool ui = false)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Go(string name, Transform parent, bool ui, bool active)
        {
            GameObject go = Go(name, parent, ui);
            go.SetActive(active);
            return go;
        }

        // A new object holding one component.
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Go(name, parent, typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T))).AddComponent<T>();
        }

        // A prefab: an object under an inactive holder, so that it does not run until instantiated.
        public static GameObject Prefab(string name, bool ui = false)
        {
            GameObject holder = GameObject.Find("Prefabs") ?? PlayerLoop.AllObjects.FirstOrDefault(g => g.name == "Prefabs" && g.transform.parent == null);
            if (holder == null) { holder = new GameObject("Prefabs"); holder.SetActive(false); }
            return Go(name, holder.transform, ui);
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        // A text that shows the words of its key in the language files, as a GetLocalizeText on it does.
        public static Text Label(string name, Transform parent, string key)
        {
            Text text = Text(name, parent);
            text.gameObject.AddComponent<GetLocalizeText>().Key = key;
            return text;
        }

        public static Image Image(string name, Transform parent)
        {
            return Add<Image>(name, parent);
        }

        // A button with its image and its label.
        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            Image image = Image(name, parent);
            Button b = image.gameObject.AddComponent<Button>();
            b.targetGraphic = image;
            Text(name + "Text", b.transform);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        // A button whose label shows the words of its key.
        public static Button Localize(Button button, string key)
        {
            button.GetComponentInChildren<Text>(true).gameObject.AddComponent<GetLocalizeText>().Key = key;
            return button;
        }

        // A UI object at (x, y) from its parent's centre (the default anchors): its anchored position, and its local position alike.
        public static RectTransform Place(GameObject go, float x, float y)
        {
            var rect = (RectTransform)go.transform;
            rect.anchoredPosition = new Vector2(x, y);
            rect.localPosition = new Vector3(x, y, 0);
            return rect;
        }

        public static T[] Many<T>(int count, Func<int, T> make) { return Enumerable.Range(0, count).Select(make).ToArray(); }

        // Blank clips, one for each value of an enum before COUNT, named after it.
        public static AudioClip[] Clips<E>() where E : Enum
        {
            return Enum.GetNames(typeof(E)).Where(n => n != "COUNT").Select(n => new AudioClip { name = n }).ToArray();
        }

        public static Sprite Sprite(string name) { return new Sprite { name = name, texture = new Texture2D(64, 64) { name = name } }; }

        // An animator whose controller starts in the entry state and follows these transitions (On: a parameter's
        // value sends it to a state); State adds a state that plays for a time, then goes to the next.
        public static Animator Animator(GameObject go, string entry, params AnimatorTransition[] transitions)
        {
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { m_Entry = entry };
            animator.runtimeAnimatorController.m_Transitions.AddRange(transitions);
            return animator;
        }

        public static AnimatorTransition On(string parameter, string to, int value = 1, string from = null)
        {
            return new AnimatorTransition { m_Parameter = parameter, m_To = to, m_Value = value, m_From = from };
        }

        public static void State(Animator animator, string name, float length, string next = null, string message = null)
        {
            animator.runtimeAnimatorController.m_States.Add(new AnimatorState { m_Name = name, m_Length = length, m_Next = next, m_Message = message });
        }
    }
}
