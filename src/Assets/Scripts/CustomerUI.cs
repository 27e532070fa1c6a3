/*
 * Shows the customer in front of the player. LoadBodies builds one hidden body per prefab once.
 * Each changeBody then hides the old body, shows the one matching the new customer's gender and
 * constitution, loads its sprites and lips, and takes over that body's Animators. FlipX and the
 * idle check read those Animators, so LoadBodies must run before changeBody. IsZombie is true when
 * any of the four ghost objects is active.
 */
using UnityEngine;

[System.Serializable]
public class CustomerUI : MonoBehaviour
{
	#region PUBLIC

	public bool IsZombie
	{
		get { return GhostFemaleNormal.activeSelf || GhostMaleFat.activeSelf || GhostMaleSkinny.activeSelf || GhostMaleNormal.activeSelf; }
	}

	public GameObject[] PositionsCustomerRefPrefabs;
	public PositionsCustomerRef[] CustomersPos;
	public PositionsCustomerRef CurrentCustomer;
	public GameObject InspectableGun;
	public GameObject InspectableBag;
	public Animator Animator;
	public Animator AnimatorLips;
	public GameObject GhostFemaleNormal;
	public GameObject GhostMaleFat;
	public GameObject GhostMaleSkinny;
	public GameObject GhostMaleNormal;
	[System.NonSerialized] public int m_Voice;
	[System.NonSerialized] public Customer.eGender m_Gender;

	#endregion




	#region API

	public void LoadBodies()
	{
		// Each body is parented here with worldPositionStays false, so its local pose is kept. The
		// body, its sprite references, both dual lists and its Star are moved onto the customer UI
		// layer. changeBody needs at least six entries, in this order: male fat, skinny, normal,
		// then female fat, skinny, normal.
		CustomersPos = new PositionsCustomerRef[this.PositionsCustomerRefPrefabs.Length];
		for (int i = 0; i < this.PositionsCustomerRefPrefabs.Length; ++i) {
			CustomersPos[i] = Instantiate(PositionsCustomerRefPrefabs[i].GetComponent<PositionsCustomerRef>());
			CustomersPos[i].transform.SetParent(this.transform, false);
			CustomersPos[i].gameObject.SetActive(false);

			CustomersPos[i].gameObject.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);

			for (int j = 0; j < CustomersPos[i].SpritesRef.Length; ++j) {
				CustomersPos[i].SpritesRef[j].gameObject.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);
			}

			CustomersPos[i].Star.gameObject.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);

			for (int j = 0; j < CustomersPos[i].SpritesRefDualLeft.Length; ++j) {
				CustomersPos[i].SpritesRefDualLeft[j].gameObject.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);
			}

			for (int j = 0; j < CustomersPos[i].SpritesRefDualRight.Length; ++j) {
				CustomersPos[i].SpritesRefDualRight[j].gameObject.layer = LayerMask.NameToLayer(CanvasManager.CUSTOMER_UI_LAYER);
			}
		}
	}

	public void changeBody(Customer customer)
	{
		ScriptableObjectCustomer scriptableCustomer = customer.Controller.ScriptableCustomer;

		if (CurrentCustomer != null) CurrentCustomer.gameObject.SetActive(false);

		m_Voice = scriptableCustomer.m_Voice;
		m_Gender = scriptableCustomer.m_Gender;

		// Any gender other than MALE uses the female slots, and any constitution other than FAT or
		// SKINNY uses the normal slot. For example, a female SKINNY customer gets CustomersPos[4].
		if (scriptableCustomer.m_Gender == Customer.eGender.MALE) {
			if (scriptableCustomer.m_Constitution == Customer.eConstitution.FAT) {
				CurrentCustomer = CustomersPos[0];

			} else if (scriptableCustomer.m_Constitution == Customer.eConstitution.SKINNY) {
				CurrentCustomer = CustomersPos[1];
			} else {
				CurrentCustomer = CustomersPos[2];
			}
		} else if (scriptableCustomer.m_Constitution == Customer.eConstitution.FAT) {
			CurrentCustomer = CustomersPos[3];
		} else if (scriptableCustomer.m_Constitution == Customer.eConstitution.SKINNY) {
			CurrentCustomer = CustomersPos[4];
		} else {
			CurrentCustomer = CustomersPos[5];
		}

		CurrentCustomer.gameObject.SetActive(true);

		PositionsCustomerRef.eSpecialHair specialHair = PositionsCustomerRef.eSpecialHair.NONE;
		// Day 14 selects the CHRISTMASS hair set and day 25 the ST_PATRICK set; every other day
		// uses NONE.
		if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 14) {
			specialHair = PositionsCustomerRef.eSpecialHair.CHRISTMASS;
		} else if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 25) {
			specialHair = PositionsCustomerRef.eSpecialHair.ST_PATRICK;
		}

		CurrentCustomer.LoadSprite(customer, scriptableCustomer, specialHair);

		CurrentCustomer.m_IdLips = scriptableCustomer.m_IdParts[0];

		CurrentCustomer.LoadLipsSprites(	scriptableCustomer.m_IdFolder[0],
											scriptableCustomer.m_SocialClass,
											scriptableCustomer.m_Constitution,
											scriptableCustomer.m_Gender
											);

		// These references follow the active body, so they stay null until the first changeBody.
		this.Animator = this.CurrentCustomer.GetComponent<Animator>();
		this.AnimatorLips = this.CurrentCustomer.m_AnimatorLips;

		if (customer.Drunk) {
			this.Animator.SetBool("drunk", true);
		} else {
			this.Animator.SetBool("drunk", false);
		}

		this.Animator.SetBool("ini", true);
		this.Animator.speed = Random.Range(0.8f, 1.2f);
	}

	/// <summary>
	/// Mirrors the customer by negating localScale.x only when its sign disagrees with the request.
	/// flip true wants a negative x and false a positive one, so repeated calls do not toggle.
	/// Outside an idle state nothing happens unless overWrite is set.
	/// </summary>
	public void FlipX(bool flip, bool overWrite = false)
	{
		if (IsInIdleAnimation || overWrite) {
			if (this.transform.localScale.x > 0 && flip || this.transform.localScale.x < 0 && ! flip) {
				Vector3 newScale = this.transform.localScale;
				newScale.x *= -1;
				this.transform.localScale = newScale;
			}
		}
	}

	#endregion


	private int[] IDLE = new int[6] {
		Animator.StringToHash("Idle_Male_Skinny"),
		Animator.StringToHash("Idle_Male_Fat"),
		Animator.StringToHash("Idle_Male_Normal"),
		Animator.StringToHash("Idle_Female_Skinny"),
		Animator.StringToHash("Idle_Female_Fat"),
		Animator.StringToHash("Idle_Female_Normal")
	};
	private bool IsInIdleAnimation
	{
		get
		{

			// Without an Animator, before any body is chosen, the customer never counts as idle.
			if (Animator == null) {
				return false;
			}

			for (int i = 0; i < IDLE.Length; ++i) {
				if (Animator.GetCurrentAnimatorStateInfo(0).shortNameHash == IDLE[i]) {
					return true;
				}
			}
			return false;

		}
	}
}
