/*
 * Base for one-shot event animations. Show activates the object, plays the animator state and
 * starts a countdown from the current state's length. Update hides the object and sets IsDone once
 * the countdown drops below zero.
 */
using UnityEngine;

public class Gameplay_EventAnimBase : MonoBehaviour
{
    protected bool isDone = false;

    [SerializeField] private Animator anim;
    [SerializeField] private string animKey;
    [SerializeField] private bool useUnscaledTime;
    private float timer;

    public bool IsDone
    {
        get
        {
            return isDone;
        }
    }

    public virtual void Show()
    {
        gameObject.SetActiveSelf(true);
        anim.Play(animKey);
        isDone = false;
        timer = anim.GetCurrentAnimatorStateInfo(0).length;
        OnShow();
    }


    protected virtual void OnShow()
    {

    }

    private void Update()
    {
        if (timer < 0)
        {
            gameObject.SetActiveSelf(false);
            isDone = true;
        }

        // Unscaled time keeps the countdown running while Time.timeScale is zero.
        if(useUnscaledTime)
        {
            timer -= Time.unscaledDeltaTime;
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
