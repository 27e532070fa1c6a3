/*
 * Queue slot in a graph of adjacent slots. It tracks which customers occupy it. IsFree lazily
 * removes departed customers while checking occupancy. HasConflicts asks the GameManager for the
 * positions in a fight and checks whether any of them neighbours this slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class QueuePosition : MonoBehaviour
{
    public List<QueuePosition> AdjacentPositions;

    public List<Customer> Customers = new List<Customer>();

    /// <summary>
    /// Reading this property can change Customers.
    /// </summary>
    public bool IsFree
    {
        get 
        {
            if (Customers.Count == 0)
            {
                return true;
            }

            // Removes customers from the front while they are both in CustomerDeactivateState and
            // in the GameManager's inactive list. It stops at the first one that is still active
            // and reports the slot as occupied.
            while (Customers.Count > 0)
            {
                if (Customers[0].Controller.GetStateMachine().CurrentState is CustomerDeactivateState && MonoSingleton<GameManager>.Instance.m_NotActiveCustomers.Contains(Customers[0]))
                {
                    Debug.Log(" REMOVE Customer " + Customers[0].name + " position " + name);
                    Customers.Remove(Customers[0]);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Returns true when any position from QueueFights appears in AdjacentPositions. This slot
    /// itself counts only if it lists itself as adjacent.
    /// </summary>
    public bool HasConflicts()
    {
        List<QueuePosition> conflicts = MonoSingleton<GameManager>.Instance.QueueFights();

        if(conflicts.Count > 0)
        { 
            for (int i = 0; i < conflicts.Count; i++)
            {
                if (AdjacentPositions.Contains(conflicts[i]))
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }
}
