using System;
using System.Windows.Forms;
using BelraBex;
using Comm;

namespace DorneTro
{
	/// <summary>
	/// The Dbg page: every spot the service keeps (its lists ConList and LockedList, cached spots
	/// out of range included) with signal, MAC, cached (C), verified (T) and age in scans.
	/// </summary>
	public class CacheTab : IWiFiListUpdater
	{
		ListView m_ListView;
		bool m_UpdatePending;

		public CacheTab()
		{
			m_ListView = TelteRexApp.m_DorneTroForm.CacheListView;
			m_ListView.VisibleChanged += new EventHandler(OnVisibleChanged);
		}

		public void FormLoading()
		{
			Update();
		}

		/// <summary>
		/// Reads the service's lists again.
		/// </summary>
		public void Update()
		{
			// Under Mono a list view whose items change while it is hidden loses its column
			// headers, so a hidden list is read when its page shows.
			m_UpdatePending = !m_ListView.Visible;
			if (m_UpdatePending)
			{
				return;
			}
			m_ListView.BeginUpdate();
			ClearList();
			ServiceQuery.ReadConnectList(this);
			ServiceQuery.ReadLockedList(this);
			m_ListView.EndUpdate();
		}

		/// <summary>
		/// Asks the service to clear its cache; it tells the clients when the lists are rebuilt.
		/// </summary>
		public void Clear(object sender, EventArgs e)
		{
			ClearList();
			ServiceNotifier.ClearCache();
		}

		void OnVisibleChanged(object sender, EventArgs e)
		{
			if (m_ListView.Visible && m_UpdatePending)
			{
				Update();
			}
		}

		#region IWiFiListUpdater
		public void UpdateList(APInfo _APInfo)
		{
			ListViewItem item = new ListViewItem(_APInfo.Name);
			item.SubItems.Add(_APInfo.Rssi.ToString());
			item.SubItems.Add(_APInfo.MacAddrStr);
			item.SubItems.Add(_APInfo.IsCached ? "1" : "0");
			item.SubItems.Add(_APInfo.Verified ? "1" : "0");
			item.SubItems.Add(_APInfo.Age.ToString());
			m_ListView.Items.Add(item);
		}

		public void ClearList()
		{
			m_ListView.Items.Clear();
		}
		#endregion
	}
}
