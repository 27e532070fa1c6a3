/*
 * Swaps artwork on a character. changeSpriteSheet loads all sprites under a Resources path and
 * gives each child SpriteRenderer the loaded sprite whose name matches its current one. Reload
 * shows m_Inspectable only when the customer is armed.
 */
using UnityEngine;

public class ChangeSpriteSheet : MonoBehaviour
{
    public GameObject m_Inspectable;
    public Transform m_CustomerChild;

    public void Reload(Customer customer)
    {
        if (customer.Armed)
            m_Inspectable.SetActive(true);
        else
            m_Inspectable.SetActive(false);
    }

    public void changeSpriteSheet(string m_spriteSheetName)
    {
        Sprite[] m_newSprites = Resources.LoadAll<Sprite>(m_spriteSheetName);
        // Without arguments this lists renderers on active objects only, so inactive parts keep
        // their old sprites.
        SpriteRenderer[] m_currentSprites = GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < m_currentSprites.Length; i++)
        {
            for (int j = 0; j < m_newSprites.Length; j++)
            {
                // Renderers with no matching name keep their sprite. If several loaded sprites
                // share a name, the last one wins.
                if (m_currentSprites[i].sprite.name == m_newSprites[j].name)
                {
                    m_currentSprites[i].sprite = m_newSprites[j];
                }
            }
        }
    }
}
