/*
 * Base for paper documents that slide between the customer side and the player. Fade moves a
 * document on an accelerate, cruise, decelerate path while scaling it, and toggles its parts
 * through the overridable ActiveElements. It reports completion through m_FinishFade and the
 * clipboard's m_FinishDocumentsClipboard. RestartPosition hides a document and snaps it back to
 * the customer side. Bribery and DNI get extra parts toggled by type checks inside Fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class DocumentClipboard : MonoBehaviour
{
	private const float MIN_DISTANCE_MOVE = 1f;
	private const float SPEED_FADE = 20f;
	private const float DIST_A = 0.1f;
	private const float TIME_FADE = 0.35f;
	private const float TIME_FADE_BRIBERI = 0.7f; // Used for the send $ fade
	private const float SCALE_MAX = 1.4f;
	private const float SCALE_MIN = 0.7f;

	#region PUBLIC

	public MouseOver m_MouseOverPhoto;
	public MouseOver m_MouseOverData;
	public MouseOver m_MouseOverBribery;
	public Image m_Image;
	public Image m_Image2;

	public bool MouseOverPhoto { get { return m_MouseOverPhoto.m_CursorIsOver; } }
	public bool MouseOverData { get { return m_MouseOverData.m_CursorIsOver; } }
	public bool MouseOverBribery { get { return m_MouseOverBribery.m_CursorIsOver; } }
	/// <summary>
	/// m_RectTrans is set only through this property, and Fade scales it every frame, so it must be
	/// assigned before Fade runs.
	/// </summary>
	public RectTransform RectTrans { get { return m_RectTrans; } set { m_RectTrans = value; } }

	// Documents
	public Vector2 m_PosIni;
	/// <summary>
	/// m_PosIni is the spot in front of the player and m_PositionDocumentCustomer the spot on the
	/// customer side. Fade expects the player spot to have the smaller x.
	/// </summary>
	public Vector2 m_PositionDocumentCustomer;
	public Clipboard m_Clipboard;
	public bool m_IsShowed;
	public bool m_IsCorrect;
	public bool m_IsPersistent;
	public bool m_CursorIsOver;
	public bool m_FinishFade = true;
	public bool m_ToPlayer = true;

	#endregion

	private RectTransform m_RectTrans;




	#region MonoBehaviour Methods

	public void OnMouseEnter()
	{
		this.m_CursorIsOver = true;
	}

	public void OnMouseExit()
	{
		this.m_CursorIsOver = false;
	}

	#endregion




	#region API

	public virtual IEnumerator RestartPosition()
	{
		this.ActiveElements(false);
		if (m_Image != null) {
			this.m_Image.enabled = false;
		}
		if (m_Image2 != null) {
			this.m_Image2.enabled = false;
		}
		this.GetComponent<RectTransform>().anchoredPosition = this.m_PositionDocumentCustomer;

		yield return null;
	}

	public virtual void ActiveElements(bool active)
	{
		
	}

	/// <summary>
	/// Moves the document to m_PosIni when toPlayer is set, otherwise back to the customer side.
	/// slow doubles the duration to 0.7 s, and sendMoney keeps the document's own elements hidden
	/// while it travels.
	/// </summary>
	public IEnumerator Fade(bool toPlayer = false, bool slow = false, bool sendMoney = false)
	{
		this.m_FinishFade = false;

		if (toPlayer) {
			this.m_IsShowed = true;

			if (sendMoney) {
				this.ActiveElements(false);
			} else {
				this.ActiveElements(true);
			}

			if (m_Image != null) {
				this.m_Image.enabled = true;
				if (m_Image2 != null) {
					this.m_Image2.enabled = true;
				}
			}
		}

		Vector2 positionAux = this.GetComponent<RectTransform>().anchoredPosition;
		Vector2 posFinal = toPlayer ? this.m_PosIni : this.m_PositionDocumentCustomer;
		Vector2 initialDistance = posFinal - positionAux;
		// Only the x sign is normalised, so distanceTotal.x is positive; the direction is applied
		// later from toPlayer alone.
		Vector2 distanceTotal = initialDistance.x > 0 ? initialDistance : initialDistance * -1;

		float timeFade = slow ? TIME_FADE_BRIBERI : TIME_FADE;
		// Worked numbers: distB = 0.45, timeA = 0.1 / 1.9 ≈ 0.053 and timeB ≈ 0.474. With a
		// 100-unit x gap and 0.35 s, speedMax.x ≈ 0.1 × 100 / (0.053 × 0.35) ≈ 543 units per
		// second.
		float distB = (1f - (slow ? 0.1f : DIST_A)) / 2f;
		float timeA = DIST_A / (DIST_A + 4f * distB);
		float timeB = (1f - timeA) / 2f;

		// Calculate the Vx and Vy for Vmax
		Vector2 speedMax = Vector2.zero;
		speedMax.x = DIST_A * distanceTotal.x / (timeA * timeFade);
		speedMax.y = DIST_A * distanceTotal.y / (timeA * timeFade);

		// Set the collider on true of the bribery object
		if (toPlayer) {
			if (this is Bribery) {
				if (((Bribery)this).m_Collider != null && ! slow) {
					((Bribery)this).m_Collider.enabled = true;
				}
				if (((Bribery)this).m_FramePhoto != null) {
					((Bribery)this).m_FramePhoto.gameObject.SetActive(true);
				} 

				if (! sendMoney) {
					if (((Bribery)this).PadImg1 != null) {
					((Bribery)this).PadImg1.enabled = true;
					}
					
						if (((Bribery)this).PadImg2 != null) {
						((Bribery)this).PadImg2.enabled = true;
					}
				}
			}

			if (this is DNI) {
				((DNI)this).m_ImageFakeId.gameObject.SetActive(true);
			}
		}

		bool done = false;
		float time = 0f;
		while (! done) {
			// if any document stop the Fade process, stop this coroutine
			if (this.m_Clipboard.m_FinishFade) {
				base.StartCoroutine(this.RestartPosition());
				base.StopCoroutine("Fade");
			}

			time += Time.deltaTime;

			positionAux = this.GetComponent<RectTransform>().anchoredPosition;

			Vector2 distance = posFinal - positionAux;
			float distanceAcross = distance.x > 0 ? distance.x : distance.x * -1;


			// auxDist is the fraction of the x gap already covered. Below 0.45 the speed ramps up
			// with time, up to 0.55 it holds speedMax, and beyond that it ramps down.
			float auxDist = (distanceTotal.x - distanceAcross) / distanceTotal.x;
			float timeNormal = 0;
			Vector2 speedAux = Vector2.zero;
			if (auxDist < distB) {
				timeNormal = time / (timeB * timeFade);
				speedAux.x = speedMax.x * timeNormal;
				speedAux.y = speedMax.y * timeNormal;
			} else if (auxDist < 1f - distB) {
				speedAux.x = speedMax.x;
				speedAux.y = speedMax.y;
			} else {
				timeNormal = (1f - (time / timeFade)) / timeB;
				speedAux.x = speedMax.x * timeNormal;
				speedAux.y = speedMax.y * timeNormal;
			}

			speedAux.x = speedAux.x * (toPlayer ? -1f : 1f);
			speedAux.y = speedAux.y * (toPlayer ? -1f : 1f);

			Vector2 posAux = positionAux;
			posAux.x += speedAux.x * Time.deltaTime;
			posAux.y += speedAux.y * Time.deltaTime;

			// Scale change
			float scale = 1.2f;
			float scaleIni = toPlayer ? SCALE_MIN : 1.2f;
			float scaleFin = toPlayer ? 1.2f : SCALE_MIN;
			// Scale runs from scaleIni to 1.4 over the first half and reaches scaleFin when time
			// equals the duration. Toward the player that is 0.7, then 1.4, then 1.2.
			if (time < timeFade / 2f) { // First half
				timeNormal = time / (timeFade / 2f);
				scale = timeNormal * (SCALE_MAX - scaleIni) + scaleIni;
			} else { // Second half
				timeNormal = (timeFade - time) / time;
				scale = scaleFin + (SCALE_MAX - scaleFin) * timeNormal;
			}

			this.m_RectTrans.localScale = new Vector3(scale, scale, scale);
	
			// Ends when the duration is used up or the next step would pass the target x, and
			// snaps exactly onto posFinal.
			if (time > timeFade || (toPlayer && posAux.x < posFinal.x) || (!toPlayer && posAux.x > posFinal.x)) {
				posAux = posFinal;
				done = true;
			}

			this.GetComponent<RectTransform>().anchoredPosition = posAux;

			yield return null;
		}

		// If the document don't is to the player, desactive it
		if (! toPlayer) {
			// Leaving the player hides the document and, for Bribery and DNI, their extra parts.
			this.m_IsShowed = false;

			this.ActiveElements(false);
			if (m_Image != null) {
				this.m_Image.enabled = false;
			}
			if (m_Image2 != null) {
				this.m_Image2.enabled = false;
			}

			if (this is Bribery) {
				if (((Bribery)this).m_Collider != null) {
					((Bribery)this).m_Collider.enabled = false;
				}
				if (((Bribery)this).m_FramePhoto != null) {
					((Bribery)this).m_FramePhoto.gameObject.SetActive(false);
				}

				if (((Bribery)this).PadImg1 != null) {
					((Bribery)this).PadImg1.enabled = false;
				}
				if (((Bribery)this).PadImg2 != null) {
					((Bribery)this).PadImg2.enabled = false;
				}
			}

			if (this is DNI) {
				((DNI)this).m_ImageFakeId.gameObject.SetActive(false);
			}
		}

		this.m_FinishFade = true;

		// The clipboard flag stays true only if every listed document has finished; with an empty
		// list it is left unchanged.
		for (int i = 0; i < this.m_Clipboard.m_Documents.Count; ++i) {
			this.m_Clipboard.m_FinishDocumentsClipboard = true;
			if (! this.m_Clipboard.m_Documents[i].m_FinishFade) {
				this.m_Clipboard.m_FinishDocumentsClipboard = false;
				break;
			}
		}
	}

	#endregion
}
