/*
 * Tutorial step asset: main and sub text, arrow and text box placement, display switches, the
 * condition that ends the step, a tutorial that must be finished, alpha limits (0.75 maximum, 0.1
 * per click by default) and id/value rewards.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Tutorial/Tutorial Data")]
public class TutorialData : Data
{
    [TextArea] public string main_content;
    [TextArea] public string sub_content;
    public bool hasArrow;
    public bool hasTextDialog = true;
    public float arrowRadius;
    public bool hasGirl;
    public bool isDummy;
    public Vector3 arrowPos;
    public Vector3 textBoxPos;
    public string endingCondition;
    public string mustFinishTutorial;
    public float maximumAlpha = 0.75f;
    public float alphaPerClick = 0.1f;
    public Reward[] rewards;

    [System.Serializable]
    public class Reward
    {
        public string id;
        public int value;
    }
}
