using UnityEngine;

// Deactivate collected ruby after duration of its animation
public class RubyCollectAnimation : StateMachineBehaviour
{
    /// <summary>
    /// Needs a RubyItem on the animator's object. Runs when the collect state is left.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<RubyItem>().Deactivate();
    }
}
