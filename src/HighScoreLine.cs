/*
 * When a collider tagged "Car" enters this object's 2D trigger, it fires the "NewBest" trigger on
 * the assigned animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreLine : MonoBehaviour
{
    [SerializeField]
    private Animator highscoreAnimator;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Car"))
        {
            StartAnimation();
        }
    }

    private void StartAnimation()
    {
        highscoreAnimator.SetTrigger("NewBest");
    }
}
