/*
 * Shows a preview of one match before play. SetData looks up or takes a MatchData, fills in the
 * mode, name, goal requirement and opponent flag, and asks the scene's MapPreview for a map image
 * that arrives later through SetPreviewBattle. Tutorial events are subscribed in OnPreOpen and
 * removed in OnPreClose, so the handlers react only while the popup is open. OnClick_Play checks
 * the profile's energy. At zero or below it offers an energy quick-buy; otherwise it closes this
 * popup and opens the gameplay panel with the stored match.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupPreviewMatch : UIPopup
{
    [SerializeField]
    private TextMeshProUGUI text_gameMode;
    [SerializeField]
    private Image img_oppFlag;
    [SerializeField]
    private Image img_previewMatch;
    [SerializeField]
    private ScrollRect rect_previewMatch;
    [SerializeField]
    private TextMeshProUGUI text_matchName;
    [SerializeField]
    private TextMeshProUGUI text_scoreRequire;
    [SerializeField]
    private float inventoryItemDist;
    /// <summary>
    /// Set by SetData and read by OnClick_Play; it stays null until SetData has run.
    /// </summary>
    private MatchData matchData;

    protected override void OnInit()
    {
        
    }
    /// <summary>
    /// When the tutorial clears its "start_game" condition, play is pressed on the player's behalf,
    /// and the energy check still applies.
    /// </summary>
    private void PopupTutorial_OnClearTutorialCondition(string obj)
    {
        if (obj.Equals("start_game"))
        {
            OnClick_Play();
        }
    }

    /// <summary>
    /// Chains the tutorial: finishing step 1.3 while this popup is open loads step 1.4.
    /// </summary>
    private void PopupTutorial_OnCompleteTutorial(string obj)
    {
        if (obj.Equals("tutorial_1.3"))
        {
            UISystem.ShowPopup<PopupTutorial>().LoadTutorial("tutorial_1.4");
        }
    }

    public override void OnPreClose()
    {
        PopupTutorial.OnCompleteTutorial -= PopupTutorial_OnCompleteTutorial;
        PopupTutorial.OnClearTutorialCondition -= PopupTutorial_OnClearTutorialCondition;
    }

    public override void OnPreOpen()
    {
        PopupTutorial.OnCompleteTutorial += PopupTutorial_OnCompleteTutorial;
        PopupTutorial.OnClearTutorialCondition += PopupTutorial_OnClearTutorialCondition;
    }

	/// <summary>
	/// Builds an id-to-value map of the profile's items; Dictionary.Add throws if two items share
	/// an id.
	/// </summary>
	private void SetInventoryItem () {
		Profile profile = Testing.GetProfile ();
		System.Collections.Generic.Dictionary<string, int> results = new System.Collections.Generic.Dictionary<string, int> ();
		for (int i = 0; i < profile.items.Count; i++) {
			results.Add (profile.items[i].id, profile.items[i].value);
		}
	}

    public void SetGameMode(GameplayMode mode)
    {
        // Any mode other than ADVENTURE is labelled Time Attack.
        text_gameMode.text = mode == GameplayMode.ADVENTURE ? "Challenge" : "Time Attack";
    }

    public void SetOpponentFlag(Sprite flag)
    {
        img_oppFlag.sprite = flag;
    }

    public void SetMatchName(string matchName)
    {
        text_matchName.text = matchName;
    }

    public void SetScoreRequire(int scoreRequire)
    {
        text_scoreRequire.text = string.Format("Require {0} goal(s)", scoreRequire);
    }

    public void SetData(int internalId)
    {
        var dataMng = DataCenter.Instance.MatchDatas;
        var matchData = dataMng.Get(internalId);
        SetData(matchData);
    }

    /// <summary>
    /// The map preview works through a callback: the sprite is applied whenever MapPreview invokes
    /// it. FindObjectOfType returns the first active MapPreview in the scene.
    /// </summary>
    public void SetData(MatchData matchData)
    {
        this.matchData = matchData;
        SetGameMode(matchData.mode);
        SetMatchName(matchData.matchName);
        SetScoreRequire(matchData.baseScore);
        SetOpponentFlag(DataCenter.Instance.FlagDatas.GetEnemyFlag(matchData.enemyId, true));
        FindObjectOfType<MapPreview>().PreviewMap(matchData, x => SetPreviewBattle(x));
        SetInventoryItem ();
    }

    public void SetPreviewBattle(Sprite spr)
    {
        img_previewMatch.sprite = spr;
        // Centres the scroll view vertically on the new image; in normalized position 0 is the
        // bottom and 1 is the top.
        rect_previewMatch.verticalNormalizedPosition = 0.5f;
    }

    public void OnClick_Play() {
        var profile = Testing.GetProfile ();
		// Zero or negative energy blocks play, and the dialog's action opens the quick-buy popup
		// on the energy collection.
		if (profile.energy <= 0) {
            UISystem.ShowPopup<PopupOptions>().ShowDialog(LocalizationManager.GetLocaleString("not_enough_ene"), LocalizationManager.GetLocaleString("pls_wait_ene"), ()=>
            {
                UISystem.ShowPopup<PopupQuickBuy>().ShowQuickBuy(QuickBuyOption.Energy);
            });
			return;
		}
		// matchData is still readable after Close because it is a field of this object.
		this.Close ();
		var panelGame = UISystem.OpenPanel<PanelGameplay>();
        panelGame.SetMatchData(matchData);
	}
}
