/*
 * Base component whose speak and walk animation changes default to doing nothing.
 */
using UnityEngine;

public abstract class AnimationController : MonoBehaviour
{
    public virtual void ChangeAnimationToSpeak() { }

    public virtual void ChangeAnimationToWalk() { }
}
