/*
 * One match row in the level list. The setters fill in the name, flags, gold reward, score and
 * background, and SetMatchState decides which parts show for locked, unlocked and passed matches.
 * Play opens the match preview for the internal id stored by SetMatchData.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectLevel_MatchInfo : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI text_matchName;
    [SerializeField]
    private Image img_myFlag;
    [SerializeField]
    private Image img_oppFlag;
    [SerializeField]
    private Button btn_beginMatch;
    [SerializeField]
    private GameObject obj_star;
    [SerializeField]
    private TextMeshProUGUI text_score;
    [SerializeField]
    private GameObject obj_gold;
    [SerializeField]
    private GameObject obj_vs;
    [SerializeField]
    private GameObject obj_lock;

    [SerializeField]
    private TextMeshProUGUI text_goldReward;

    [SerializeField]
    private Sprite[] bgs;
    [SerializeField]
    private Image img_bg;

    private int matchInternalId;

    /// <summary>
    /// Locked rows show only the lock, with the button disabled. Unlocked rows show gold and the vs
    /// marker. Passed rows show gold, the star and the score.
    /// </summary>
    public void SetMatchState(MatchState state) {
        btn_beginMatch.interactable = (state != MatchState.LOCKED);
        obj_star.SetActive(state == MatchState.PASSED);
        obj_gold.SetActive(state != MatchState.LOCKED);
        obj_vs.SetActive(state == MatchState.UNLOCKED);
        obj_lock.SetActive(state == MatchState.LOCKED);
        text_score.gameObject.SetActive(state == MatchState.PASSED);
    }

    public void SetFlag(Sprite myFlag, Sprite oppFlag) {
        img_myFlag.sprite = myFlag;
        img_oppFlag.sprite = oppFlag;
    }

    public void SetMyFlag(Sprite myFlag) {
        img_myFlag.sprite = myFlag;
    }

    /// <summary>
    /// Formats as "3 - 2"; the level list passes the player's score first and the match's baseScore
    /// second.
    /// </summary>
    public void SetScore(int myScore, int oppScore) {
        text_score.text = string.Format("{0} - {1}", myScore, oppScore);
    }

    public void SetOppFlag(Sprite oppFlag) {
        img_oppFlag.sprite = oppFlag;
    }

    public void SetMatchName(string name) {
        text_matchName.text = name;
    }

    public void SetMatchData(int matchInternalId) {
        this.matchInternalId = matchInternalId;
    }


    public void SetGoldReward(int goldReward) {
        text_goldReward.text = goldReward.ToString();
    }

    public void SetDifficulty(int diff)
    {
        // diff indexes bgs directly, so it must lie between 0 and bgs.Length - 1.
        img_bg.sprite = bgs[diff];
    }

    /// <summary>
    /// Uses the id from SetMatchData, which stays 0 if that was never called.
    /// </summary>
    public void Play() {
        UISystem.ShowPopup<PopupPreviewMatch>().SetData(matchInternalId);
    }


}
