/*
 * Builds a layered 2D character from sprite renderers and drives its facial expression and
 * Animator flags. Single parts sit in SpritesRef, and paired limbs sit in the matching left and
 * right arrays. The load methods take part indices from a ScriptableObjectCustomer, fetch each
 * part's sheet from ConstantCustomerEditor.GetSprites by part, class, constitution, gender, dual
 * flag and folder, and then pick a frame. Lips, eyebrows and hands share expression state: angry
 * eyebrows clench the hands and change the lips frame. GetSprites must run before ResetSprites so
 * the starting positions are recorded, and ChangeColor needs m_Sprites built by GetSprites or a
 * load method.
 */
using UnityEngine;
using System.Linq;


public class PositionsCustomerRef : MonoBehaviour {

	public enum eSpecialHair {ST_PATRICK, CHRISTMASS, NONE};

	/// <summary>
	/// The lips sheet holds seven frames per lips ID, and m_IdLips picks the block.
	/// </summary>
	public Sprite[] m_LipsSprites;
	public int		m_IdLips = 0;
	public Sprite 	m_EyebrowNormal;
	public Sprite	m_EyebrowAngry;
	public Sprite	m_FistLeft;
	public Sprite	m_FistRight;
	public Sprite	m_HandLeft;
	public Sprite	m_HandRight;
	public Animator	m_AnimatorLips;
	Animator		m_Animator;
	/// <summary>
	/// Base index of the hand block within the hand sheet, which has twelve frames per hand ID.
	/// </summary>
	public int 		m_IdHands = 0;

	/// <summary>
	/// Index 0 receives the lips frames and index 3 supplies the eyebrow pair; the position arrays
	/// below limit this to nine entries and each dual array to six.
	/// </summary>
	public SpriteRenderer[] SpritesRef;
	public SpriteRenderer[] Renderer 
	{ get { return m_Sprites; }}
	public SpriteRenderer[] SpritesRefDualLeft;
	public SpriteRenderer[] SpritesRefDualRight;
	SpriteRenderer[] m_Sprites;

	// PELO
	public SpriteRenderer heads;
	public SpriteRenderer hair_frn;
	public SpriteRenderer hair_bck;
	// LABIOS
	public SpriteRenderer lips;
	// OJOS
	public SpriteRenderer eyes;
	// NARIZ
	public SpriteRenderer nose;
	// CEJAS
	public SpriteRenderer eyebrows;
	// PECHO
	public SpriteRenderer chest;
	// CADERA
	public SpriteRenderer hip;
	// BRAZO IZQUIERDO SUPERIOR
	public SpriteRenderer Left_arm_up;
	// BRAZO DERECHO SUPERIOR
	public SpriteRenderer Right_arm_up;
	// BRAZO IZQUIERDO INFERIOR
	public SpriteRenderer Left_arm_dwn;
	// BRAZO DERECHO INFERIOR
	public SpriteRenderer Right_arm_dwn;
	// MANOS IZQUIERDA
	public SpriteRenderer Left_hands;
	// MANOS DERECHA
	public SpriteRenderer Right_hands;	
	// PIERNA IZQUIERDO SUPERIOR
	public SpriteRenderer Left_leg_up;
	// PIERNA DERECHO SUPERIOR
	public SpriteRenderer Right_leg_up;
	// PIERNA IZQUIERDO INFERIOR
	public SpriteRenderer Left_leg_dwn;
	// PIERNA DERECHO INFERIOR
	public SpriteRenderer Right_leg_dwn;
	// ZAPATOS IZQUIERDO
	public SpriteRenderer Left_shoes;
	// ZAPATOS DERECHO
	public SpriteRenderer Right_shoes;
	//AURA
	public SpriteRenderer Star;

	/// <summary>
	/// These hold the local positions captured by GetSprites and restored by ResetSprites; before
	/// capture they are zero vectors.
	/// </summary>
	Vector3[] SpritesRefPos = new Vector3[9];
	Vector3[] SpritesRefDualLeftPos = new Vector3[6];
	Vector3[] SpritesRefDualRightPos = new Vector3[6];

