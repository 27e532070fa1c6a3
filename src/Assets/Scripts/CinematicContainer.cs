using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cinematic's place: where each character stands and the dialogue bubbles they speak in
/// </summary>
public class CinematicContainer : MonoBehaviour
{
  public Transform m_PositionWarren;
  public Transform m_PositionHarry;
  public Transform m_PositionDonnie;
  public Transform m_PositionVinnie;
  public Transform[] m_PositionOthers;

  public Image[] m_ImagesDialogue;
  public Text[] m_TextDialogue;

  /// <summary>
  /// Sets every dialogue bubble and its text to alpha zero so nothing shows until a fade raises it.
  /// Colours are kept, and the arrays are indexed by speaker position.
  /// </summary>
  public void Init()
  {
    //Ocultamos los textos y las imágenes de los diálogos.
    for (int i = 0; i < m_ImagesDialogue.Length; i++)
    {
      Color auxColor = m_ImagesDialogue[i].color;
      auxColor.a = 0f;
      m_ImagesDialogue[i].color = auxColor;
    }

    for (int i = 0; i < m_TextDialogue.Length; i++)
    {
      Color auxColor = m_TextDialogue[i].color;
      auxColor.a = 0f;
      m_TextDialogue[i].color = auxColor;
    }
  }
}
