/*
 * Scales this UI element up 1.2 times on X and Y, leaving Z unchanged.
 */
using UnityEngine;

public class ButtonPopUp : MonoBehaviour
{
    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.localScale = new Vector3(1.2f, 1.2f, 1f);
    }
}
