/*
 * Fires the changeTurn trigger on this object's Animator when PlayCardBoardAnim is called.
 */
using UnityEngine;

public class CardBoardAnim : MonoBehaviour
{
    Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void PlayCardBoardAnim()
    {
        // Relies on Start having already cached the Animator.
        animator.SetTrigger("changeTurn");
    }
}