	bool	m_LipsVinnie = false;
	bool	m_LipsHound = false;
	bool 	m_IsEyebrowNormal = true;
	bool 	m_IsFist = false;
	public int m_NumGuilty = 0;

	void Start()
	{
		m_Animator = this.GetComponent<Animator>();
	}

	public void GetSprites()
	{
		m_Sprites = SpritesRef;
		m_Sprites = m_Sprites.Concat(SpritesRefDualLeft).ToArray ();
		m_Sprites = m_Sprites.Concat(SpritesRefDualRight).ToArray ();

		for (int i = 0; i < SpritesRef.Length; i++) 
			SpritesRefPos[i] = SpritesRef[i].transform.localPosition;

		for (int i = 0; i < SpritesRefDualLeft.Length; i++) 
			SpritesRefDualLeftPos[i] = SpritesRefDualLeft[i].transform.localPosition;

		for (int i = 0; i < SpritesRefDualRight.Length; i++) 
			SpritesRefDualRightPos[i] = SpritesRefDualRight[i].transform.localPosition;
	}

	public void ChangeSpriteLips(int i)
	{
		// The call is ignored when the requested frame lies beyond the sheet.
		if (i + m_IdLips * 7 < m_LipsSprites.Length)
		{
			
			if (i == 0 && m_LipsVinnie)
				SpritesRef[0].sprite = m_LipsSprites[13];
			else if (i == 0 && !m_IsEyebrowNormal)
				SpritesRef[0].sprite = m_LipsSprites[6 + m_IdLips * 7];
			else if (i == 6 && (!m_IsEyebrowNormal || m_LipsHound))
				SpritesRef[0].sprite = m_LipsSprites[0 + m_IdLips * 7];
			else
				SpritesRef[0].sprite = m_LipsSprites[i + m_IdLips * 7];
		}
	}

	public void LipsVinnie()
	{
		m_LipsVinnie = true;
		// If the eyebrows are already angry, EyebrowsAngry does nothing, so the lips frame is not
		// refreshed here.
		EyebrowsAngry();
	}

	public void DeactiveLipsVinnie()
	{
		m_LipsVinnie = false;
		EyebrowsNormal();
	}

	public void LipsHound()
	{
		m_LipsHound = true;
		EyebrowsAngry();
	}

	public void DeactiveLipsHound()
	{
		m_LipsHound = false;
		EyebrowsNormal();
	}

	public void EyebrowsAngry()
	{
		if (m_IsEyebrowNormal)
		{
			// The flag changes before ChangeSpriteLips(0) so that the lips pick the angry branch;
			// the guard makes repeated calls harmless.
			m_IsEyebrowNormal = false;
			HandsToFist();
			ChangeSpriteLips(0);
			eyebrows.sprite = m_EyebrowAngry;
		}
	}

	public void EyebrowsNormal()
	{
		if (!m_IsEyebrowNormal)
		{
			m_IsEyebrowNormal = true;
			FistToHands();
			ChangeSpriteLips(0);
			eyebrows.sprite = m_EyebrowNormal;
		}
	}

	public void HandsToFist()
	{
		if (!m_IsFist)
		{
			// A null fist sprite, set when a hand holds a weapon or bag, leaves that hand's sprite
			// unchanged while the flag still flips.
			m_IsFist = true;
			if (m_FistLeft != null)
				SpritesRefDualLeft[3].sprite = m_FistLeft;
			if (m_FistRight != null)
				SpritesRefDualRight[3].sprite = m_FistRight;
		}
	}

	public void FistToHands()
	{
		if (m_IsFist)
		{
			m_IsFist = false;
			if (m_HandLeft != null)
				SpritesRefDualLeft[3].sprite = m_HandLeft;
			if (m_HandRight != null)
				SpritesRefDualRight[3].sprite = m_HandRight;
		}
	}

	public void QuitExtraIdleAnimation()
	{
		if (m_Animator != null)
			m_Animator.SetInteger("extraIdle", 0);
	}

