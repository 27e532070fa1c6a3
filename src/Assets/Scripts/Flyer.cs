/*
 * Shows the ticket flyer of the selected customer. LoadSprite picks real or fake ticket art and
 * lets CanvasManager fill the logo and texts. ActiveElements toggles them during fades.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flyer : DocumentClipboard
{
	#region PUBLIC

	public Sprite m_SpriteTicket;
	public Sprite m_SpriteFakeTicket;
	public Image m_Ticket;
	public Image m_Logo;
	public Text m_Label;
	public Text m_Text;

	#endregion




	#region API

	public void LoadSprite()
	{
		Customer customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		int dayticket = customer.DayTicket;

		// A fake ticket shows the current level's ticket day with the fake sprite and a mirrored
		// logo. The genuine flag passed to ActiveTicket is false in that case.
		if (customer.FakeTicket) {
			dayticket = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Ticket;
			m_Ticket.sprite = m_SpriteFakeTicket;
			this.m_Logo.rectTransform.localScale = new Vector3(-1f,1f,1f);
		} else {
			m_Ticket.sprite = m_SpriteTicket;
			this.m_Logo.rectTransform.localScale = new Vector3(1f,1f,1f);
		}

		MonoSingleton<CanvasManager>.Instance.ActiveTicket(dayticket, ! customer.FakeTicket, m_Logo, m_Label, m_Text);
	}

	public override void ActiveElements(bool active)
	{
		this.m_Ticket.enabled = active;
		this.m_Logo.enabled = active;
		this.m_Label.enabled = active;
		this.m_Text.enabled = active;
	}

	#endregion
}
