/*
 * Keeps a bounded, sortable list of access-point entries for the Wi-Fi list screen, plus native
 * notification and screen calls. Populate marks the pooled list and then passes itself to the
 * service reads as the IWiFiListUpdater. Its UpdateList filters each reported AP and either
 * refreshes the entry found by name or fills a new pooled GUIAPInfo. Stale entries are dropped
 * only when the reads succeed, and the list is then sorted with the nested comparer, using the
 * settings last given to SetSortType. GUINative wraps entry points of win.dll.
 */
using System;
using System.Runtime.InteropServices;
using Comm;
using Util;

namespace SolleRio
{
	/// <summary>
	/// AP list presentation layer
	/// </summary>
	public sealed class APList : IObjCreator, System.Collections.IEnumerable, BelraBex.IWiFiListUpdater
	{
		public enum SortType : byte
		{
			SortByType,
			SortByName,
			SortByQuality
		}

		/// <summary>
		/// Orders entries for m_APList.Sort. Both arguments must be GUIAPInfo instances, because
		/// the results of the casts are used directly.
		/// </summary>
		private class APListComparer : System.Collections.IComparer
		{
			private SortType m_ScanResSortType;
			private bool m_SortDown;

			public APListComparer(SortType _SortType, bool _SortDown)
			{
				SetSortParams(_SortType, _SortDown);
			}

			public void SetSortParams(SortType _SortType, bool _SortDown)
			{
				m_ScanResSortType = _SortType;
				m_SortDown = _SortDown;
			}

			public int Compare(object x, object y)
			{
				if (object.ReferenceEquals(x, y))
				{
					return 0;
				}

				GUIAPInfo XAPInfo = x as GUIAPInfo, YAPInfo = y as GUIAPInfo;
				int nCompareResult = 0;

				// This RSSI result is shared by several sort types: 1 when x is stronger, -1 when
				// weaker, 0 when equal. For example, Rssi 40 against 70 gives -1.
				int nQualityCompare = 0;
				if (XAPInfo.Rssi < YAPInfo.Rssi)
					nQualityCompare = -1;
				else if (XAPInfo.Rssi > YAPInfo.Rssi)
					nQualityCompare = 1;

				switch (m_ScanResSortType)
				{
					// Ranks entries in tiers, each ordered by RSSI: an entry with a password ranks
					// above one without, then verified above unverified, then among unverified
					// entries locked below IsCP below plain open. For example, with X locked and Y
					// plain open, no earlier branch matches, so the Locked && !Locked branch gives
					// -1.
					case SortType.SortByType:
						if (XAPInfo.HasPassword && YAPInfo.HasPassword)
							nCompareResult = nQualityCompare;
						else if (XAPInfo.HasPassword && !YAPInfo.HasPassword)
							nCompareResult = 1;
						else if (!XAPInfo.HasPassword && YAPInfo.HasPassword)
							nCompareResult = -1;
						else if (XAPInfo.Verified && YAPInfo.Verified)
							nCompareResult = nQualityCompare;
						else if (XAPInfo.Verified && !YAPInfo.Verified)
							nCompareResult = 1;
						else if (!XAPInfo.Verified && YAPInfo.Verified)
							nCompareResult = -1;
						else if (!XAPInfo.Verified && !YAPInfo.Verified &&
							!XAPInfo.IsCP && !YAPInfo.IsCP &&
							!XAPInfo.Locked && !YAPInfo.Locked)
							nCompareResult = nQualityCompare;
						else if (XAPInfo.IsCP && YAPInfo.IsCP)
							nCompareResult = nQualityCompare;
						else if (XAPInfo.IsCP && !YAPInfo.IsCP)
						{
							if (!YAPInfo.Locked)
								nCompareResult = -1;
							else
								nCompareResult = 1;
						}
						else if (!XAPInfo.IsCP && YAPInfo.IsCP)
						{
							if (!XAPInfo.Locked)
								nCompareResult = 1;
							else
								nCompareResult = -1;
						}
						else if (XAPInfo.Locked && YAPInfo.Locked)
							nCompareResult = nQualityCompare;
						else if (XAPInfo.Locked && !YAPInfo.Locked)
							nCompareResult = -1;
						else if (!XAPInfo.Locked && YAPInfo.Locked)
							nCompareResult = 1;
						break;

					case SortType.SortByName:
						nCompareResult = XAPInfo.Name.CompareTo(YAPInfo.Name);
						break;

					case SortType.SortByQuality:
						nCompareResult = nQualityCompare;
						break;
				}

				// SortDown false reverses the order by swapping 1 and -1, and a tie stays 0.
				if (!m_SortDown)
				{
					if (1 == nCompareResult)
					{
						nCompareResult = -1;
					}
					else if (-1 == nCompareResult)
					{
						nCompareResult = 1;
					}
				}

				return nCompareResult;
			}
		}
		/// <summary>
		/// Returned by lookups that find nothing and when there is no connected AP. The list view
		/// and the tab also use it as the value for no row.
		/// </summary>
		public const int InvalidPos = -1;
		/// <summary>
		/// Capacity of the pooled list. MyListView sizes its item pool from it through
		/// MaxAPListSize.
		/// </summary>
		private const byte APListSize = 100;
		private SmartList m_APList;
		private APListComparer m_APListComparer;
		/// <summary>
		/// These sort settings are stored by SetSortType and copied into the comparer on every Sort
		/// call, so the comparer's constructor arguments are replaced before it is first used.
		/// </summary>
		SortType m_ScanResSortType;
		private bool m_SortDown;
		/// <summary>
		/// Set at the start of each Populate and read by UpdateList to drop weak APs.
		/// </summary>
		private bool m_ShowOnlyStrong;

