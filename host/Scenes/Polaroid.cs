// POLAROID: after the bills, three photos of what was paid for (support, medicine, gym) and the article of the week.
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void POLAROID()
        {
            Transform c = Add<Canvas>("PolaroidCanvas").transform;
            PolaroidManager polaroid = c.gameObject.AddComponent<PolaroidManager>();
            polaroid.FramePhotos = Image("FramePhotos", c);
            polaroid.Support = Image("SupportPhoto", polaroid.FramePhotos.transform);
            polaroid.Medicine = Image("MedicinePhoto", polaroid.FramePhotos.transform);
            polaroid.Gym = Image("GymPhoto", polaroid.FramePhotos.transform);
            // The photos in eSpritesPolaroid order
            polaroid.m_SpritesPolaroid = new[] { "GYM", "NICOLE", "DOCTOR", "SON_1", "SON_2", "SON_3", "MEDICINE", "BAR", "ALONE", "EAT" }.Select(Sprite).ToList();
            polaroid.m_TextArticle = new[] { Text("Article", c).gameObject.AddComponent<GetLocalizeText>() };
            polaroid.Next = Localize(Button("Next", c, polaroid.NextDay), "SUMMARY_NEXT");
            polaroid.Exit = Localize(Button("Exit", c, polaroid.MainMenu), "SUMMARY_EXIT");
        }
    }
}
