/*
 * Unity asset that holds an inspector-editable list of customer state actions.
 */
using System.Collections.Generic;

[System.Serializable]
public class ScriptableObjectActions : UnityEngine.ScriptableObject
{
    public List<CustomerState.StateAction> m_CustomerStateAction;
}
