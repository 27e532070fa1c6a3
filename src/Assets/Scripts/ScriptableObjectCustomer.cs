/// <summary>
/// Unity asset for one authored customer: social subclass, constitution, gender, voice, age, name
/// keys, and a state for each document and trait. Most state enums offer RANDOM next to fixed
/// values, which lets a designer pin some traits and leave others open.
/// </summary>
[System.Serializable]
public class ScriptableObjectCustomer : UnityEngine.ScriptableObject
{
    public Customer.eSubSocialClass m_SocialClass;

    public Customer.eConstitution m_Constitution;

    public Customer.eGender m_Gender;

    public int m_Voice;

    public bool m_IsSpecial;

    public bool m_IsMobster;

    public int m_Age;

    public string m_NameId;

    public string m_SecondNameId;

    public enum IdState
    {
        RANDOM,
        TRUE,
        OTHER,
        FAKE
    }

    public IdState m_IsGoodId;

    /// <summary>
    /// RANDOM comes last here, unlike in the other state enums, so its underlying value is 2 rather
    /// than 0.
    /// </summary>
    public enum WastedState
    {
        TRUE,
        FALSE,
        RANDOM
    }

    public WastedState m_IsWasted;

    /// <summary>
    /// Unlike StudentCardState, the ticket state also has FAKE, and the order of NOT_HAVE and OTHER
    /// matches between the two.
    /// </summary>
    public enum TicketState
    {
        RANDOM,
        TRUE,
        NOT_HAVE,
        OTHER,
        FAKE
    }

    public TicketState m_IsGoodTicket;

    public enum StudentCardState
    {
        RANDOM,
        TRUE,
        NOT_HAVE,
        OTHER
    }

    public StudentCardState m_IsGoodStudentCard;

    public enum BriberyState
    {
        RANDOM,
        TRUE,
        FALSE
    }

    public BriberyState m_Brivery;

    public enum ArmedState
    {
        RANDOM,
        TRUE,
        FALSE
    }

    public ArmedState m_Armed;

    public enum BagState
    {
        RANDOM,
        TRUE,
        FALSE
    }

    public BagState m_Bag;

    public int m_IdArmed;
    public int m_IdBag;

    public int[] m_IdParts;
    public int[] m_IdPartsDual;
    public int[] m_IdFolder;
    public int[] m_IdFolderDual;
}
