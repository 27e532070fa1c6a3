/*
 * Drives the player's Animator bools. Each FinishAnimation method resets one named flag to false.
 * The speak and walk overrides do nothing for the player.
 */
using UnityEngine;

public class PlayerAnimationController : AnimationController
{
    /// <summary>
    /// Assigned in Start, so the FinishAnimation methods fail if called before Start runs.
    /// </summary>
    private Animator m_Animator;

	void Start ()
    {
        m_Animator = GetComponent<Animator>();
    }

    public void FinishAnimationHit()
    {
        m_Animator.SetBool("hit", false);
    }

    public void FinishAnimationHeadache()
    {
        m_Animator.SetBool("headache", false);
    }

    public void FinishAnimationEarphone()
    {
        m_Animator.SetBool("earphone", false);
    }

    public void FinishAnimationGetHitLow()
    {
        m_Animator.SetBool("getHitLow", false);
    }

    public void FinishAnimationGetHitStrong()
    {
        m_Animator.SetBool("getHitStrong", false);
    }

    public override void ChangeAnimationToSpeak()
    {

    }

    public override void ChangeAnimationToWalk()
    {

    }
}