	public void LoadLipsSprites(int idFolder, Customer.eSubSocialClass socialClass, Customer.eConstitution constitution, Customer.eGender gender)
	{
		// GetSprites is called with part 0, the lips part, and the folder selects the sheet.
		m_LipsSprites = ConstantCustomerEditor.GetSprites(0, socialClass, constitution, gender, false)[idFolder];
	}

	public void IsWalking()
	{
	}

	public void IsNotWalking()
	{
	}

	public void IsNotHit()
	{
		if (m_Animator != null)
			m_Animator.SetBool("hit", false);
	}

	public void IsNotGetHit()
	{
		if (m_Animator != null)
			m_Animator.SetBool("getHit", false);
	}

	public void StopAnim()
	{
		if (m_Animator != null)
			m_Animator.enabled = false;
	}

	public void BendDownFinish()
	{
		if (m_Animator != null)
			m_Animator.SetBool("bendDownFinish", true);
	}

	public void DeactiveTrigger()
	{
		if (m_Animator != null)
		{
			m_Animator.SetBool("trigger", false);
			m_LipsVinnie = false;
		}
	}

	public void ActiveTrigger()
	{
		if (m_Animator != null)
			m_Animator.SetBool("trigger", true);
	}


	public void LoadSprite(Customer customer, ScriptableObjectCustomer scrCus, eSpecialHair speHair = eSpecialHair.NONE)
	{
		for (int i = 0; i < SpritesRef.Length; i++) {
			// An ID of -1 means the part is absent, and its renderer is cleared.
			if (scrCus.m_IdParts[i] != -1) {
				int idspr = scrCus.m_IdParts[i];

				// Each part's sheet stores several frames per ID: lips have 7, eyebrows 2 (normal
				// and angry), part 4 has 2 with +1 when drunk, and part 5 has 3 with +1 when drunk
				// or +2 for JUNKIE; an ID of 2 on part 5 while drunk gives frame 7.
				switch (i) {
					case 0:	idspr = scrCus.m_IdParts[i] * 7; break;
					case 3: idspr = (scrCus.m_IdParts[i] * 2);
							break;
					case 4: idspr = (scrCus.m_IdParts[i] * 2);
							if (customer.Drunk)
							idspr += 1;
							break;
					case 5: idspr = (scrCus.m_IdParts[i] * 3);
							if (customer.Drunk)
							idspr += 1;
							else if(customer.SubSocialClass == Customer.eSubSocialClass.JUNKIE)
							idspr += 2;
							break;
				}

				//This part of code its its only for special days when every customer must wear the same hair, in this case the problem its that
				//, you need another sprite to do it so we changed this sprite from one of that had and change colour to match

				if (i == 7) {
				
					// For a given constitution, gender and folder, listed hair frames are swapped
					// for other frames of the same sheet; unlisted frames stay as they are.
					if (speHair == eSpecialHair.ST_PATRICK) {

						if (scrCus.m_Constitution != Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.MALE)
						{
							if (scrCus.m_IdFolder[i] == 0)
							{
								if (idspr == 38)
									idspr = 52;
								else if (idspr == 39)
									idspr = 53;
								else if (idspr == 10)
									idspr = 54;
								else if (idspr == 3)
									idspr = 55;
							}
						}
						else if (scrCus.m_Constitution != Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.FEMALE)
						{
							if (scrCus.m_IdFolder[i] == 0)
							{
								if (idspr == 12)
									idspr = 9;
								else if (idspr == 13)
									idspr = 16;
								else if (idspr == 20)
									idspr = 21;
								else if (idspr == 10)
									idspr = 29;
							}
						}
						else if (scrCus.m_Constitution == Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.FEMALE)
						{
							if (scrCus.m_IdFolder[i] == 1)
							{
								if (idspr == 17)
									idspr = 21;
								else if (idspr == 10)
									idspr = 22;
							}
						}
						else if (scrCus.m_Constitution == Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.MALE)
						{
							if (scrCus.m_IdFolder[i] == 1)
							{
								if (idspr == 12)
									idspr = 13;
								else if (idspr == 0)
									idspr = 14;
								else if (idspr == 8)
									idspr = 15;
								else if (idspr == 6)
									idspr = 16;
							}
						}

					} else if (speHair == eSpecialHair.CHRISTMASS) {

						if (scrCus.m_Constitution != Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.MALE)
						{
							if (scrCus.m_IdFolder[i] == 0)
							{
								if (idspr == 22)
									idspr = 56;
								else if (idspr == 16)
									idspr = 57;
								else if (idspr == 18)
									idspr = 58;
								else if (idspr == 31)
									idspr = 59;
							}
						}
						else if (scrCus.m_Constitution != Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.FEMALE)
						{
							if (scrCus.m_IdFolder[i] == 0)
							{
								if (idspr == 13)
									idspr = 7;
								else if (idspr == 12)
									idspr = 11;
								else if (idspr == 1)
									idspr = 23;
							}
						}
						else if (scrCus.m_Constitution == Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.FEMALE)
						{
							if (scrCus.m_IdFolder[i] == 1)
							{
								if (idspr == 13)
									idspr = 23;
								else if (idspr == 14)
									idspr = 24;
							}
						}
						else if (scrCus.m_Constitution == Customer.eConstitution.FAT && scrCus.m_Gender == Customer.eGender.MALE)
						{
							if (scrCus.m_IdFolder[i] == 1)
							{
								if (idspr == 12)
									idspr = 17;
								else if (idspr == 4)
									idspr = 18;
								else if (idspr == 6)
									idspr = 19;
							}
						}
					}
				}
				
				Sprite[] sprs = ConstantCustomerEditor.GetSprites(i, scrCus.m_SocialClass, scrCus.m_Constitution, scrCus.m_Gender, false)[scrCus.m_IdFolder[i]];
				SpritesRef[i].sprite = sprs[idspr];

				// The eyebrow pair is stored for EyebrowsAngry and EyebrowsNormal, and the
				// expression is reset to normal, while m_IsFist is left as it was.
				if (i == 3) {
					m_IsEyebrowNormal = true;
					m_EyebrowNormal = sprs[idspr];
					m_EyebrowAngry = sprs[idspr + 1];
				}
			}
			else
				SpritesRef[i].sprite = null;
		}
		
		for (int i = 0; i < SpritesRefDualLeft.Length; i++) {
			if (scrCus.m_IdPartsDual[i] != -1) 
			{
				int idspr = scrCus.m_IdPartsDual[i];
				Sprite[] sprs = ConstantCustomerEditor.GetSprites(i, scrCus.m_SocialClass, scrCus.m_Constitution, scrCus.m_Gender, true)[scrCus.m_IdFolderDual[i]];

				if (i == 3)
				{
					// Hand frames sit in a block of 12: +0 is the left hand, +1 the right, +2 the
					// left fist, +3 the right fist, and further offsets hold held items; hand ID 2
					// gives base 24, so the left fist is 26.
					m_IdHands = idspr * 12;
					if (customer.Armed && customer.IdArmed != 11)
					{
						// An armed left hand shows the weapon frame at offset IdArmed, and
						// clearing its fist and hand sprites keeps HandsToFist from replacing it.
						SpritesRefDualLeft[i].sprite = sprs[m_IdHands + customer.IdArmed];
						m_FistLeft = null;
						m_HandLeft = null;
					}
					else
					{
						SpritesRefDualLeft[i].sprite = sprs[m_IdHands];
						m_FistLeft = sprs[m_IdHands + 2];
						m_HandLeft = sprs[m_IdHands];
					}
					// IdArmed 11 puts frame 11 on the right hand and clears all four fist and hand
					// sprites, while the left renderer keeps its plain hand frame.
					if (customer.Armed && customer.IdArmed == 11)
					{
						SpritesRefDualRight[i].sprite = sprs[m_IdHands + 11];
						m_FistRight = null;
						m_HandRight = null;
						m_FistLeft = null;
						m_HandLeft = null;
					}
					else if (customer.Bag)
					{
						// A bag puts the frame at offset IdBag on the right hand.
						SpritesRefDualRight[i].sprite = sprs[m_IdHands + customer.IdBag];
						m_FistRight = null;
						m_HandRight = null;
					}
					else
					{
						SpritesRefDualRight[i].sprite = sprs[m_IdHands + 1];
						m_FistRight = sprs[m_IdHands + 3];
						m_HandRight = sprs[m_IdHands + 1];
						
					}
				}
				else
				{
					// Other paired parts store the left and right frames next to each other, at
					// 2·ID and 2·ID + 1.
					SpritesRefDualLeft[i].sprite = sprs[idspr * 2];
					SpritesRefDualRight[i].sprite = sprs[idspr * 2 + 1];
				}
			}
			else
				SpritesRefDualRight[i].sprite = null;
		}

		// The combined array is rebuilt so that ChangeColor reaches the renderers that were just
		// loaded.
		m_Sprites = SpritesRef;
		m_Sprites = m_Sprites.Concat(SpritesRefDualLeft).ToArray ();
		m_Sprites = m_Sprites.Concat(SpritesRefDualRight).ToArray ();
	}
	