		public APList()
		{
			m_APList = new SmartList(APListSize, this);
			m_ScanResSortType = SortType.SortByQuality;
			m_APListComparer = new APListComparer(m_ScanResSortType, true);
		}

		#region <IEnumerable>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_APList.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Runs under a lock on this instance. The locked list is read only when free-only is off.
		/// RemoveInvalid runs only if every read returned true, but Sort runs either way.
		/// </summary>
		public void Populate(bool _ShowOnlyStrong, bool _ShowOnlyFree)
		{
			lock (this)
			{
				m_APList.MarkInvalid();
				m_ShowOnlyStrong = _ShowOnlyStrong;
				bool isOk = BelraBex.ServiceQuery.ReadConnectList(this);
				if (!_ShowOnlyFree)
				{
					isOk &= BelraBex.ServiceQuery.ReadLockedList(this);
				}

				if (isOk)
					m_APList.RemoveInvalid();
				Sort();
			}
		}

		#region IObjCreator implementation
		public BaseObj CreateNew()
		{
			return new GUIAPInfo();
		}

		#endregion
		#region index [ ]
		/// <summary>
		/// Returns null for an index at or past Count instead of throwing.
		/// </summary>
		public GUIAPInfo this[int _Index]
		{
			get
			{
				GUIAPInfo objRslt = null;
				if (_Index < m_APList.Count)
				{
					objRslt = m_APList[_Index] as GUIAPInfo;
				}
				return objRslt;
			}
		}
		#endregion

		#region List update functions

		/// <summary>
		/// Matches by name: an existing entry is refreshed in place, otherwise a new pooled entry
		/// is filled.
		/// </summary>
		private void Update(APInfo _AP)
		{
			GUIAPInfo objAPInfo = Find(_AP.Name);
			if (objAPInfo != null)
			{
				objAPInfo.Update(_AP);
			}
			else
			{
				Add(_AP);
			}
		}

		private void Add(APInfo AP)
		{
			// m_APList was created with this class as its creator, and CreateNew below makes
			// GUIAPInfo objects; the cast depends on that.
			GUIAPInfo objNewAP = m_APList.GetNew() as GUIAPInfo;
			objNewAP.Update(AP);
		}

		#endregion
		public bool IsEmpty()
		{
			return m_APList.Count <= 0;
		}

		public GUIAPInfo Find(string _SSID)
		{
			return m_APList.FindBySsid(_SSID) as GUIAPInfo;
		}

