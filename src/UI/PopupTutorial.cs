using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one tutorial step over the screen. Tapping the step's target (the focus under the arrow,
/// or anywhere for a step without an arrow) clears the step in the profile (paying its rewards)
/// and raises OnClearTutorialCondition with the step's endingCondition, so the screen below does
/// what the step points at; the popup then closes and OnCompleteTutorial is raised with the step
/// id, which is where a next step is loaded.
/// </summary>
public class PopupTutorial : UIPopup
{
    public static event Action<string> OnClearTutorialCondition;
    public static event Action<string> OnCompleteTutorial;

    [SerializeField] private Text text_mainContent;
    [SerializeField] private Text text_subContent;
    [SerializeField] private GameObject obj_textBox;
    [SerializeField] private GameObject obj_girl;
    /// <summary>
    /// Dark overlay; taps beside the target darken it.
    /// </summary>
    [SerializeField] private Image img_overlay;
    /// <summary>
    /// The tappable focus around the target, holding the arrow; sized by the step's arrowRadius.
    /// </summary>
    [SerializeField] private RectTransform rect_focus;

    private TutorialData step;

    /// <summary>
    /// Loads a step that is not cleared yet and whose mustFinishTutorial step, if any, is cleared.
    /// Otherwise, or with no data for the id, the popup closes and this returns false.
    /// </summary>
    public bool LoadTutorial(string id)
    {
        TutorialData data = DataCenter.Instance.TutorialDatas.Get(id);
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        bool canShow = data != null && pf.CanShowTutorial(id)
            && (string.IsNullOrEmpty(data.mustFinishTutorial) || pf.HasClearTutorial(data.mustFinishTutorial));
        pf.Done();

        if (!canShow)
        {
            Close();
            return false;
        }
        return ForceLoadTutorial(id);
    }

    /// <summary>
    /// Loads a step even when it is cleared already. A dummy step only marks itself cleared.
    /// </summary>
    public bool ForceLoadTutorial(string id)
    {
        step = DataCenter.Instance.TutorialDatas.Get(id);
        if (step == null)
        {
            Close();
            return false;
        }

        // A step loaded after this popup closed (e.g. after a dummy step) shows it again.
        if (!gameObject.activeSelf)
        {
            UISystem.ShowPopup<PopupTutorial>();
        }

        if (step.isDummy)
        {
            Complete(step);
            return true;
        }

        SetMainContent(LocalizationManager.GetLocaleString(step.main_content));
        text_subContent.text = LocalizationManager.GetLocaleString(step.sub_content);
        obj_textBox.SetActiveSelf(step.hasTextDialog);
        obj_textBox.transform.localPosition = step.textBoxPos;
        obj_girl.SetActiveSelf(step.hasGirl);

        rect_focus.gameObject.SetActiveSelf(step.hasArrow);
        rect_focus.localPosition = step.arrowPos;
        rect_focus.sizeDelta = Vector2.one * step.arrowRadius * 2f;

        SetOverlayAlpha(0f);
        return true;
    }

    public void SetMainContent(string text)
    {
        text_mainContent.text = text;
    }

    /// <summary>
    /// Tap on the step's target.
    /// </summary>
    public void OnClick_Target()
    {
        Complete(step, true);
    }

    /// <summary>
    /// Tap beside the target: with no arrow the whole screen is the target; otherwise the overlay
    /// darkens by alphaPerClick, up to maximumAlpha.
    /// </summary>
    public void OnClick_Background()
    {
        if (!step.hasArrow)
        {
            OnClick_Target();
            return;
        }
        SetOverlayAlpha(Mathf.Min(img_overlay.color.a + step.alphaPerClick, step.maximumAlpha));
    }

    private void SetOverlayAlpha(float alpha)
    {
        Color color = img_overlay.color;
        color.a = alpha;
        img_overlay.color = color;
    }

    /// <summary>
    /// Clears the step (ClearTutorial pays its rewards once) before its condition is raised, so
    /// what the condition starts already has the rewards; then closes and raises
    /// OnCompleteTutorial, so a handler may load the next step into this popup.
    /// </summary>
    private void Complete(TutorialData cleared, bool reachCondition = false)
    {
        string id = cleared.codeId;
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        pf.ClearTutorial(id);
        pf.Done();

        if (reachCondition && OnClearTutorialCondition != null)
        {
            OnClearTutorialCondition(cleared.endingCondition);
        }
        Close();
        if (OnCompleteTutorial != null)
        {
            OnCompleteTutorial(id);
        }
    }
}