	public void LoadSpriteInPoliceLineup (int num, ScriptableObjectCustomer scriptable) {
		// The number is only stored here, and this load skips the drunk, junkie, armed, bag and
		// hair variants.
		m_NumGuilty = num;

		for (int i = 0; i < SpritesRef.Length; i++) {
			if (scriptable.m_IdParts[i] != -1) {
				int idspr = scriptable.m_IdParts [i];
				
				switch (i) {
					case 0:	idspr = scriptable.m_IdParts [i] * 7; break;
					case 3: idspr = (scriptable.m_IdParts [i] * 2) ; break;
					case 4: idspr =  (scriptable.m_IdParts [i] * 2); break;
					case 5: idspr = (scriptable.m_IdParts [i] * 3);; break;
				}
				  
				Sprite[] sprs = ConstantCustomerEditor.GetSprites(i, scriptable.m_SocialClass, scriptable.m_Constitution, scriptable.m_Gender, false)[scriptable.m_IdFolder[i]];
				SpritesRef[i].sprite = sprs[idspr];
			}
			else
				SpritesRef[i].sprite = null;
		}

		for (int i = 0; i < SpritesRefDualLeft.Length; i++) {
			if (scriptable.m_IdPartsDual[i] != -1) 
			{
				int idspr = scriptable.m_IdPartsDual [i];
				Sprite[] sprs = ConstantCustomerEditor.GetSprites(i, scriptable.m_SocialClass, scriptable.m_Constitution, scriptable.m_Gender, true)[scriptable.m_IdFolderDual[i]];
				
				if (i == 3)
				{
					m_IdHands = idspr * 12;
					SpritesRefDualLeft[i].sprite = sprs[m_IdHands];
					m_FistLeft = sprs[m_IdHands + 2];
					m_HandLeft = sprs[m_IdHands];
					
					SpritesRefDualRight[i].sprite = sprs[m_IdHands + 1];
					m_FistRight = sprs[m_IdHands + 3];
					m_HandRight = sprs[m_IdHands + 1];
				}
				else
				{
					SpritesRefDualLeft[i].sprite = sprs[idspr * 2];
					SpritesRefDualRight[i].sprite = sprs[idspr * 2 + 1];
				}
			}
			else
				SpritesRefDualRight[i].sprite = null;
		}
		m_Sprites = SpritesRef;
		m_Sprites = m_Sprites.Concat(SpritesRefDualLeft).ToArray ();
		m_Sprites = m_Sprites.Concat(SpritesRefDualRight).ToArray ();
	}

