/*
 * Shows each shortcut slot from ControlForm.m_OneTouchApps as a list row with an options icon
 * painted beside it, and opens that slot's option page when the icon is tapped. The list rows, the
 * painted icons and the tap handlers all use the same 34-pixel row pitch starting at m_StartY, so
 * a tap's Y turns into a slot index by integer division. Populate refills the list through
 * ControlForm.BuildOneTouchForm, and ControlForm calls it when returning to this panel. The shared
 * list must already be loaded before this panel is constructed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace OneTouch
{
	/// <summary>
	/// Default panel: one options icon per slot, right of the list; tapping it opens that slot's
	/// option page.
	/// </summary>
	public class OptionsPanel : UserControl
	{
        private readonly int m_StartY;

        const int m_Height = 34;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ListView AppsListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ImageList ImgListApps;
		public	OptionsPanel()
		{
            InitializeComponent();
            // The designer puts the list top at 3, so m_StartY is 5: row 0 spans Y 5..38 and row 1
            // spans Y 39..72.
            this.m_StartY = this.AppsListView.Top + 2;
			this.AppsListView.Columns[0].Width = AppsListView.Width - 2;
			Populate();
			if(this.AppsListView.Items.Count > 0) {
				this.AppsListView.Items[0].Selected = true;
			}
        }

        public void Populate()
        {
            // Keeps the focused row selected across the rebuild, since BuildOneTouchForm clears
            // all items; falls back to row 0.
            ListViewItem FocusedItem = AppsListView.FocusedItem;
            // The row is read before the rebuild: a removed item has no index.
            int focusedIdx = (FocusedItem != null) ? FocusedItem.Index : 0;
            ControlForm.BuildOneTouchForm(AppsListView);
            if (FocusedItem == null) {
                if (this.AppsListView.Items.Count > 0) {
                    this.AppsListView.Items[0].Selected = true;
                }
            } else {
                this.AppsListView.Items[focusedIdx].Selected = true;
            }
        }

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Example: a tap at Y 40 gives (40 - 5) / 34 = 1, which is row 1. Integer division
			// rounds toward zero, so taps just above m_StartY map to row 0.
			int selected = (e.Y - m_StartY) / m_Height;
			if(selected < this.AppsListView.Items.Count)
			{
				this.AppsListView.Items[selected].Selected = true;
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			int selected = (e.Y - m_StartY) / m_Height;
			// The item count is checked first, and the && stops evaluation if it fails, so the
			// shared list is never indexed past its end.
			if((selected < this.AppsListView.Items.Count) && OneTouch.ControlForm.m_OneTouchApps[selected].IsEmpty == false)
			{
				// The options icon zone is 34 pixels wide starting 2 pixels right of the list.
				if(e.X > (AppsListView.Right + 2) && e.X < (AppsListView.Right + 36))
				{
					OneTouch.Program.m_ParentForm.ShowAppOptionsPanel(selected);
				}
			}
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			int yPos = m_StartY;

			// One icon row per slot, in the same order and spacing as the list rows.
			foreach(OTApp app in ControlForm.m_OneTouchApps)
			{
				if(app.IsEmpty == false)
				{
					e.Graphics.DrawIcon(OneTouch.ControlForm.m_MoreImg, this.AppsListView.Right + 2, yPos);
				}
				else
				{
					e.Graphics.DrawIcon(OneTouch.ControlForm.m_MoreDisabled, this.AppsListView.Right + 2, yPos);
				}
				// The step must equal the row pitch used by the tap handlers, or the icons drift
				// away from the rows they act on.
				yPos += m_Height;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsPanel));
            this.AppsListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ImgListApps = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // AppsListView
            // 
            this.AppsListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.AppsListView.Columns.Add(this.columnHeader1);
            this.AppsListView.FullRowSelect = true;
            this.AppsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.AppsListView.LargeImageList = this.ImgListApps;
            this.AppsListView.Location = new System.Drawing.Point(0, 3);
            this.AppsListView.Name = "AppsListView";
            this.AppsListView.Size = new System.Drawing.Size(198, 244);
            this.AppsListView.SmallImageList = this.ImgListApps;
            this.AppsListView.TabIndex = 5;
            this.AppsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 60;
            // 
            // ImgListApps
            // 
            this.ImgListApps.ImageSize = new System.Drawing.Size(32, 32);
            this.ImgListApps.Images.Clear();
            this.ImgListApps.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            // 
            // OptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.AppsListView);
            this.Name = "OptionsPanel";
            this.Size = new System.Drawing.Size(234, 250);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.ResumeLayout(false);
        }

		#endregion

	}
}
