using UnityEngine;

/// <summary>
/// Starts the game: syncs the league and match tables behind the loading screen, sets the data
/// center, starts the systems, counts the launch, applies the profile's language and opens the
/// main panel. On the first launch the player picks the language before the main panel opens.
/// </summary>
public class GameBootstrap : MonoBehaviour
{
    #region Properties

    [SerializeField] private DataCenter dataCenter;
    [SerializeField] private PopupSyncFile syncFile;
    [SerializeField] private PopupPreloading preloading;

    #endregion

    private void Start()
    {
        preloading.SetBeginLoadingCallback(SyncData);
        preloading.SetLoadingDoneCallback(() => preloading.gameObject.SetActiveSelf(false));
        preloading.Show();
        // Stands for the fade-in animation's event, which starts the loading.
        preloading.OnBeginLoading();
    }

    private void SyncData()
    {
        syncFile.SetCallback(OnSynced);
        syncFile.Sync();
    }

    private void OnSynced(bool syncDone)
    {
        // The synced managers go in before SetInstance, which inits them.
        dataCenter.LeagueDatas = PopupSyncFile.leagueDataManager;
        dataCenter.MatchDatas = PopupSyncFile.matchDataManager;
        DataCenter.SetInstance(dataCenter);

        SingletonSystem<ProfileSystem>.Instance.StartSystem();
        SingletonSystem<LoginSystem>.Instance.StartSystem();
        SingletonSystem<ThirdPartySystem>.Instance.StartSystem();

        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        pf.SetUserPlayTime();
        string lang = Testing.GetProfile().lang;
        if (!string.IsNullOrEmpty(lang))
        {
            pf.SetLang(lang);
        }
        pf.Done();

        preloading.EndLoading();

        if (string.IsNullOrEmpty(lang))
        {
            PopupLanguageSelection popup = UISystem.ShowPopup<PopupLanguageSelection>();
            popup.SetCurrentSelected(string.Empty);
            popup.SetCallback(SetLanguage);
        }
        else
        {
            UISystem.OpenPanel<PanelMain>();
        }
    }

    private void SetLanguage(string lang)
    {
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        pf.SetLang(lang);
        pf.Done();

        UISystem.OpenPanel<PanelMain>();
    }
}
