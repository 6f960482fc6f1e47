/*
 * Holds the debug form's tab control so log pages can check which page is selected.
 */
using System.Windows.Forms;

namespace DorneTro
{
	class GUIObj
	{
		static TabControl m_Tab;

		/// <summary>
		/// Tab stays null until this runs after the form registers itself.
		/// </summary>
		public static void Init()
		{
			m_Tab = TelteRexApp.m_DorneTroForm.TabControl;
		}

		public static TabControl Tab
		{
			get { return m_Tab; }
		}
	}
}
