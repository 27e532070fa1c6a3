/*
 * Unlocks achievements on the platform social service. CheckTrophy compares a counter passed by
 * the caller with a fixed threshold for each counted trophy and calls GainTrophy only once the
 * threshold is reached. Trophies with no threshold go straight to GainTrophy. GainTrophy converts
 * the enum value to its position in androidID and reports 100 percent progress for that ID. No
 * unlock state is kept here, so every qualifying call reports again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class TrophyManager : MonoSingleton<TrophyManager>
{
    private const int PUNCH = 20;
    private const int DRUNK = 20;
    private const int DOC = 100;
    private const int MEDIATE = 101;
    private const int OUT = 100;
    private const int BRIBERY = 20;
    private const int GOOD_JOB_MONEY = 1000;
    private const int MASSIVE_PARTY_PEOPLE = 500;
    private const int QUEUE_FIGHTS = 20;
    private const int BEAT_IT_PEOPLE = 100;
    private const int COCKY_PEOPLE = 20;
    private const int GET_HIT = 10;
    private const int MEDIATE_S = 20;
    private const int MEDIATE_F = 20;
    private const int MONEY = 10000;
    /// <summary>
    /// Looked up by the ordinal of eTrophy, so entry i belongs to enum member i. A new trophy must
    /// be inserted at the same position in both lists, or later trophies report under the wrong ID.
    /// </summary>
    public string[] androidID = { "ACHIEVEMENT_ID_00", "ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_02", "ACHIEVEMENT_ID_03", "ACHIEVEMENT_ID_04", "ACHIEVEMENT_ID_05", "ACHIEVEMENT_ID_06", "ACHIEVEMENT_ID_07", "ACHIEVEMENT_ID_08", "ACHIEVEMENT_ID_09", "ACHIEVEMENT_ID_10", "ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12", "ACHIEVEMENT_ID_13", "", "ACHIEVEMENT_ID_15", "ACHIEVEMENT_ID_16", "ACHIEVEMENT_ID_17", "ACHIEVEMENT_ID_18", "ACHIEVEMENT_ID_19", "ACHIEVEMENT_ID_20", "ACHIEVEMENT_ID_21", "ACHIEVEMENT_ID_22", "ACHIEVEMENT_ID_23", "ACHIEVEMENT_ID_24", "ACHIEVEMENT_ID_25", "ACHIEVEMENT_ID_26", "ACHIEVEMENT_ID_27" };

    /// <summary>
    /// Declaration order matters because the ordinal is used as the index into androidID. COUNT
    /// only marks the end of the list and has no ID.
    /// </summary>
    public enum eTrophy
    {
        HOSPITAL_GRAVEYARD,
        DRUNK_FRIEND,
        PAPERS_PLEASE,
        NEGOTIATOR,
        TOUGH_GUY,
        PLATA_PLOMO,
        GOOD_JOB,
        MASSIVE_PARTY,
        BEAT_IT_BEAT_IT,
        RIOT,
        COCKY,
        WEAK,
        GHANDI,
        TRUMP,
        GABE_NEWELL,
        KILL_THE_MOLE,
        CONFESS,
        SAVE_LIZ,
        BASTARD,
        HONEST,
        BETRAYER,
        BACHELOR_PARTY,
        TEENAGE,
        THIEF,
        BAD_FINAL,
        MEDIUM_FINAL,
        MEDIUM_VIOLENT_FINAL,
        GOOD_FINAL,
        COUNT
    }

    /// <summary>
    /// The caller passes the running total in amount, and the trophy unlocks when amount is at
    /// least the threshold. With HOSPITAL_GRAVEYARD, an amount of 19 does nothing and 20 unlocks
    /// it. Every threshold is positive, so a counted trophy called with the default amount of 0
    /// never unlocks.
    /// </summary>
    public void CheckTrophy(eTrophy trophyID, uint amount = 0)
    {
        switch (trophyID)
        {
            case eTrophy.HOSPITAL_GRAVEYARD:
                if (amount >= PUNCH)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.DRUNK_FRIEND:
                if (amount >= DRUNK)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.PAPERS_PLEASE:
                if (amount >= DOC)
                {
                    GainTrophy(trophyID);
                }
                break;

            // Unlike most cases here, the threshold is 101, so an amount of 100 is not enough.
            case eTrophy.NEGOTIATOR:
                if (amount >= MEDIATE)
                {
                    GainTrophy(trophyID);
                }

                break;

            case eTrophy.TOUGH_GUY:
                if (amount >= OUT)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.PLATA_PLOMO:
                if (amount >= BRIBERY)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.GOOD_JOB:
                if (amount >= GOOD_JOB_MONEY)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.MASSIVE_PARTY:
                if (amount >= MASSIVE_PARTY_PEOPLE)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.BEAT_IT_BEAT_IT:
                if (amount >= BEAT_IT_PEOPLE)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.RIOT:
                if (amount >= QUEUE_FIGHTS)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.COCKY:
                if (amount >= COCKY_PEOPLE)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.WEAK:
                if (amount >= GET_HIT)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.TRUMP:
                if (amount >= MEDIATE_F)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.GHANDI:
                if (amount >= MEDIATE_S)
                {
                    GainTrophy(trophyID);
                }
                break;

            case eTrophy.GABE_NEWELL:
                if (amount >= MONEY)
                {
                    GainTrophy(trophyID);
                }
                break;

            // Trophies with no case of their own, such as KILL_THE_MOLE or CONFESS, are granted on
            // any call whatever the amount.
            default:
                GainTrophy(trophyID);
                break;
        }
    }

    public void GainTrophy(eTrophy trophyID)
    {
        // The report is asynchronous, and the callback runs later with the result from the
        // platform. A failed report is not retried or stored.
        Social.ReportProgress(androidID[(int)trophyID], 100f, (bool success) =>
        {
            Debug.Log(androidID[(int)trophyID]);

            if (success)
            {
                Debug.Log("siiiiiiiiiiiiiii");
            }
        });

        // Runs right after the request is issued, so it is logged whether or not the report later
        // succeeds.
        Debug.Log("TROFEO " + trophyID.ToString());
    }
}
