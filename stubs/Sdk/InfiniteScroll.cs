// Stand-in for the InfiniteScroll list component (a Unity asset: InfiniteScroll / IInfiniteScrollSetup),
// only the members the game calls. It lays out no scrolling: it makes one item object per index, copies of
// the item template the scene fills (itemBase), and reports each index through onUpdateItem.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

public class InfiniteScroll : MonoBehaviour
{
	/// <summary>The item template; the scene fills it (with the item component the list needs).</summary>
	public GameObject itemBase;

	/// <summary>Raised for each item that must show the data of an index.</summary>
	public UnityEvent<int, GameObject> onUpdateItem = new UnityEvent<int, GameObject>();

	private readonly List<GameObject> m_Items = new List<GameObject>();

	/// <summary>
	/// Makes count items, then lets the setup hook itself up (OnPostSetupItems: the game's setups add their
	/// OnUpdateItem to onUpdateItem there), then updates every item once through onUpdateItem.
	/// </summary>
	public void InitForLimited(IInfiniteScrollSetup setup, ScrollRect scrollRect, int count)
	{
		UnityEngine.Debug.Log("[InfiniteScroll] InitForLimited " + count);
		EnsureItems(count);
		setup.OnPostSetupItems();
		UpdateItems(count);
	}

	/// <summary>Shows count items again (re-using, creating or hiding item objects) and updates each once.</summary>
	public void UpdateList(IInfiniteScrollSetup setup, int count)
	{
		UnityEngine.Debug.Log("[InfiniteScroll] UpdateList " + count);
		EnsureItems(count);
		UpdateItems(count);
	}

	private void EnsureItems(int count)
	{
		while (m_Items.Count < count)
		{
			GameObject item = Instantiate(itemBase, transform);
			item.name = "Item" + m_Items.Count;
			m_Items.Add(item);
		}
		itemBase.SetActive(false);
	}

	private void UpdateItems(int count)
	{
		for (int i = 0; i < m_Items.Count; i++)
		{
			if (i < count)
			{
				m_Items[i].SetActive(true);
				onUpdateItem.Invoke(i, m_Items[i]);
			}
			else
			{
				m_Items[i].SetActive(false);
			}
		}
	}
}
