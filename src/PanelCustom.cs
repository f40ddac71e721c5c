/*
 * Lets the player edit a team name and choose a flag from a paged grid of premade flags, then
 * writes both back to the profile. On open, LoadCustom fills the name field and preview from the
 * profile and jumps to the page that holds the current flag. LoadPage fills the fixed set of flag
 * cells for one page and sets the paging buttons. Each cell calls OnSelect through the reference
 * given in OnInit, which updates the chosen flag and the preview. Nothing reaches the profile
 * until ApplyChanges runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCustom : UIPanel {
    [SerializeField] InputField input_teamname;
    [SerializeField] Image img_logo_preview;
    [SerializeField] Button btn_next;
    [SerializeField] Button btn_previous;

    [SerializeField] GameObject root_flag;
    [SerializeField] PanelCustom_FlagUI[] flagUIs;

    /// <summary>
    /// Flag id chosen in this panel; it is copied to the profile only by ApplyChanges.
    /// </summary>
    string currentSelectedFlagCode;
    int currentPage = 0;

    protected override void OnInit()
    {
        for (int i = 0; i < flagUIs.Length; i++)
        {
            flagUIs[i].SetRoot(this);
        }
    }

    public override void OnPreOpen()
    {
        LoadCustom(Testing.GetProfile());
    }

    public void LoadCustom(Profile profile)
    {
        // A null or empty profile name shows as Noname, which ApplyChanges would then save as the
        // name.
        input_teamname.text = string.IsNullOrEmpty(profile.name) ? "Noname" : profile.name;

        FlagDataManager flagMng = DataCenter.Instance.FlagDatas;
        Sprite flagSprite = null;
        currentSelectedFlagCode = profile.flag;

        if (string.IsNullOrEmpty(currentSelectedFlagCode))
        {
            flagSprite = flagMng.PremadeFlags.fallback;
        }
        else
        {
            flagSprite = flagMng.GetFlagSprite(profile.flag);
        }
        img_logo_preview.sprite = flagSprite;

        int index = flagMng.IndexOf(currentSelectedFlagCode);
        // The number of cells sets the page size: with 6 cells, a flag at index 13 lands on page
        // 13 / 6 = 2.
        int page = index / flagUIs.Length;
        LoadPage(page);
    }

    public void LoadPage(int pageNumb)
    {
        // The flag root stays hidden while the cells are refilled and is shown again at the end.
        root_flag.SetActiveSelf(false);
        FlagDataManager flagMng = DataCenter.Instance.FlagDatas;
        int startIndex = pageNumb * flagUIs.Length;
        int flagIndex;
        for (int i = 0; i < flagUIs.Length; i++)
        {
            flagIndex = startIndex + i;
            // Cells past the last flag are hidden, so the last page can be partly filled.
            if (flagIndex >= flagMng.PremadeFlags.Count)
            {
                flagUIs[i].gameObject.SetActiveSelf(false);
            }
            else
            {
                string flagId = flagMng.PremadeFlags.GetIdAt(flagIndex);
                Sprite sprite = flagMng.PremadeFlags.GetSpriteAt(flagIndex);

                flagUIs[i].gameObject.SetActiveSelf(true);
                flagUIs[i].SetFlag(flagId, sprite);
                if (flagId.Equals(currentSelectedFlagCode))
                {
                    flagUIs[i].SetSelected(true);
                }
                else
                {
                    flagUIs[i].SetSelected(false);
                }
            }
        }

        int minPage = 0;
        // Last page index: 13 flags in 6 cells gives (13 - 1) / 6 = 2, so pages 0 to 2.
        int maxPage = (flagMng.PremadeFlags.Count - 1) / flagUIs.Length;

        // LoadNextPage and LoadPreviousPage add or subtract one without checking bounds, so
        // disabling these buttons at the ends is what keeps the page in range.
        btn_previous.interactable = pageNumb > minPage;
        btn_next.interactable = pageNumb < maxPage;

        currentPage = pageNumb;

        root_flag.SetActiveSelf(true);
    }

    public void OnSelect(PanelCustom_FlagUI flagUI)
    {
        // Clicking the flag that is already selected does nothing.
        if (string.Equals(currentSelectedFlagCode, flagUI.FlagId))
        {
            return;
        }

        // Every cell is cleared first because the previous selection may be on any cell.
        for (int i = 0; i < flagUIs.Length; i++)
        {
            flagUIs[i].SetSelected(false);
        }

        currentSelectedFlagCode = flagUI.FlagId;
        flagUI.SetSelected(true);

        img_logo_preview.sprite = DataCenter.Instance.FlagDatas.GetFlagSprite(currentSelectedFlagCode);
    }

    public void LoadNextPage()
    {
        LoadPage(currentPage + 1);
    }

    public void LoadPreviousPage()
    {
        LoadPage(currentPage - 1);
    }

    public void ApplyChanges()
    {
        // Writes the name and flag into the shared profile object, then raises OnProfileChanged if
        // it has listeners.
        var profile = Testing.GetProfile();
        profile.name = input_teamname.text;
        profile.flag = currentSelectedFlagCode;
        if (Profile.OnProfileChanged != null)
        {
            Profile.OnProfileChanged();
        }


    }
}
