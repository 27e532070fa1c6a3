// SUMMARY: the end of the day. The day's pay counted line by line; on a bill day, the bills to pay; Donnie's tutorial.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void SUMMARY()
        {
            Transform c = Add<Canvas>("SummaryCanvas").transform;
            SummaryManager summary = c.gameObject.AddComponent<SummaryManager>();
            summary.m_TitleWorkDay = Label("TitleWorkDay", c, "SUMMARY_WORK_DAY");

            // The day's pay, in the order it is counted
            Transform s = Go("SummarySubCanvas", c, true).transform;
            summary.m_SummarySubCanvas = s.gameObject;
            // Rows are created in the order the pay is counted, from the customers served down to
            // the total.
            summary.m_CustomerAmount = SummaryRow(s, "CustomerAmount", "SUMMARY_PEOPLE");
            summary.m_GoodJob = SummaryRow(s, "GoodJob", "SUMMARY_GOOD_JOB");
            summary.m_ExtraMoney = SummaryRow(s, "ExtraMoney", "SUMMARY_EXTRA");
            summary.m_PenaltyMoney = SummaryRow(s, "PenaltyMoney", "SUMMARY_PENALTY");
            summary.m_FineMoney = SummaryRow(s, "FineMoney", "SUMMARY_FINE");
            summary.m_HospitalMoney = SummaryRow(s, "HospitalMoney", "SUMMARY_HOSPITAL");
            summary.m_TotalMoney = SummaryRow(s, "TotalMoney", "SUMMARY_TOTAL");

            // The bills: the last four days' pay, the savings, then one button a bill in Payment order
            Transform m = Go("ManageSubCanvas", c, true).transform;
            summary.m_ManageSubCanvas = m.gameObject;
            summary.m_WorkDayTexts = new List<Text>();
            summary.m_Money = new List<Text>();
            // The four day rows are appended in step, so m_WorkDayTexts[i] labels m_Money[i]. The
            // two rows below then make m_Money[4] the savings and m_Money[5] the current money.
            for (int i = 0; i < 4; i++)
            {
                summary.m_WorkDayTexts.Add(Label("DayLabel" + i, m, "SUMMARY_DAY"));
                summary.m_Money.Add(Text("DayMoney" + i, m));
            }
            summary.m_Money.Add(SummaryRow(m, "Savings", "SUMMARY_SAVINGS"));
            summary.m_Money.Add(SummaryRow(m, "Money", "SUMMARY_CURRENT_MONEY"));
            summary.m_ExpensesText = SummaryRow(m, "Expenses", "SUMMARY_EXPENSES");
            // pay is indexed by (int)p, so its order must match the Payment values one for one;
            // for example, PAY_ALL must equal 4 to reach PayAll.
            var pay = new UnityEngine.Events.UnityAction[] { summary.Rent, summary.Support, summary.Gym, summary.Medicine, summary.PayAll, summary.RentDebt, summary.SupportDebt };
            foreach (SummaryManager.Payment p in System.Enum.GetValues(typeof(SummaryManager.Payment)))
            {
                // The enum name becomes the object name: RENT_DEBT splits into RENT and DEBT, each
                // word keeps its first letter and lowers the rest, and the result is RentDebt.
                string name = string.Concat(p.ToString().Split('_').Select(w => w[0] + w.Substring(1).ToLower()));
                Button button;
                // Only PAY_ALL gets a localised caption on the button itself. Every other payment
                // gets a separate label keyed SUMMARY_ plus the enum name, such as
                // SUMMARY_MEDICINE.
                if (p == SummaryManager.Payment.PAY_ALL) // its button says what it does
                    button = Localize(Button(name, m, pay[(int)p]), "SUMMARY_PAY_ALL");
                else
                {
                    Text label = Label(name + "Label", m, "SUMMARY_" + p);
                    // The medicine label is the only one the manager keeps a handle to.
                    if (p == SummaryManager.Payment.MEDICINE) summary.LabelMedicine = label.gameObject;
                    button = Button(name, m, pay[(int)p]);
                }
                // Enum.GetValues returns the values sorted, so the button and caption lists grow
                // in enum order and index k of both belongs to the same payment.
                summary.m_PayButton.Add(button);
                summary.m_PayButtonText.Add(button.GetComponentInChildren<Text>());
                // Check images are made only for values up to MEDICINE, so m_ImagesCheck is
                // shorter than m_PayButton and lines up with its first entries only.
                if (p <= SummaryManager.Payment.MEDICINE) summary.m_ImagesCheck.Add(Image(name + "Check", m));
            }
            summary.SupportUnderline = Image("SupportUnderline", m).gameObject;
            summary.MedicineUnderline = Image("MedicineUnderline", m).gameObject;

            summary.m_NextPageButton = Localize(Button("Next", c, summary.NextPage), "SUMMARY_NEXT");
            summary.m_ManageButton = Localize(Button("Manage", c, summary.ActiveManage), "SUMMARY_MANAGE");
            summary.m_ExitButton = Localize(Button("Exit", c, summary.MainMenu), "SUMMARY_EXIT");

            // Donnie and his bubble, and the arrow that points at what he speaks of (8 pay lines, then 11 bills)
            Image donnie = Image("Donnie", c);
            // The manager takes an array of Donnie images, and here it holds just the one.
            summary.m_ImagesDonnie = new[] { donnie };
            summary.m_DonnieAnimator = Animator(donnie.gameObject, "Idle");
            summary.m_DialogueImage = Image("DialogueImage", c);
            summary.m_DialogueText = Text("DialogueText", summary.m_DialogueImage.transform);
            summary.m_DialogueText.gameObject.AddComponent<ContentSizeFitter>();
            summary.Arrow = Animator(Go("Arrow", c, true), "Idle");
            // There are nineteen arrow anchors: following the comment above, indices 0 to 7 point
            // at pay lines and 8 to 18 at bills.
            summary.ArrowPositions = Many(19, i => (RectTransform)Go("ArrowPosition" + i, c, true).transform).ToList();
        }

        // A line of the summary: its label and its amount.
        static Text SummaryRow(Transform parent, string name, string key)
        {
            Label(name + "Label", parent, key);
            // The amount starts as "0", and the label is not returned, so callers keep only the
            // amount text.
            return Text(name, parent, "0");
        }
    }
}
