/*
 * A clipboard document holding a bribe amount: ChangeSprite records the amount and picks the low
 * or high money sprite, and RestartPosition hides its images and snaps it back to the customer
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bribery : DocumentClipboard
{
  /// <summary>
  /// Amounts below 50 show the low sprite; 50 and above show the high one.
  /// </summary>
  private const uint MONEY_CHANGE_SPRITE = 50;
  private uint m_Money;
  public Image m_Collider;
  public Image m_FramePhoto;
  public Sprite m_MoneySpriteLow;
  public Sprite m_MoneySpriteHigh;
  public RectTransform m_ArrowPosition;
  public Image PadImg1;
  public Image PadImg2;
  public void SetAmount(uint amount)
  {
    this.m_Money = amount;
  }
  public uint Amount
  {
    get
    {
      return this.m_Money;
    }
  }
  public void LoadSprite()
  {
    this.m_Image.sprite = this.m_MoneySpriteLow;
  }
  public override void ActiveElements(bool active)
  {
    if (this.PadImg1 != null) this.PadImg1.enabled = active;
    if (this.PadImg2 != null) this.PadImg2.enabled = active;
  }
  public override System.Collections.IEnumerator RestartPosition()
  {
    this.ActiveElements(false);
    if (m_Image != null) this.m_Image.enabled = false;
    if (m_FramePhoto != null) this.m_FramePhoto.enabled = false;
    if (PadImg1 != null) this.PadImg1.enabled = false;
    if (PadImg2 != null) this.PadImg2.enabled = false;
    this.gameObject.GetComponent<RectTransform>().anchoredPosition = this.m_PositionDocumentCustomer;
    // Yields one frame, so running this as a coroutine ends on the next frame.
    yield return null;
  }
  public void ChangeSprite(uint money)
  {
    this.SetAmount(money);
    // For example, 49 gives the low sprite and 50 gives the high sprite.
    if (money < MONEY_CHANGE_SPRITE)
    {
      this.m_Image.sprite = this.m_MoneySpriteLow;
    }
    else
    {
      this.m_Image.sprite = this.m_MoneySpriteHigh;
    }
  }
}
