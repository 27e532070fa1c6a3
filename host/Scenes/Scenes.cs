// What each scene holds, built as the scene would hold it (scenes are not written). A scene's builder is the
// method of this class named after it (LoadManager.eScene); each lives in its own file.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            foreach (string scene in System.Enum.GetNames(typeof(LoadManager.eScene)))
            {
                MethodInfo builder = typeof(Scenes).GetMethod(scene, BindingFlags.Public | BindingFlags.Static);
                if (builder != null) SceneManager.Builders[scene] = () => builder.Invoke(null, null);
            }
        }

        // A persistent object of SPLASH, kept by the DontDestroyOnLoad component as in the scene.
        static T Persistent<T>(string name) where T : Component
        {
            GameObject go = Go(name);
            go.AddComponent<DontDestroyOnLoad>();
            return go.AddComponent<T>();
        }

        // SPLASH: the managers that live through the whole game, then what nothing in the scripts starts:
        // the texts, the social classes and the customers load, and the main menu follows.
        public static void Splash()
        {
            Persistent<StatManager>("StatManager");
            Persistent<SaveLoadData>("SaveLoadData");
            Persistent<LanguageManager>("LanguageManager");
            LoadManager load = Persistent<LoadManager>("LoadManager");
            Persistent<LevelManager>("LevelManager").enabled = false;
            Persistent<TrophyManager>("TrophyManager");
            AudioManager audio = Persistent<AudioManager>("AudioManager");
            audio.m_FXSounds = Clips<AudioManager.FXSounds>();
            audio.m_EnvironmentSounds = Clips<AudioManager.Environment>();
            audio.m_ConversationSounds = new System.Collections.Generic.List<AudioClip>(Clips<AudioManager.Conversation>());
            InputHandlerManager input = Persistent<InputHandlerManager>("InputHandlerManager");
            input.m_SpritesXbox = input.m_SpritesSony = input.m_SpritesNintendo = Many(60, i => Sprite("Button_" + i));

            Canvas canvas = Persistent<Canvas>("BlackFadeCanvas");
            Transform c = canvas.transform;
            var fade = canvas.gameObject.AddComponent<BlackFadeManager>();
            fade.m_FadeBlack = Image("FadeBlack", c);
            fade.m_FadeBlack.color = Color.black;
            fade.m_LoadingText = Text("LoadingText", c);
            fade.m_LoadingText.gameObject.AddComponent<GetLocalizeText>().m_Key = "LOADING";
            fade.m_ImageAux = Image("ImageAux", c);
            fade.m_BrainAnimation = Image("BrainAnimation", c);
            fade.m_Header = Add<Header>("Header", c);
            fade.m_Header.HourText = Text("HourText", fade.m_Header.transform);
            fade.m_Header.DateText = Text("DateText", fade.m_Header.transform);
            fade.m_Header.PlaceText = Text("PlaceText", fade.m_Header.transform);
            fade.m_PauseButton = Button("PauseButton", c, fade.ExitPause).gameObject;
            fade.m_PauseButton.SetActive(false);
            fade.SavingImage = Animator(Go("SavingImage", c, true), "None");

            Frame();
            MonoSingleton<LanguageManager>.Instance.LoadValues();
            load.StartCoroutine(Splashing(load));
        }

        static System.Collections.IEnumerator Splashing(LoadManager load)
        {
            yield return load.StartCoroutine(load.LoadSocialClasses());
            yield return load.StartCoroutine(load.LoadAllCustomers());
            load.GoToScene(LoadManager.eScene.MAIN_MENU);
        }

        static void Frame() { PlayerLoop.Frame(Game.FRAME); }

        // LOADING: an empty scene between two others.
        public static void LOADING() { }
    }
}
