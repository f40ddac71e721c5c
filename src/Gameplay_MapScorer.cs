/*
 * Writes the ball score and the shot count as plain integers into two UI Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gameplay_MapScorer : MonoBehaviour
{
	public Text text_ballScore;
	public Text text_ballShot;

	public void SetBallScore(int score)
	{
		text_ballScore.text = score.ToString();
	}

	public void SetBallShot(int shot)
	{
		text_ballShot.text = shot.ToString();
	}
}
