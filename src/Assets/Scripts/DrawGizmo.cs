/*
 * Draws editor gizmos at this object: a yellow sphere, plus lines to each adjacent queue position
 * when a QueuePosition is attached.
 */
using UnityEngine;

public class DrawGizmo : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.2f);

        QueuePosition queuePosition = GetComponent<QueuePosition>();

        if (queuePosition)
        {
            Gizmos.color = Color.green;

            for (int i = 0; i < queuePosition.AdjacentPositions.Count; i++)
            {
                Gizmos.DrawLine(transform.position, queuePosition.AdjacentPositions[i].transform.position);
                // The first line is drawn green, and every later line is drawn red.
                Gizmos.color = Color.red;
            }
        }
    }
}
