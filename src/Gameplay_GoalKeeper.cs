/*
 * An enemy goalkeeper with three forms: normal, electric and sheep. Each form has its own object
 * and animator, and the inherited anim field points at the active form's animator. Base animation
 * triggers fire only while animEnable is set, but the mover is still stopped or started. While the
 * goalkeeper is electric and not a sheep, a ball that bounces on it is removed and the round ends
 * with false after a 1 delay.
 */
using UnityEngine;

public class Gameplay_GoalKeeper : Gameplay_Enemy, BallInteraction
{
    [SerializeField] Gameplay_Attribute_Move mover;
    [SerializeField] Gameplay_Attribute_Electric electricAtt;

    [SerializeField] GameObject normalObj;
    [SerializeField] GameObject sheepObj;
    [SerializeField] GameObject electricObj;

    [SerializeField] Animator normalAnim;
    [SerializeField] Animator sheepAnim;
    [SerializeField] Animator electricAnim;

    [SerializeField] bool animEnable = false;

    bool disableAll = false;

    /// <summary>
    /// disableAll is set by TurnToSheep and blocks the electric reaction. The reaction also needs
    /// electricAtt to be assigned and isElectric to be true.
    /// </summary>
    public override void Bounce(Gameplay_Ball ball)
    {
        if(animEnable) base.Bounce(ball);
        if(!disableAll)
        {
            if (electricAtt != null)
            {
                if (electricAtt.isElectric)
                {
                    mover.SetEnable(false);
                    SoundManager.Instance.PlaySFXCustom("tieng_dien_giat");
                    // The explosion effect spawns only when animEnable is off.
                    if (!animEnable) FindObjectOfType<GameplayEffects>().SpawnEffect("ball_elec_explode", ball.transform.position);
                    var gameplay = FindObjectOfType<Gameplay>();
                    gameplay.RemoveBall(ball);
                    gameplay.ModifyWaitBall(-1);
                    gameplay.EndRound(false, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Sends freeze to all three animators without changing animEnable.
    /// </summary>
    public void PlayAnim_Freeze()
    {
        normalAnim.SetTrigger("freeze");
        electricAnim.SetTrigger("freeze");
        sheepAnim.SetTrigger("freeze");
    }

    public override void PlayAnim_Happy()
    {
        if(animEnable) base.PlayAnim_Happy();
        mover.SetEnable(false);
    }

    public override void PlayAnim_Idle()
    {
        if(animEnable) base.PlayAnim_Idle();
        mover.SetEnable(true);
    }

    public override void PlayAnim_Sad()
    {
        if(animEnable) base.PlayAnim_Sad();
        mover.SetEnable(false);
    }

    /// <summary>
    /// anim points at the sheep animator, so later base triggers go to it.
    /// </summary>
    public void TurnToSheep()
    {
        disableAll = true;
        normalObj.SetActiveSelf(false);
        electricObj.SetActiveSelf(false);
        sheepObj.SetActiveSelf(true);
        anim = sheepAnim;
    }

    /// <summary>
    /// Reads isElectric to choose between the electric and normal forms, and always hides the
    /// sheep.
    /// </summary>
    public void TurnToNormal()
    {
        disableAll = false;
        if (!electricAtt.isElectric)
        {
            normalObj.SetActiveSelf(true);
            electricObj.SetActiveSelf(false);
            anim = normalAnim;
        }
        else
        {
            electricObj.SetActiveSelf(true);
            normalObj.SetActiveSelf(false);
            anim = electricAnim;
        }
        sheepObj.SetActiveSelf(false);
    }

    /// <summary>
    /// base.OnInit adjusts the z of whichever animator anim holds at this moment, which is before
    /// TurnToNormal picks the form.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        animEnable = true; // enable anim
        TurnToNormal();
    }

	/// <summary>
	/// The colour and fill go to the shared materials, so every renderer that uses those materials
	/// changes as well.
	/// </summary>
	public void SetColor(Color color, float fillAmount = 0f)
	{
        SetColor(sheepAnim.GetComponent<MeshRenderer>(), color, fillAmount);
        SetColor(normalAnim.GetComponent<MeshRenderer>(), color, fillAmount);
        SetColor(electricAnim.GetComponent<MeshRenderer>(), color, fillAmount);
    }

	void SetColor(MeshRenderer mr, Color color, float fillAmount)
	{
		if (mr != null)
		{
			for (int i = 0; i < mr.sharedMaterials.Length; i++)
			{
				mr.sharedMaterials[i]. SetColor("_FillColor", color);
				mr.sharedMaterials[i].SetFloat("_FillPhase", fillAmount);
			}
		}
	}

	/// <summary>
	/// Drives all three animators whichever form is active: freeze when disabling, idle when
	/// enabling.
	/// </summary>
	public void SetAnimEnable(bool enable)
	{
		animEnable = enable;
		if(!enable)
		{
			normalAnim.SetTrigger("freeze");
			sheepAnim.SetTrigger("freeze");
			electricAnim.SetTrigger("freeze");
		}
		else
		{
			normalAnim.SetTrigger("idle");
			sheepAnim.SetTrigger("idle");
			electricAnim.SetTrigger("idle");
		}
	}
}
