/*
 * Both filters fill one reused cache list, so each call clears and refills the list that the
 * previous call returned.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName ="Datas/Game Item/Game Item Data Manager")]
public class GameItemDataManager : DataManagerGeneric<GameItemData>
{
    private List<GameItemData> cacheList = new List<GameItemData>();

    public List<GameItemData> GetActiveItems()
    {
        cacheList.Clear();
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].active)
            {
                cacheList.Add(datas[i]);
            }
        }
        return cacheList;
    }

    public List<GameItemData> GetActiveItemsWithGameMode(GameplayMode mode)
    {
        cacheList.Clear();
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].active)
            {
                // Because && binds before ||, STANDARD drops items restricted to Time and TIMED
                // drops items restricted to Ball. Any other mode keeps every active item.
                if(mode == GameplayMode.STANDARD && datas[i].restrictMode == RestrictMode.Time || mode == GameplayMode.TIMED && datas[i].restrictMode == RestrictMode.Ball)
                {
                    continue;
                }
                cacheList.Add(datas[i]);
            }
        }
        return cacheList;
    }
}