		public int GetAPPos(string _Name)
		{
			return m_APList.FindPosBySsid(_Name);
		}

		/// <summary>
		/// Scans the current sorted order for the SSID the service reports as connected and returns
		/// its index, or InvalidPos if none matches. The index holds only until the next Populate
		/// re-sorts.
		/// </summary>
		public int GetConAPPos()
		{
			int Pos = InvalidPos;

			string ConSSID = BelraBex.ServiceQuery.ConnectedSSID;

			int idx = 0;
			foreach (GUIAPInfo APInfo in m_APList)
			{
				if (APInfo.EqualsBySsid(ConSSID))
				{
					Pos = idx;
					break;
				}
				idx++;
			}

			return Pos;
		}

		/// <summary>
		/// Only stores the settings; they take effect at the next Populate.
		/// </summary>
		public void SetSortType(SortType _SortType, bool _SortDown)
		{
			m_ScanResSortType = _SortType;
			m_SortDown = _SortDown;
		}

		private void Sort()
		{
			m_APListComparer.SetSortParams(m_ScanResSortType, m_SortDown);
			m_APList.Sort(m_APListComparer);
		}

		public static byte MaxAPListSize
		{
			get
			{
				return APListSize;
			}
		}

		#region BelraBex.IWiFiListUpdater
		public void UpdateList(APInfo AP)
		{
			// Only APs flagged Seen pass. When only strong APs are shown, IsStrong must also hold.
			if (AP.Seen && (!m_ShowOnlyStrong || (m_ShowOnlyStrong && AP.IsStrong())))
			{
				Update(AP);
			}
		}

		public void ClearList()
		{
			m_APList.Clear();
		}

		#endregion
	}


    /// <summary>
    /// P/Invoke wrappers for win.dll functions. They show and remove notifications, register window
    /// handles through SetNotifHandler and SetPowerNotify, and query the screen size.
    /// </summary>
    internal static class GUINative
    {
        [DllImport("win.dll", EntryPoint = "ShowDisconnectNotif")]
        public static extern void ShowDisconnectNotif(string _APName);

        [DllImport("win.dll", EntryPoint = "ShowBadConnectNotif")]
        public static extern void ShowBadConnectNotif(string _APName);

        [DllImport("win.dll", EntryPoint = "ShowActivSyncNotif")]
        public static extern void ShowActivSyncNotif();

        [DllImport("win.dll", EntryPoint = "RemoveActivSyncNotif")]
        public static extern void RemoveActivSyncNotif();

        [DllImport("win.dll", EntryPoint = "SetNotifHandler")]
        public static extern void SetNotifHandler(IntPtr _Hwnd);		//Unmanaged notif HWND

        [DllImport("win.dll", EntryPoint = "SetNotifSilent")]
        public static extern void SetNotifSilent(bool _Silent);

        [DllImport("win.dll", EntryPoint = "RemoveAllNotifs")]
        private static extern void RemoveAllNotifs();

        [DllImport("win.dll", EntryPoint = "ShowAutoFailConnect")]
        public static extern void ShowAutoFailConnect();

        [DllImport("win.dll", EntryPoint = "RemoveAutoFailConnect")]
        public static extern void RemoveAutoFailConnect();

        [DllImport("win.dll", EntryPoint = "SetPowerNotify")]
        public static extern void SetPowerNotify(IntPtr _Hwnd);

        [DllImport("win.dll", EntryPoint = "StopPowerNotify")]
        public static extern void StopPowerNotify();

        /// <summary>
        /// SpotsTab treats a result of 1 as a large screen.
        /// </summary>
        [DllImport("win.dll", EntryPoint = "IsLargeScreen")]
        public static extern int IsLargeScreen();

        /// <summary>
        /// RemoveAllNotifs is private, so this method is the way to reach it from outside the
        /// class. It calls DismissCPNotif on the Wi-Fi tab first.
        /// </summary>
        public static void RemoveAllNotifications()
        {
            TelteRexFormLogic.UnqInst.m_WiFiTab.DismissCPNotif();
            RemoveAllNotifs();
        }
    }
}
