using System.Collections;

// A ghost only Warren sees: the VIP's flow, with the ghost shown until the GHOST token of the dialogue
public class SpecialGhost : SpecialVIP
{
    public override IEnumerator OnSelect()
    {
        if (!Selected)
        {
            // Solo Warren ve al fantasma: el token GHOST del dialogo lo deshace (DialogueManager.Ghost)
            CustomerUI customerUI = CameraManager.Instance.customerAloneLeftUI;
            customerUI.CurrentCustomer.gameObject.SetActive(false);
            if (m_Customer.Gender == Customer.eGender.FEMALE)
            {
                customerUI.GhostFemaleNormal.SetActive(true);
            }
            else if (m_Customer.Constitution == Customer.eConstitution.FAT)
            {
                customerUI.GhostMaleFat.SetActive(true);
            }
            else if (m_Customer.Constitution == Customer.eConstitution.SKINNY)
            {
                customerUI.GhostMaleSkinny.SetActive(true);
            }
            else
            {
                customerUI.GhostMaleNormal.SetActive(true);
            }
            CameraManager.Instance.NoisePhantom(true);
            AudioManager.Instance.StartCoroutine(AudioManager.Instance.PlayHeadacheSound());
            CameraManager.Instance.m_PlayerAnimator.SetBool("headache", true);
            CameraManager.Instance.m_PlayerLipsAnimator.SetBool("headache", true);
        }
        yield return m_Customer.StartCoroutine(base.OnSelect());
    }
}
