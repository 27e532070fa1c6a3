/*
 * Fills and shows the identity card of the selected customer. LoadSprite sets the photo, names,
 * birth year and fake-ID mark. ActiveElements shows or hides these parts when the shared fade
 * moves the card.
 */
using UnityEngine;
using UnityEngine.UI;

public class DNI : DocumentClipboard
{
	#region PUBLIC

	public Text m_NameId;
	public Text m_SecondNameId;
	public Image m_ImagePhoto;
	public Image m_ImageId;
	public Image m_ImageFakeId;
	public Text m_TextData;
	public RectTransform m_ArrowPosition;
	public Image PadImg1;
	public Image PadImg2;
	public Image PadImg11;
	public Image PadImg22;

	#endregion




	#region OVERRIDE

	override public void ActiveElements(bool active)
	{
		this.m_TextData.fontSize = 30;
		this.m_NameId.enabled = active;
		this.m_SecondNameId.enabled = active;
		this.m_ImagePhoto.enabled = active;
		this.m_ImageId.enabled = active;
		this.m_TextData.enabled = active;

		if (PadImg1 != null) {
			PadImg1.enabled = active;
			PadImg11.enabled = active;
		}
			
		if (PadImg2 != null) {
			// The second pad pair is shown only on levels whose m_FakePhoto is above zero, but it
			// is hidden on every deactivation.
			if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakePhoto > 0 || !active) {
				PadImg2.enabled = active;
				PadImg22.enabled = active;
			}
		}

		// The fake-ID mark is never switched on here; LoadSprite enables it from customer.FakeID.
		if (! active) {
			m_ImageFakeId.enabled = false;
		}
	}

	#endregion




	#region API

	public void LoadSprite()
	{
		Customer customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		// A customer with FakePhoto takes photo, names and age from the bad-photo data instead of
		// its own.
		ScriptableObjectCustomer controller = customer.FakePhoto ? customer.m_CustomerBadPhoto : MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.ScriptableCustomer;

		int age = controller.m_Age;

		string folderCustomer = string.Empty;

		if (controller.m_IsSpecial) {
			folderCustomer = "Snapshots/SPECIAL/";
		} else {
			// Ages under 20 map to YOUNG, exactly 20 to MEDIUM and all others to OLD.
			string ageFolder = (age < 20) ? "YOUNG/" : (age == 20) ? "MEDIUM/" : "OLD/";
			folderCustomer = "Snapshots/" + controller.m_Gender + "/" + controller.m_Constitution + "/" + controller.m_SocialClass + "/" + ageFolder;
		}

		Texture2D snapshot = MonoSingleton<LoadManager>.Instance.LoadSnapshot(folderCustomer + "PHOTO_" + (controller.m_IsSpecial ? controller.name.Replace("EVENT_", string.Empty) : controller.name.Replace("Customer_", string.Empty)));
		m_ImagePhoto.sprite = Sprite.Create(snapshot, new Rect(0, 0, snapshot.width, snapshot.height), new Vector2(0.5f, 0.5f));

		m_ImageFakeId.enabled = customer.FakeID;

		// The shown year is the base year minus the age. On new-year levels both rise by one, so
		// age 30 gives 1971 either way. A fake ID always shows the base year minus 21.
		int year = 2001;
		if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_NewYear) {
			year += 1;
			age += 1;
		}

		if (customer.FakeID) {
			m_TextData.text = (year - 21).ToString();
		} else {
			m_TextData.text = (year - age).ToString();
		}

		m_NameId.text = controller.m_NameId;
		m_SecondNameId.text = controller.m_SecondNameId;
	}

	#endregion
}
