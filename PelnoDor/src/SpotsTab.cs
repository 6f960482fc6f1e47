/*
 * Hosts one list that fills the bordered control, in details view with icon, name, signal and
 * status columns. Other code fills the list through APListView, and focus given to the control is
 * passed on to the list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CalnoLia;


namespace PelnoDor
{
	public class SpotsTab : System.Windows.Forms.UserControl
	{
        // Header objects for the signal list
        private System.Windows.Forms.ColumnHeader   m_IconHeader;
        private System.Windows.Forms.ColumnHeader	m_NameHeader;
		private System.Windows.Forms.ColumnHeader   m_Signaleader;
		private System.Windows.Forms.ColumnHeader   m_TypeHeader;        

		private System.Windows.Forms.ListView m_APListView;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public SpotsTab()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Without this, focus landing on the control itself would leave keyboard input away
			// from the list.
			GotFocus += new EventHandler(SpotsTab_GotFocus);
			// Details view is the mode in which the column headers and subitems are shown.
			m_APListView.View = System.Windows.Forms.View.Details;	
		}

		private void SpotsTab_GotFocus(object sender, EventArgs e)
		{
			// Hands the focus to the list whenever this control gains focus.
			m_APListView.Focus();
		}

		private void OnSort(object sender, ColumnClickEventArgs e)
		{}

		/// <summary>
		/// Callers add rows directly: an item's text lands in the narrow first column, and its
		/// subitems fill name, signal and status in that order.
		/// </summary>
		public System.Windows.Forms.ListView APListView
		{
			get
			{
				return m_APListView;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_APListView = new System.Windows.Forms.ListView();
			this.m_IconHeader = new System.Windows.Forms.ColumnHeader();
			this.m_NameHeader = new System.Windows.Forms.ColumnHeader();
			this.m_Signaleader = new System.Windows.Forms.ColumnHeader();
			this.m_TypeHeader = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// m_APListView
			// 
			this.m_APListView.BackColor = System.Drawing.Color.LightCyan;
			this.m_APListView.Columns.Add(this.m_IconHeader);
			this.m_APListView.Columns.Add(this.m_NameHeader);
			this.m_APListView.Columns.Add(this.m_Signaleader);
			this.m_APListView.Columns.Add(this.m_TypeHeader);
			this.m_APListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_APListView.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.m_APListView.FullRowSelect = true;
			this.m_APListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_APListView.Location = new System.Drawing.Point(0, 0);
			this.m_APListView.Name = "m_APListView";
			this.m_APListView.Size = new System.Drawing.Size(172, 176);
			this.m_APListView.TabIndex = 4;
			this.m_APListView.View = System.Windows.Forms.View.Details;
			// 
			// m_IconHeader
			// 
			this.m_IconHeader.Text = "";
			this.m_IconHeader.Width = 20;
			// 
			// m_NameHeader
			// 
			this.m_NameHeader.Text = "Name";
			this.m_NameHeader.Width = 95;
			// 
			// m_Signaleader
			// 
			this.m_Signaleader.Text = "Signal";
			this.m_Signaleader.Width = 45;
			// 
			// m_TypeHeader
			// 
			this.m_TypeHeader.Text = "Status";
			this.m_TypeHeader.Width = 60;
			// 
			// SpotsTab
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.m_APListView);
			this.Name = "SpotsTab";
			this.Size = new System.Drawing.Size(172, 176);
			this.ResumeLayout(false);

		}
		#endregion
	  }
}
