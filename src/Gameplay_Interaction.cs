using UnityEngine;

/// <summary>
/// Player input in a match: a tap on the play field makes the teammate holding the ball shoot.
/// </summary>
public class Gameplay_Interaction : MonoBehaviour
{
    /// <summary>
    /// False while the game is paused or an effect plays; taps are ignored then.
    /// </summary>
    public bool enable;

    private Gameplay_Ball ball;

    #region Member Functions

    /// <summary>
    /// Hands a match its ball; teammates still holding a ball of a match that was left drop it.
    /// </summary>
    public void SetBall(Gameplay_Ball ball)
    {
        this.ball = ball;
        // Hidden ones too: the penalty's shooter waits hidden until a penalty phase.
        Gameplay_Teammate[] teammates = FindObjectOfType<Gameplay>().GetComponentsInChildren<Gameplay_Teammate>(true);
        for (int i = 0; i < teammates.Length; i++)
        {
            teammates[i].ClearBall();
        }
    }

    public void StartGame()
    {
        enable = true;
    }

    /// <summary>
    /// The round's ball goes to the active first teammate.
    /// </summary>
    public void StartNewRound()
    {
        Gameplay_FirstTeammate teammate = FindObjectOfType<Gameplay_FirstTeammate>();
        teammate.Bounce(ball);
    }

    public void Shoot()
    {
        Gameplay_Teammate holder = GetBallHolder();
        if (holder != null)
        {
            holder.Shoot();
        }
    }

    public void RemoveBallIfExist()
    {
        Gameplay_Teammate holder = GetBallHolder();
        if (holder != null)
        {
            holder.RemoveBallAndDeactive();
        }
    }

    private Gameplay_Teammate GetBallHolder()
    {
        Gameplay_Teammate[] teammates = FindObjectsOfType<Gameplay_Teammate>();
        for (int i = 0; i < teammates.Length; i++)
        {
            if (teammates[i].HasBall())
            {
                return teammates[i];
            }
        }
        return null;
    }

    #endregion

    private void Update()
    {
        if (enable && Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
    }
}
