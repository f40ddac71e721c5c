using UnityEngine;

/// <summary>
/// What Gameplay shows on the match screen.
/// </summary>
public interface IGameplayUI
{
    void ShowMyFlag(Sprite flag);
    void ShowOppFlag(Sprite flag);
    void ShowMode(GameplayMode mode);
    void ShowBallLeft(int ballLeft, int ballTotal);
    void ShowTimer(int timeLeft, int timeTotal);
    void ShowScore(int myScore, int oppScore);
    void SetTutorialMode(bool tutorial);
    void ShowItems(bool show);
    void RefreshItemGraphics();
}
