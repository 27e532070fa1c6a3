/*
 * Unity asset with tuning values for one social class and subclass: patience ranges, percentages
 * for traits and reactions, money, an angry percentage, and the subclasses treated as enemies.
 * Both class fields default to COUNT, so an asset left unset names no real class.
 */
using System.Collections.Generic;

[System.Serializable]
public class ScriptableObjectSocialClass : UnityEngine.ScriptableObject
{
    public Customer.eSocialClass m_SocialClass = Customer.eSocialClass.COUNT;

    public Customer.eSubSocialClass m_SubSocialClass = Customer.eSubSocialClass.COUNT;

    /// <summary>
    /// Unsigned, so values cannot be negative. Each minimum and maximum is a separate field, and
    /// nothing here keeps them in order.
    /// </summary>
    public uint m_MinPatience;
    public uint m_MaxPatience;

    public uint m_MinTroubledPatience;
    public uint m_MaxTroubledPatience;

    public uint m_BadConditions;

    public uint m_ArmedPercentage;

    public uint m_BagPercentage;

    public uint m_BadAgePercentage;

    public uint m_BadTicketPercentage;

    public uint m_BadUniversityCarnetPercentage;

    public uint m_DrunkPercentage;
    public uint m_BriberyPercentage;

    public uint m_FigthAgainstYouPercentage;
    public uint m_TauntAndLeavePercentage;
    public uint m_TauntAndFightPercentage;

    public uint m_MinTauntPatience;
    public uint m_MaxTauntPatience;

    public uint m_Money;

    public uint m_AngryPercentage;

    public List<Customer.eSubSocialClass> m_Enemies;
}
