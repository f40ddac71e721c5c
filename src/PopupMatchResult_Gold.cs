/*
 * Animates one flying coin on the result screen. After an optional delay, during which its
 * animator and image are off, it fires its animation trigger, waits for the clip's length and
 * deactivates itself. PlaySFX plays the coin sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupMatchResult_Gold : MonoBehaviour
{
    [SerializeField] Animator anim;
    [SerializeField] string key;
    [SerializeField] Image img;

    public void PlayAnim(float delayTime)
    {
        StartCoroutine(RunAnim(delayTime));
    }

    private IEnumerator RunAnim(float delayTime)
    {
        if (delayTime > 0)
        {
            // The coin stays hidden and frozen during its stagger delay, so it does not appear
            // before its turn.
            anim.enabled = false;
            img.enabled = false;
            yield return new WaitForSecondsRealtime(delayTime);
            anim.enabled = true;
            img.enabled = true;
        }
        anim.SetTrigger(key);
        yield return null;
        // The length is read one frame after the trigger, so it belongs to the newly entered
        // state; the frame already waited is subtracted.
        float t = anim.GetCurrentAnimatorStateInfo(0).length - Time.unscaledDeltaTime;
        yield return new WaitForSecondsRealtime(t);        
        this.gameObject.SetActiveSelf(false);
    }

    public void PlaySFX()
    {
        SoundManager.Instance.PlaySFXCustom("tieng_gold");
    }
}
