/*
 * Lets the player pick a language from the supported locales. OnInit builds one selectable cell
 * per locale in a three-column grid inside the scroll content and sizes the content to fit.
 * SetCurrentSelected marks the starting choice, and taps that reach OnClick move the highlight.
 * Apply closes the popup and passes the chosen locale code to the callback. The choice lives in
 * currentSelected, which each cell reaches through its root reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupLanguageSelection : UIPopup
{
    [SerializeField] private GameObject obj_uiElement;
    [SerializeField] private RectTransform contentRect;
    [SerializeField] UnityEngine.UI.ScrollRect scrollRect;
    [SerializeField] Vector2 dist;

    public Action<string> OnSelectLanguage;

    private PopupLanguageSelection_UISelect[] uiSelections;
    private PopupLanguageSelection_UISelect currentSelected;

    protected override void OnInit()
    {
        Vector3 pos = Vector3.zero;
        var countries = LocalizationManager.Localization.localeUnitManager.supportedCountries;
        // Integer division makes 7 locales give 7/3+1 = 3 rows, and 6 locales also give 3, one
        // more than the two rows their cells need.
        int rows = countries.Count/3 + 1;
        // The content height is (rows + 0.25) * dist.y, so 3 rows with a dist.y of 100 give 325.
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, (rows+0.25f) * dist.y);
        uiSelections = new PopupLanguageSelection_UISelect[countries.Count];
        for (int i =0;i<countries.Count;i++)
        {
            var _locale = countries[i];
            var uiSelect = GetInstance();

            uiSelect.SetId(_locale.code);
            uiSelect.SetContent(_locale.name);
            int col = i % 3;
            int row = i / 3;
            // Columns sit at -dist.x, 0 and +dist.x. Row r is placed at -(r+0.6)*dist.y, so index
            // 4 lands at (0, -1.6*dist.y).
            pos.x = (col - 1) * dist.x;
            pos.y = -(row + 0.6f) * dist.y;
            uiSelect.transform.localPosition = pos;
            uiSelections[i] = uiSelect;

        }
        scrollRect.verticalNormalizedPosition = 1;
    }

    [ContextMenu("Test la")]
    void Test()
    {
        OnInit();
        SetCurrentSelected(string.Empty);
    }

    public void SetCurrentSelected(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            // The code is lowered before the case-sensitive Equals, so a cell matches only if its
            // stored id is also lower case.
            code = code.ToLower();
            for (int i = 0; i < uiSelections.Length; i++)
            {
                // If no id matches, every cell ends up unselected while currentSelected keeps its
                // previous value.
                if (uiSelections[i].Id.Equals(code))
                {
                    uiSelections[i].SetSelected(true);
                    currentSelected = uiSelections[i];
                }
                else
                {
                    uiSelections[i].SetSelected(false);
                }
            }
        }
        else
        {
            
            // An empty or null code falls back to the first locale, which requires OnInit to have
            // built at least one cell.
            uiSelections[0].SetSelected(true);
            currentSelected = uiSelections[0];

            for (int i = 1; i < uiSelections.Length; i++)
            {
                uiSelections[i].SetSelected(false);
            }
        }
        
    }

    private PopupLanguageSelection_UISelect GetInstance()
    {
        GameObject obj = Instantiate(obj_uiElement, contentRect);
        obj.SetActiveSelf(true);
        return obj.GetComponent<PopupLanguageSelection_UISelect>();
    }

    public void OnClick(PopupLanguageSelection_UISelect uiElement)
    {
        // Tapping the cell that is already selected, or passing null, changes nothing.
        if (currentSelected != uiElement && uiElement != null)
        {
            if (currentSelected != null)
            {
                currentSelected.SetSelected(false);
            }
            currentSelected = uiElement;
            uiElement.SetSelected(true);
        }
    }

    public void SetCallback(Action<string> OnSelectLanguage)
    {
        this.OnSelectLanguage = OnSelectLanguage;
    }

    public void Apply()
    {
        // The popup closes first and then reports. currentSelected must be set by then, for
        // example through SetCurrentSelected.
        Close();
        if(OnSelectLanguage != null)
        {
            OnSelectLanguage(currentSelected.Id);
        }
    }
}
