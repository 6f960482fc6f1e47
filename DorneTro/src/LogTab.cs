using System;
using System.Windows.Forms;
using Util;

namespace DorneTro
{
	/// <summary>
	/// One log page of the debug form: the lines the service listener reads from the logs, shown as
	/// they come until paused.
	/// </summary>
	public class LogTab
	{
		Button m_ButtonPause;
		ListBox m_ListBox;
		/// <summary>
		/// The page's index in the form's tab control.
		/// </summary>
		int m_TabIndex;
		bool m_Paused;

		public LogTab(Button _ButtonPause, ListBox _ListBox, int _TabIndex)
		{
			m_ButtonPause = _ButtonPause;
			m_ListBox = _ListBox;
			m_TabIndex = _TabIndex;
		}

		/// <summary>
		/// Opens for reading the logs the service listener reads (BelraBex.ServiceListner.ReadLog):
		/// the service's and the GUI's; only lines written from now on are read.
		/// </summary>
		public void FormLoading()
		{
			Log.Open(false, null, LogType.Service);
			Log.Open(false, null, LogType.MainGUI);
		}

		public void FormClosing()
		{
			Log.Close(LogType.Service);
			Log.Close(LogType.MainGUI);
		}

		public void OnPauseLog(object sender, EventArgs e)
		{
			m_Paused = !m_Paused;
			m_ButtonPause.Text = m_Paused ? "Resume" : "Pause";
		}

		public void Clear()
		{
			m_ListBox.Items.Clear();
		}

		/// <summary>
		/// Lines that come while paused are not shown.
		/// </summary>
		public void Add(string _Line)
		{
			if (m_Paused)
			{
				return;
			}
			m_ListBox.Items.Add(_Line);
			if (GUIObj.Tab.SelectedIndex == m_TabIndex)
			{
				// The newest line stays in view on the page being watched.
				m_ListBox.TopIndex = m_ListBox.Items.Count - 1;
			}
		}
	}
}
