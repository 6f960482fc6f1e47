/*
 * Drives the Wi-Fi spots tab: it fills an APList from the service, mirrors it into list rows, and
 * turns menu and list actions into connect, password and Wi-Fi calls. Update rebuilds everything,
 * putting the connected AP in row 0 with an Orchid background and all other APs in sorted order.
 * Each row's Tag keeps its index in the APList, so row-to-entry lookups go through
 * m_APList[(int)row.Tag]. m_ConAPPos, m_LastModDescPos and m_currAPInf carry the connected row,
 * the row showing a status string and the selected entry between calls. Connect and EnterKey set
 * m_IgnoreDisconnect so that the next disconnect shows no notification.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CalnoLia.Interfaces;

using BelraBex;
using Util;
using SolleRio;
using SolleRio.Resources;
using Comm;

namespace SolleRio
{
	public class SpotsTab
	{
		/// <summary>
		/// These values double as image-list indices, so their order must match the images in
		/// APImgList and APLargeImgList.
		/// </summary>
		enum WiFiImages
		{
			CaptiveImage,
			OpenInternetImage,
			LockedImage,
			LockedInternetImage,
			OpenImage,
			LockedNoInternetImage
		}

		private const int InvalidPos = APList.InvalidPos;
		private const int DefConAPPos = 0;

		/// <summary>
		/// Row whose description column holds a temporary status string. UpdateStatus restores it
		/// on the next call, and Update resets it.
		/// </summary>
		private int m_LastModDescPos;
		private bool m_IgnoreDisconnect;	// true - when connection was inititated by us (won't show notify)
		private bool m_SortDown;
		/// <summary>
		/// Row of the connected AP: DefConAPPos (0) while one is shown at the top, InvalidPos
		/// otherwise.
		/// </summary>
		int m_ConAPPos = InvalidPos;
		MyListView m_ListView;
		APList.SortType m_SortType;
		APList m_APList;
		/// <summary>
		/// Entry last selected. Update reselects the row with the same name, and EnterKey works on
		/// it.
		/// </summary>
		GUIAPInfo m_currAPInf;

		public SpotsTab()
		{
			m_ListView = new MyListView();
			m_APList = new APList();
			m_SortType = APList.SortType.SortByType;
			m_ConAPPos = InvalidPos;
			m_LastModDescPos = InvalidPos;
		}

		public void FormLoading()
		{
			// Large screens and smartphones get the large image list; both lists are indexed by
			// WiFiImages.
			if (GUINative.IsLargeScreen() == 1 || PlatformDetector.IsSmartphone())
			{
				TelteRexFormLogic.UnqInst.APListView.SmallImageList = TelteRexFormLogic.UnqInst.APLargeImgList;
			}
			else
			{
				TelteRexFormLogic.UnqInst.APListView.SmallImageList = TelteRexFormLogic.UnqInst.APImgList;
			}

			APListSelChanged();
		}

        /// <summary>
        /// Change connecting status text for the specified ssid when connecting working.
        /// First call comes with OnConecting event and the seconds one with Connectiong status changing.
        /// </summary>
        public void UpdateStatus(string _SSID, string _StateStr, bool moveToTop)
		{
            int APPos = FindAPPosInGUIList(_SSID);

            if (InvalidPos != APPos && APPos < m_ListView.Count)
            {
                // Restores the normal description in the row changed by the previous call before
                // another row gets a status string.
                if (m_LastModDescPos != InvalidPos && m_LastModDescPos < m_ListView.Count)
                {
                    ListViewItem objAPRow = m_ListView[m_LastModDescPos];
                    //restore previous AP description
                    int nAPIndex = (int)objAPRow.Tag;
                    GUIAPInfo objAP = m_APList[nAPIndex];
                    if (objAP != null)
                    {
                        // SubItems[3] is the description column: index 0 is the item text, and
                        // CreateAPListItem then adds name, quality and description.
                        objAPRow.SubItems[3].Text = GetAPDesc(objAP);
                        objAP = null;
                    }
                }

                if (InvalidPos != APPos && APPos < m_ListView.Count)
                {
                    m_ListView[APPos].SubItems[3].Text = _StateStr;
                    m_LastModDescPos = APPos;
                    // After MoveToTop the row sits at DefConAPPos, so that is the row to restore
                    // next time.
                    if (moveToTop)
                    {
                        MoveToTop(APPos);
                        m_LastModDescPos = DefConAPPos;
                    }
                }
                else
                {
                    m_LastModDescPos = InvalidPos;
                }
            }
        }

        /// <summary>
		/// The modified position written to UI must replaced with simple sequence.
        /// Seq. of pos.: 1,2,3,...
		/// </summary>
		int FindAPPosInGUIList(string _SSID)
		{
			// get pos. in public sorted AP list
			int APPos = m_APList.GetAPPos(_SSID);
			// For example, if the connected AP at sorted position 5 is shown in row 0, the AP at
			// sorted position 3 keeps Tag 3 and sits in row 4.
			if (InvalidPos != APPos)
			{
				APPos = m_ListView.FindPosByTag(APPos);
			}
			return APPos;
		}

		public void APListSelChanged()
		{
			// Compares the selected row with the connected row. When they are equal, the connect
			// menu item turns Wi-Fi off instead.
			bool IsCPSel = m_ListView.SelIndex == m_ConAPPos;
			TelteRexFormLogic.UnqInst.MenuItmConnectAP.Enabled = true;

			if (IsCPSel)
			{
				TelteRexFormLogic.UnqInst.MenuItmEnterKeyAP.Enabled = false;
				TelteRexFormLogic.UnqInst.MenuItmConnectAP.Text = SolleRio.Resources.Strings.TurnOffWifi;
			}
			else
			{
				TelteRexFormLogic.UnqInst.MenuItmConnectAP.Text = SolleRio.Resources.Strings.Connect;
			}
			if (m_ListView.SelIndex >= 0)
			{
				// Tag maps the row to its APList entry, and the enter-key item is offered only for
				// locked APs.
				int nAPIndex = (int)m_ListView[m_ListView.SelIndex].Tag;
				m_currAPInf = m_APList[nAPIndex];
				if (m_currAPInf.Locked)
				{
					TelteRexFormLogic.UnqInst.MenuItmEnterKeyAP.Enabled = true;
				}
				else
				{
					TelteRexFormLogic.UnqInst.MenuItmEnterKeyAP.Enabled = false;
				}
			}
			else
			{
				TelteRexFormLogic.UnqInst.MenuItmEnterKeyAP.Enabled = false;
			}
		}

		/// <summary>
		/// Moves a row to the top and colours it Orchid. The row previously at the top first takes
		/// the moved row's old background, then shifts to row 1.
		/// </summary>
		private void MoveToTop(int index)
		{
			if (InvalidPos != index && index < m_ListView.Count)
			{
				ListViewItem CP = m_ListView[index];
				m_ListView[DefConAPPos].BackColor = CP.BackColor;
				m_ListView.ReInsert(DefConAPPos, CP);
				m_ListView[DefConAPPos].BackColor = Color.Orchid;
				m_ConAPPos = DefConAPPos;
			}
		}

		public void APConnected()
		{
			if (m_ListView.Count != 0)
			{
                m_IgnoreDisconnect = false;
                m_ConAPPos = DefConAPPos;
				// Move CP to 1'st row
				if (m_ListView[DefConAPPos].BackColor != Color.Orchid)
				{
					// Passes the connected AP's APList position as the row index to move.
					MoveToTop(m_APList.GetConAPPos());
				}
			}
		}

        public GUIAPInfo GetGUIAPInfo(string _SSID)
        {
            return m_APList.Find(_SSID);
        }

        /// <summary>
        /// Turns row 0 back into a normal row by resetting its description and background. It is
        /// then reinserted at the row number equal to its Tag, so Tag 4 goes back to row 4.
        /// </summary>
        public void APDisconnected()
		{
			string APName = string.Empty;
            if (m_ListView.Count > 0)
            {
                m_ConAPPos = InvalidPos;
                ListViewItem CP = m_ListView[DefConAPPos];
                int nAPIndex = (int)m_ListView[DefConAPPos].Tag;
                Comm.APInfo AP = m_APList[nAPIndex];
                APName = AP.Name;
                CP.SubItems[3].Text = GetAPDesc(AP);
                AP = null;
                CP.BackColor = TelteRexFormLogic.UnqInst.APListView.BackColor;
                m_ListView.ReInsert((int)CP.Tag, CP);
            }

			// Notifies only for disconnects not started here, outside auto mode and with a known
			// AP name, and only while Wi-Fi is on.
			if (!m_IgnoreDisconnect && !ServiceQuery.IsAutoMode && APName != string.Empty)
			{
				if (ServiceQuery.WiFiIsOn)
				{
					GUINative.ShowDisconnectNotif(APName);
				}
				m_IgnoreDisconnect = false;
			}
		}

        public void SetWifiOffState()
        {
            // Resets the top row first, then greys the whole list.
            APDisconnected();
            m_ListView.ForeColor = Color.Gray;

        }

        public void SetWifiOnState()
        {
            m_ListView.ForeColor = Color.Black;
        }
        public void Update()
		{
			// Clears the row markers, since positions from the old order no longer apply.
			m_LastModDescPos = InvalidPos;
			m_ConAPPos = InvalidPos;

			// The sort settings must be set before Populate, because Populate sorts.
			m_APList.SetSortType(m_SortType, m_SortDown);
			m_APList.Populate(TelteRexFormLogic.UnqInst.ShowStrongAP.Checked, TelteRexFormLogic.UnqInst.ShowFreeAP.Checked);
			int nConAPPos = m_APList.GetConAPPos();
			bool isSel = false;
			int i = 0;
			m_ListView.BeginUpdate();
			m_ListView.Clear();
			foreach (GUIAPInfo item in m_APList)
			{
				if (item == null)
					break;

				// The connected AP is skipped here and inserted at row 0 below. Other rows keep
				// their sorted order and carry their sorted index in Tag.
				if (i != nConAPPos)
				{
					// insert AP item into list
					ListViewItem tmpItem = CreateAPListItem(item, i);
					m_ListView.Add(tmpItem);
					if (null != m_currAPInf && item.Name == m_currAPInf.Name)
					{
						tmpItem.Selected = true;
						isSel = true;
					}
				}

				i++;
			}

			// init CP data in GUI list
			if (nConAPPos != InvalidPos)
			{
				GUIAPInfo item = m_APList[nConAPPos];
				ListViewItem tmpItem = CreateAPListItem(item, nConAPPos);
				m_ListView.Insert(DefConAPPos, tmpItem);
				m_ConAPPos = DefConAPPos;		// CP always is 1'st item
				m_ListView[m_ConAPPos].BackColor = Color.Orchid;
				if (null != m_currAPInf && item.Name == m_currAPInf.Name)
				{
					tmpItem.Selected = true;
					isSel = true;
				}
			}

			// If the previously selected AP is gone, the first row is selected and the menus are
			// refreshed to match.
			if (!isSel)
			{
				if (m_ListView.Count > 0)
					m_ListView[0].Selected = true;
				APListSelChanged();
			}
			m_ListView.SetMaxWidth();
			m_ListView.EndUpdate();
		}

		/// <summary>
		/// Fills a pooled row: Tag gets the APList position, the image comes from GetImageIndex,
		/// and name, quality and description become SubItems 1 to 3. Any exception is logged with
		/// the strings set so far, and the partly filled row is still returned.
		/// </summary>
		private ListViewItem CreateAPListItem(GUIAPInfo _APInfo, int _PosInList)
		{
			ListViewItem ListViewRow = m_ListView.GetNew();
			string nameStr = "";
			string qltyStr = "";
			string descrStr = "";
			try
			{
				ListViewRow.Tag = _PosInList;
				ListViewRow.ImageIndex = GetImageIndex(_APInfo);

				if (!string.IsNullOrEmpty(_APInfo.Name))
				{
					nameStr = _APInfo.Name;
				}
				ListViewRow.SubItems.Add(nameStr);

				if (!string.IsNullOrEmpty(_APInfo.m_Quality))
				{
					qltyStr = _APInfo.m_Quality;
				}
				ListViewRow.SubItems.Add(qltyStr);
				descrStr = GetAPDesc(_APInfo);

				if (string.IsNullOrEmpty(descrStr))
				{
					descrStr = "";
				}
				ListViewRow.SubItems.Add(descrStr);

			}
			catch (Exception exc)
			{
				Log.GUILog(true, String.Format("name:{0}, qlty:{1}, desc:{2}, err:{3}",
				  nameStr, qltyStr, descrStr, exc.Message));
			}
			return ListViewRow;
		}

		/// <summary>
		/// Restarting WiBridge
		/// </summary>
		public void OnRefresh()
		{
			// With Wi-Fi on, the service is restarted, and in auto mode the rows are cleared
			// first. With Wi-Fi off, the Wi-Fi tab's OnWiFiOnOff runs instead.
			if (ServiceQuery.WiFiIsOn)
			{
				if (ServiceQuery.IsAutoMode)
				{
					//In Auto mode automatically clearing list
					m_ListView.Clear();
				}
				ServiceNotifier.Restart();
			}
			else
			{
				TelteRexFormLogic.UnqInst.m_WiFiTab.OnWiFiOnOff();
			}
		}

        public static Image GetImage(APInfo _APInfo)
        {
            // Always indexes the small APImgList, whatever list the view uses.
            return TelteRexFormLogic.UnqInst.APImgList.Images[GetImageIndex(_APInfo)];
        }

        public static string GetAPDesc(APInfo _APInfo)
		{
			// Precedence is Verified first, then Locked (UnlockedAP with a password, LockedAP
			// without), then not IsCP (OpenAP). An unverified, unlocked IsCP entry keeps
			// HotSpotAP.
			if (_APInfo.Verified)
			{
				return Strings.VerifiedAP;
			}

			string descr = Strings.HotSpotAP;
			if (_APInfo.Locked)
			{
				// Password is only in case we manually provided it
				if (_APInfo.HasPassword)
				{
					descr = Strings.UnlockedAP;
				}
				else
				{
					descr = Strings.LockedAP;
				}
			}
			else if (!_APInfo.IsCP)
			{
				descr = Strings.OpenAP;
			}
			return descr;
		}

		public static int GetImageIndex(APInfo _APInfo)
        {
			// Follows the same precedence as GetAPDesc. Verified picks a locked or open internet
			// image. Locked picks LockedNoInternetImage with a password and LockedImage without.
			// An open non-IsCP entry picks OpenImage, and an unverified unlocked IsCP entry keeps
			// CaptiveImage.
			WiFiImages imageType = WiFiImages.CaptiveImage;
			if (_APInfo.Verified)
			{
				if (_APInfo.Locked)
				{
					imageType = WiFiImages.LockedInternetImage;
				}
				else
				{
					imageType = WiFiImages.OpenInternetImage;
				}
			}
			else if (_APInfo.Locked)
			{
				if (_APInfo.HasPassword)
				{
					imageType = WiFiImages.LockedNoInternetImage;
				}
				else
				{
					imageType = WiFiImages.LockedImage;
				}
			}
			else if (!_APInfo.IsCP)
			{
				imageType = WiFiImages.OpenImage;
			}
			return (int)imageType;
		}

		public void Sort(APList.SortType _SortType)
		{
			// Choosing the current sort type again flips the direction, while a new type keeps the
			// current direction. The list is then rebuilt.
			if (m_SortType == _SortType)
			{
				m_SortDown = !m_SortDown;
			}
			m_SortType = _SortType;
			this.Update();

		}

		/// <summary>
		/// If selected item then provide menu for him
		/// </summary>
		public void QuickMenu()
		{
			// Acts only when exactly one row is selected: the connected row turns Wi-Fi off, and
			// any other row connects.
			if (m_ListView.SingleSelect)
			{
				if (m_ListView.SelIndex == ConAPPos)
				{
					TelteRexFormLogic.UnqInst.m_WiFiTab.TurnWiFiOff();
				}
				else
				{
					Connect();
				}
			}
		}

		/// <summary>
		/// Enable locked AP manualy with the new password.
		/// </summary>
		public void EnterKey()
		{
			if (null != m_currAPInf)
			{
				string pswd = string.Empty;
				// The prompted password is stored on the selected entry. NeverRoamMode is called
				// and m_IgnoreDisconnect is set before ManualConnect is sent by MAC address.
				if (GetPassword(m_currAPInf.Name, ref pswd))
				{
					m_currAPInf.Password = pswd;

					TelteRexFormLogic.UnqInst.m_WiFiTab.NeverRoamMode();
					m_IgnoreDisconnect = true;

					ServiceNotifier.ManualConnect(m_currAPInf.MacAddrStr, pswd);
				}
			}
		}

		private void Connect()
		{
			bool isEnableWifi = !ServiceQuery.WiFiIsOn;
			// When Wi-Fi is off the user is asked to turn it on, and answering no leaves
			// everything unchanged.
			if (!isEnableWifi || MsgBox.Que(Strings.TurnWiFiOn))
			{
				if (isEnableWifi)
				{
					ServiceNotifier.TurnWiFiOn();
				}
				// standard case
				// get BSSID
				int sel = m_ListView.SelIndex;
				int nAPIndex = (int)m_ListView[sel].Tag;
				GUIAPInfo AP = m_APList[nAPIndex];
				string pswd = string.Empty;
				// A locked AP uses a cached password if one exists, otherwise the user is asked;
				// cancelling or an empty entry aborts the connect. Open APs connect with an empty
				// password.
				if (AP.Locked)
				{
					// check if we have password for connection
					if (AP.IsCached && AP.HasPassword)
					{
						// password is in cache
						pswd = AP.Password;
					}
					else if (!GetPassword(AP.Name, ref pswd))
					{
						return;
					}
				}
				// Set before ManualConnect so a following APDisconnected shows no notification.
				m_IgnoreDisconnect = true;
				TelteRexFormLogic.UnqInst.m_WiFiTab.NeverRoamMode();
				ServiceNotifier.ManualConnect(AP.MacAddrStr, pswd);
			}
		}

		/// <summary>
		/// Shows the edit-box dialog for apName. It returns true and sets _Password only when the
		/// user pressed OK with non-empty text. An empty OK shows EmptyPassword, and on false
		/// _Password stays unchanged.
		/// </summary>
		private bool GetPassword(string apName, ref string _Password)
		{
			bool result = false;

			IEditBox dlg = TelteRexFormLogic.DlgFactory.GetNewEditBox();
			dlg.Owner = TelteRexFormLogic.UnqInst.RunTimeForm;
			dlg.APName = apName;
			dlg.ShowDialog();
			if (dlg.DialogResult == DialogResult.OK)
			{
				result = dlg.EditText.Length != 0;
				if (result)
				{
					_Password = dlg.EditText;
				}
				else
				{
					MsgBox.Show(Strings.EmptyPassword);
				}
			}
			dlg.Dispose();
			return result;
		}

		#region Properties

		/// <summary>
		/// The setters only store values; the list is resorted on the next Update.
		/// </summary>
		public bool SortDown
		{
			get { return m_SortDown; }
			set { m_SortDown = value; }
		}

		public APList.SortType SortType
		{
			get { return m_SortType; }
			set { m_SortType = value; }
		}

		public APList SpotsList
		{
			get { return m_APList; }
		}
        
		/// <summary>
		/// Row of the connected AP, or InvalidPos. QuickMenu reads it.
		/// </summary>
		public int ConAPPos
		{
			get { return m_ConAPPos; }
		}
		#endregion
	}
}
