/*
 * Keeps an ordered list of Data assets that can be looked up by position or by codeId. Init writes
 * each entry's list index into its id, so the value passed to Get(int) is the same as the list
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataManagerGeneric <T> : DataManager where T : Data
{
	[SerializeField] protected List<T> datas = new List<T>();

	public List<T> Datas
	{
		get
		{
			return datas;
		}

		set
		{
			datas = value;
		}
	}

	public virtual T Get(int id)
	{
		// Indexes the list directly, so an id outside the list throws ArgumentOutOfRangeException.
		return datas[id];
	}

	public virtual T Get(string id)
	{
		// Linear scan that returns the first entry with a matching codeId, or null if none
		// matches.
		for (int i = 0; i < datas.Count; i++)
		{
			if(datas[i] != null && datas[i].codeId == id)
				return datas[i];
		}

		return null;
	}

	public override void Init()
	{
		SetInternalIds();
	}

	protected void SetInternalIds()
	{
		if (datas == null)
			return;

		for (int i = 0; i < datas.Count; i++)
		{
			// Null entries keep their slot, so ids stay equal to positions: in [A, null, B], A
			// gets 0 and B gets 2.
			if (datas[i] == null)
				continue;

			datas[i].id = i;
		}
	}
}
