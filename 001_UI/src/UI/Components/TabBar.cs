/*
 * Groups TabItem controls into a single-selection tab bar. Initialize initializes each item and
 * routes its click to TabClick, which selects that tab and raises OnTabClick with its index.
 * DisableTabs hides each tab whose SettingsType value, cast to int, falls below the item count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Components
{
	public class TabBar : MonoBehaviour
	{
		[SerializeField] private List<TabItem> _tabItems;

		public event Action<int> OnTabClick;
		
		public void Initialize()
		{
			InitializeTabItems();
		}

		public void DisableTabs(List<SettingsType> settingsTypes)
		{
			foreach (var item in settingsTypes)
			{
				var i = (int)item;
				if (i < _tabItems.Count)
				{
					_tabItems[i].gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Selects the tab at tabIndex and deselects the rest; an index past the end of the list
		/// deselects every tab.
		/// </summary>
		public void SelectTab(int tabIndex)
		{
			for (int i = 0; i < _tabItems.Count; i++)
			{
				if (i == tabIndex)
				{
					_tabItems[i].Select();
				}
				else
				{
					_tabItems[i].Deselect();
				}
			}
		}
		
		private void InitializeTabItems()
		{
			for (int i = 0; i < _tabItems.Count; i++)
			{
				// Copying i gives each closure its own index; capturing the for-loop variable
				// would give all of them one shared variable.
				var tabIndex = i;
				_tabItems[i].Initialize();
				_tabItems[i].OnClick += () => TabClick(tabIndex);
			}
		}
		
		private void TabClick(int tabIndex)
		{
			SelectTab(tabIndex);
			OnTabClick?.Invoke(tabIndex);
		}

		private void OnDestroy()
		{
			for (int i = 0; i < _tabItems.Count; i++)
			{
				var tabIndex = i;
				_tabItems[i].OnClick -= () => TabClick(tabIndex);
			}
		}
	}
}
