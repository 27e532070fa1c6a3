// EPILOGUE: the police computer's report of the ending, typed out paragraph by paragraph, the blinking
// "case closed" and the button that goes on to the credits.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void EPILOGUE()
        {
            EpilogueManager epilogue = Add<EpilogueManager>("EpilogueManager");
            Transform c = Add<Canvas>("EpilogueCanvas").transform;
            // EpilogueManager gives each paragraph the key of its ending.
            epilogue.m_Paragraph = Many(2, i => Label("Paragraph" + i, c, ""));
            epilogue.m_ClosedCase = Label("ClosedCase", c, "EPILOGUE_CLOSED_CASE");
            epilogue.m_ContinueButton = Button("ContinueButton", c, epilogue.GoToCredits);
            Localize(epilogue.m_ContinueButton, "CONTINUE");
        }
    }
}