	public void LoadSpriteZombie(ScriptableObjectCustomer scrCus)
	{
		string zombie = "EVENT_ZOMBIE_";
		for (int i = 0; i < SpritesRef.Length; i++) {
			// The names ending in 2, 3, 4 or 7 also lose part 3.
			bool devil = scrCus.name == zombie + "2" ||
						 scrCus.name == zombie + "3" ||
						 scrCus.name == zombie + "4" ||
						 scrCus.name == zombie + "7";
			
			// Parts 4 to 7 are always cleared for this load, and only lips and eyebrows use a
			// frame stride.
			if(scrCus.m_IdParts[i] != -1 && i != 4  && i != 5 && i != 6 && i != 7 && (i != 3 || !devil))
			{
				int idspr = scrCus.m_IdParts[i];
				
				switch (i) {
					case 0:	idspr = scrCus.m_IdParts[i] * 7; break;
					case 3: idspr = (scrCus.m_IdParts[i] * 2); break;
				}
				
				Sprite[] sprs = ConstantCustomerEditor.GetSprites(i, scrCus.m_SocialClass, scrCus.m_Constitution, scrCus.m_Gender, false)[scrCus.m_IdFolder[i]];
				SpritesRef[i].sprite = sprs[idspr];
			}
			else
				SpritesRef[i].sprite = null;
		}
		
		for (int i = 0; i < SpritesRefDualLeft.Length; i++) {
			if (scrCus.m_IdPartsDual[i] != -1) {
				int idspr = scrCus.m_IdPartsDual[i];
				Sprite[] sprs = ConstantCustomerEditor.GetSprites(i, scrCus.m_SocialClass, scrCus.m_Constitution, scrCus.m_Gender, true)[scrCus.m_IdFolderDual[i]];

				if (i == 3)
				{
					// The variant named 4 leaves the hand renderers and dual part 0 untouched, so
					// they keep whatever sprite they showed before.
					if (scrCus.name != zombie + "4")
					{
						m_IdHands = idspr * 12;
						SpritesRefDualLeft[i].sprite = sprs[m_IdHands];
						SpritesRefDualRight[i].sprite = sprs[m_IdHands + 1];
					}
				}
				else
				{
					if (i != 0 || scrCus.name != zombie + "4")
					{
						SpritesRefDualLeft[i].sprite = sprs[idspr * 2];
						SpritesRefDualRight[i].sprite = sprs[idspr * 2 + 1];
					}
				}
			}
			else
				SpritesRefDualRight[i].sprite = null;
		}
		m_Sprites = SpritesRef;
		m_Sprites = m_Sprites.Concat(SpritesRefDualLeft).ToArray ();
		m_Sprites = m_Sprites.Concat(SpritesRefDualRight).ToArray ();
	}

