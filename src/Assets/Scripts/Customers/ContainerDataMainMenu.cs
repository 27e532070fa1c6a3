/*
 * Caches values taken from menu UI controls: a name from the input field, a three-way decision and
 * an action from dropdowns. The change methods copy the control values in, and the getters return
 * the last cached values.
 */
using UnityEngine;

public class ContainerDataMainMenu : MonoBehaviour
{
    public UnityEngine.UI.InputField m_InputField;
    public UnityEngine.UI.Dropdown m_DropdownDecision;
    public UnityEngine.UI.Dropdown m_DropdownAction;


    private CustomerState.Action m_Action;
    private string m_Name = string.Empty;
    private bool? m_Decision = true;

    public string Name
    {
        get { return m_Name; }
    }

    public bool? Decision
    {
        get { return m_Decision; }
    }

    public CustomerState.Action Action
    {
        get { return m_Action; }
    }

    public void changeString() { m_Name = m_InputField.text; }

    /// <summary>
    /// Index 0 gives true, 1 gives false, and any other index gives null.
    /// </summary>
    public void changeDecision()
    {
        if (m_DropdownDecision.value == 0)
        {
            m_Decision = true;
        }
        else if (m_DropdownDecision.value == 1)
        {
            m_Decision = false;
        }
        else
        {
            m_Decision = null;
        }
    }

    public void changeAction()
    {
        // The dropdown index is cast straight to the enum, so the option order must follow the
        // enum order.
        m_Action = (CustomerState.Action)m_DropdownAction.value;
    }
}
