/*
 * Shows an end-of-day polaroid screen. Three photos are chosen from the day number and from the
 * session's support and gym choices, and they fade in one after another. Only after that do the
 * Exit and Next buttons, and their CONFIRM/CANCEL input shortcuts, become usable. Start hides the
 * photos, locks the buttons and builds the localization keys for the article texts, and
 * StartSequence must then be called to run the reveal. A short real-time cooldown flag, shared by
 * Update, MainMenu and NextDay, stops one press from acting twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PolaroidManager : MonoSingleton<PolaroidManager>
{
    public Image Support;
    public Image Gym;
    public Image Medicine;
    public Image FramePhotos;

    /// <summary>
    /// The enum values are used as indices into m_SpritesPolaroid, so the sprite list must follow
    /// this exact order.
    /// </summary>
    private enum eSpritesPolaroid
    {
        GYM,
        NICOLE,
        DOCTOR,
        SON_1,
        SON_2,
        SON_3,
        MEDICINE,
        BAR,
        ALONE,
        EAT
    }
    public List<Sprite> m_SpritesPolaroid;

    private bool m_Cooldown = false;
    private const float TIME_FADE = 2f;

    public GetLocalizeText[] m_TextArticle;

    // Botonases
    public Button Exit;
    public Button Next;


    private void Start()
    {
        Exit.interactable = false;
        Next.interactable = false;

        for (int i = 0; i < m_TextArticle.Length; ++i)
        {
            // Integer division groups the days. For example, m_DayID 3 gives (3+1)/4 = 1, so the
            // keys become "POLAROID_1_0", "POLAROID_1_1" and so on, and m_DayID 3 to 6 all map to
            // group 1.
            m_TextArticle[i].Key = "POLAROID_" + ((MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID + 1) / 4) + "_" + i;
        }

        // These start fully transparent because FadeImage keeps the image's RGB and only drives
        // alpha from 0.
        Support.color = new Color(1f, 1f, 1f, 0f);
        Gym.color = new Color(1f, 1f, 1f, 0f);
        Medicine.color = new Color(1f, 1f, 1f, 0f);
    }

    public void StartSequence()
    {
        StartCoroutine(PolaroidSequence());

    }

    IEnumerator PolaroidSequence()
    {
        SetImages();

        // Waiting on each fade makes the photos appear one at a time, about 2 seconds each.
        yield return StartCoroutine(FadeImage(true, Support));
        yield return StartCoroutine(FadeImage(true, Medicine));
        yield return StartCoroutine(FadeImage(true, Gym));

        Exit.interactable = true;
        Next.interactable = true;
    }

    private void Update()
    {
        if (!m_Cooldown)
        {
            if (Next.interactable && Exit.interactable)
            {
                // CONFIRM is tested first, so if both actions arrive in the same frame only
                // NextDay runs. NextDay starts its own WaitCooldown, which sets the flag, so the
                // WaitCooldown started here finds it set and ends at once.
                if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                {
                    NextDay();
                    StartCoroutine(WaitCooldown());
                }
                else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL))
                {
                    MainMenu();
                    StartCoroutine(WaitCooldown());
                }
            }
        }
    }

    void SetImages()
    {
        int day = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID + 1;

        if (MonoSingleton<SaveLoadData>.Instance.Support)
        {
            if (MonoSingleton<StatManager>.Instance.SessionStats.Day.Support == ePaymentsType.ALL)
            {
                // Days 4, 16 and 28 show SON_1, and days 8, 20 and 32 show SON_2. Any other day,
                // for example day 12, shows SON_3.
                if (day == 4 || day == 16 || day == 28)
                {
                    Support.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.SON_1];
                }
                else if (day == 8 || day == 20 || day == 32)
                {
                    Support.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.SON_2];
                }
                else
                {
                    Support.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.SON_3];
                }
            }
            else
            {
                Support.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.NICOLE];
            }
        }
        else
        {
            Support.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.ALONE];
        }


        if (MonoSingleton<StatManager>.Instance.SessionStats.Day.GymPayment)
        {
            Gym.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.GYM];
        }
        else
        {
            Gym.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.EAT];
        }

        // Day 8 shows DOCTOR, other days up to 20 show MEDICINE, and later days (for example 24)
        // show BAR.
        if (day == 8)
        {
            Medicine.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.DOCTOR];
        }
        else if (day <= 20)
        {
            Medicine.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.MEDICINE];
        }
        else
        {
            Medicine.sprite = m_SpritesPolaroid[(int)eSpritesPolaroid.BAR];
        }
    }

    IEnumerator FadeImage(bool fadeIn, Image image)
    {
        // Starting at minus one frame makes the first loop pass land on time 0, so the first alpha
        // is exactly 0 (or 1 on fade-out). The last pass runs with time at or slightly past
        // TIME_FADE, so alpha can end a little beyond 1 or 0.
        float time = -Time.deltaTime;
        Color colorAux = image.color;

        while (time < TIME_FADE)
        {
            time += Time.deltaTime;
            float alpha = fadeIn ? time / TIME_FADE : 1 - time / TIME_FADE;
            colorAux.a = alpha;
            image.color = colorAux;

            yield return null;
        }
    }

    public void MainMenu()
    {
        if (!m_Cooldown)
        {
            Exit.interactable = false;
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());


            MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.MAIN_MENU, true);
        }
    }

    public void NextDay()
    {
        if(!m_Cooldown)
        {
            Next.interactable = false;
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());


            MonoSingleton<LevelManager>.Instance.NextDay();
        }
    }

    private IEnumerator WaitCooldown()
    {
        // A call made while the flag is already set does nothing. Real time is used, so the 0.2 s
        // window does not depend on Time.timeScale.
        if (!m_Cooldown)
        {
            m_Cooldown = true;
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + 0.2f)
            {
                yield return null;
            }
            m_Cooldown = false;
        }
    }
}
