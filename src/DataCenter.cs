/*
 * Holds one reference to each data manager asset and exposes them through the static Instance.
 * SetInstance must run before Instance is read: it stores the center, then calls Init, which
 * initializes the match, league and game item managers and skips any that are null. Initializing a
 * manager stamps each entry's id with its list index, and repeated calls give the same result.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Data Center")]
public class DataCenter : ScriptableObject
{
	/// <summary>
	/// Stays null until SetInstance is called.
	/// </summary>
	public static DataCenter Instance { get; private set; }

	public static void SetInstance(DataCenter center)
	{
		Instance = center;

		Instance.Init();
	}

	private void Init()
	{
		foreach (var manager in Managers())
		{
			if (manager != null)
				manager.Init();
		}
	}

	/// <summary>
	/// Only these three are yielded; the other managers get Init only through DataManager.Awake.
	/// </summary>
	private IEnumerable<DataManager> Managers()
	{
		yield return matchDatas;
		yield return leagueDatas;
		yield return gameItemDatas;
	}

	[SerializeField] EffectDataManager effectDatas;
	[SerializeField] GameItemDataManager gameItemDatas;
	[SerializeField] FlagDataManager flagDatas;
	[SerializeField] LeagueDataManager leagueDatas;
	[SerializeField] MatchDataManager matchDatas;
	[SerializeField] ShopItemDataManager shopDatas;
	[SerializeField] TutorialDataManager tutorialDatas;

	public EffectDataManager EffectDatas
	{
		get { return effectDatas; }
	}

	public GameItemDataManager GameItemDatas
	{
		get
		{
			return gameItemDatas;
		}

		set
		{
			gameItemDatas = value;
		}
	}

	public FlagDataManager FlagDatas
	{
		get
		{
			return flagDatas;
		}

		set
		{
			flagDatas = value;
		}
	}

	public LeagueDataManager LeagueDatas
	{
		get
		{
			return leagueDatas;
		}

		set
		{
			leagueDatas = value;
		}
	}

	public MatchDataManager MatchDatas
	{
		get
		{
			return matchDatas;
		}

		set
		{
			matchDatas = value;
		}
	}

	public ShopItemDataManager ShopDatas
	{
		get
		{
			return shopDatas;
		}

		set
		{
			shopDatas = value;
		}
	}

	public TutorialDataManager TutorialDatas
	{
		get
		{
			return tutorialDatas;
		}

		set
		{
			tutorialDatas = value;
		}
	}
}