	public void ChangeColor(Color color)
	{
		// The tint reaches every renderer in m_Sprites, single and paired alike.
		for (int i = 0; i < m_Sprites.Length; i++) 
		{
			m_Sprites[i].color = color;
		}
	}

	public void ResetSprites()
	{
		for (int i = 0; i < SpritesRef.Length; i++)
			SpritesRef[i].sprite = null;
		for (int i = 0; i < SpritesRefDualLeft.Length; i++)
			SpritesRefDualLeft[i].sprite = null;
		for (int i = 0; i < SpritesRefDualRight.Length; i++)
			SpritesRefDualRight[i].sprite = null;

		// Reset Angry Eyebrow
		m_EyebrowNormal = null;
		m_EyebrowAngry = null;

		// Reset Hand to Fist
		m_FistLeft = null;
		m_FistRight = null;
		m_HandLeft = null;
		m_HandRight = null;

		// This restores the local positions captured by GetSprites.
		for (int i = 0; i < SpritesRef.Length; i++) {
			SpritesRef[i].transform.localPosition = SpritesRefPos[i];
		}
		for (int i = 0; i < SpritesRefDualLeft.Length; i++) {
			SpritesRefDualLeft[i].transform.localPosition = SpritesRefDualLeftPos[i];
		}
		for (int i = 0; i < SpritesRefDualRight.Length; i++) {
			SpritesRefDualRight[i].transform.localPosition = SpritesRefDualRightPos[i];
		}
	}

	public void ChangeLayer(string layer)
	{
		// The same sorting layer name is applied to every single and paired renderer.
		for (int i = 0; i < SpritesRef.Length; i++)
			SpritesRef[i].sortingLayerName = layer;

		for (int i = 0; i < SpritesRefDualLeft.Length; i++)
			SpritesRefDualLeft[i].sortingLayerName = layer;

		for (int i = 0; i < SpritesRefDualRight.Length; i++)
			SpritesRefDualRight[i].sortingLayerName = layer;
	}
}
