/*
 * Fills the student-card document from the selected customer: the fake sprite when FakeStudentCard
 * is set, otherwise the real one, plus both name fields. ActiveElements shows or hides all three
 * elements together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UniversityCard : DocumentClipboard
{
	#region PUBLIC

	public Sprite m_SpriteCard;
	public Sprite m_SpriteFakeCard;
	public Image m_Card;
	public Text m_NameId;
	public Text m_SecondNameId;

	#endregion




	#region API

	public void LoadSprite()
	{
		Customer customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		ScriptableObjectCustomer controller = customer.Controller.ScriptableCustomer;

		m_Card.sprite = customer.FakeStudentCard ? m_SpriteFakeCard : m_SpriteCard;
		m_NameId.text = controller.m_NameId;
		m_SecondNameId.text = controller.m_SecondNameId;
	}

	public override void ActiveElements(bool active)
	{
		this.m_Card.enabled = active;
		this.m_NameId.enabled = active;
		this.m_SecondNameId.enabled = active;
	}

	#endregion
}
