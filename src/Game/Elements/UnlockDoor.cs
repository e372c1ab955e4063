/*
 * Gameplay execution that unlocks a door by clearing the _isLocked bool and firing the _unlock
 * trigger on the nearest Animator on the container or its parents.
 */
using NEON.Framework.GamePlay;

namespace NEON.Game.Elements
{
    public class UnlockDoor : GameplayExecution
    {

        public override void Execute(UnityEngine.Component container, GameplayEffect effect)
        {
            var animator = container.GetComponentInParent<UnityEngine.Animator>();
            animator.SetBool("_isLocked", false);
            animator.SetTrigger("_unlock");
        }
    }
}
