/*
 * Lists the slots in a list view and paints delete, down and up icons beside each row. Taps are
 * mapped to a row by (Y - m_StartY) / m_Height and to an action by X band. Moves reorder
 * ControlForm.m_OneTouchApps directly and rebuild the list view. Delete marks a slot empty only
 * after the red confirm button is pressed. Nothing is written until ControlForm saves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace OneTouch
{
	public class ControlPanel : UserControl
	{
		/// <summary>
		/// The 34 px row pitch is used both to place the icons in OnPaint and to turn a Y
		/// coordinate into a row.
		/// </summary>
		const int m_Height = 34;
		const int m_XDel = 2;
		/// <summary>
		/// With the list view at x 35 and 129 wide (Right 164), m_XDown is 166, m_XUp is 200 and
		/// m_StartY is 3+2 = 5.
		/// </summary>
		private readonly int m_XDown;
		private readonly int m_XUp;
		private readonly int m_StartY;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ListView AppsListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ImageList ImgListApps;
		private System.Windows.Forms.Button ButtonDelete;
        public ControlPanel()
		{
			InitializeComponent();
			this.AppsListView.Columns[0].Width = AppsListView.Width - m_XDel;
			this.m_StartY = this.AppsListView.Top + m_XDel;
			this.m_XDown = this.AppsListView.Right + 2;
			this.m_XUp = this.AppsListView.Right + 36;
			OneTouch.ControlForm.BuildOneTouchForm(this.AppsListView);
			if (this.AppsListView.Items.Count > 0)
			{
				this.AppsListView.Items[0].Selected = true;
			}
        }

        public void ReBuildList()
        {
            ControlForm.BuildOneTouchForm(AppsListView); 
        }

		private void OnPaint(object sender, PaintEventArgs e)
		{
			int yPos = m_StartY;

			// i runs from 1 to MaXOTApps and i-1 indexes the shared list. Up is disabled only on
			// the first slot, down only on the last, and all three icons are disabled on empty
			// slots.
			for(int i = 1; i <= ControlForm.MaXOTApps; i++)
			{
				if(ControlForm.m_OneTouchApps[i-1].IsEmpty == false)
				{
					e.Graphics.DrawIcon(OneTouch.ControlForm.m_DeleteImg, m_XDel, yPos);
					bool isFirst = (i == 1);
					bool isLast = (i == ControlForm.MaXOTApps);
					if(isFirst == false)
					{
						e.Graphics.DrawIcon(OneTouch.ControlForm.m_UpImg, m_XUp, yPos);
					}
					else
					{
						e.Graphics.DrawIcon(OneTouch.ControlForm.m_UpDisabled, m_XUp, yPos);
					}
					if(isLast == false)
					{
						e.Graphics.DrawIcon(OneTouch.ControlForm.m_DownImg, m_XDown, yPos);

					}
					else
					{
						e.Graphics.DrawIcon(OneTouch.ControlForm.m_DownDisabled, m_XDown, yPos);
					}
				}
				else
				{
					e.Graphics.DrawIcon(OneTouch.ControlForm.m_DeleteDisabled, m_XDel, yPos);
					e.Graphics.DrawIcon(OneTouch.ControlForm.m_UpDisabled, m_XUp, yPos);
					e.Graphics.DrawIcon(OneTouch.ControlForm.m_DownDisabled, m_XDown, yPos);
				}
				yPos += m_Height;
			}
		}

		/// <summary>
		/// The row is recovered from the confirm button's Top: a Top of 5+2*34 = 73 gives (73-5)/34
		/// = 2.
		/// </summary>
		private void OnDelete(object sender, EventArgs e)
		{
			ButtonDelete.Visible = false;

			Graphics g = this.CreateGraphics();
			g.DrawIcon(OneTouch.ControlForm.m_DeleteImg, m_XDel, this.ButtonDelete.Top);
			g.Dispose();
			this.MoveItemDelete((this.ButtonDelete.Top - m_StartY) / m_Height);
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{

			// Y = 80 gives (80-5)/34 = 2. Integer division truncates toward zero, so Y below
			// m_StartY still maps to row 0.
			int selected = (e.Y - m_StartY) / m_Height;
			if(selected < this.AppsListView.Items.Count)
			{
				this.AppsListView.Items[selected].Selected = true;
			}
		}

		/// <summary>
		/// Empty or out-of-range rows are ignored. A confirm button shown on another row gets its
		/// normal delete icon redrawn. X in [2,34) toggles the confirm, [m_XDown, +32) moves down
		/// and [m_XUp, +32) moves up.
		/// </summary>
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			int selected = (e.Y - m_StartY) / m_Height;
			if(selected >= ControlForm.m_OneTouchApps.Count || ControlForm.m_OneTouchApps[selected].IsEmpty == true)
			{
				return;
			}

			Graphics g = this.CreateGraphics();

			int yPos = m_StartY + selected * m_Height;
			if(ButtonDelete.Visible == true && yPos != ButtonDelete.Top)
			{
				g.DrawIcon(OneTouch.ControlForm.m_DeleteImg, m_XDel, this.ButtonDelete.Top);
			}
			if(selected < AppsListView.Items.Count && e.X >= m_XDel)
			{
				if(e.X < m_Height)
				{
					if(ButtonDelete.Visible == false)
					{
						ButtonDelete.Top = m_StartY + selected * m_Height;
						// The confirm button is placed at m_XDown, so while it is shown it covers
						// that row's down and up icons.
						ButtonDelete.Left = m_XDown;
						ButtonDelete.Visible = true;
						AppsListView.Items[selected].Selected = true;
						g.DrawIcon(OneTouch.ControlForm.m_DeleteNowImg, m_XDel, this.ButtonDelete.Top);
					}
					else
					{
						ButtonDelete.Visible = false;
						g.DrawIcon(OneTouch.ControlForm.m_DeleteImg, m_XDel, this.ButtonDelete.Top);
					}
				}
				else if(e.X >= m_XDown && e.X < m_XDown + 32)
				{
					// The last row cannot move down and row 0 cannot move up.
					if(selected != AppsListView.Items.Count - 1)
					{
						ButtonDelete.Visible = false;
						this.MoveItemDown(selected);
					}
				}
				else if(e.X >= m_XUp && e.X < m_XUp + 32)
				{
					if(selected != 0)
					{
						ButtonDelete.Visible = false;
						this.MoveItemUp(selected);
					}
				}
			}
			g.Dispose();
		}

		/// <summary>
		/// Removing and reinserting one place earlier swaps with the neighbour: for [A,B,C] at
		/// index 2 the result is [A,C,B]. Refresh then repaints the icons.
		/// </summary>
		private void MoveItemUp(int _ItemIdx)
		{
			OTApp item = OneTouch.ControlForm.m_OneTouchApps[_ItemIdx];
			ControlForm.m_OneTouchApps.Remove(item);
			ControlForm.m_OneTouchApps.Insert(_ItemIdx - 1, item);

			ControlForm.BuildOneTouchForm(AppsListView);
			AppsListView.Items[_ItemIdx - 1].Selected = true;

			this.Refresh();
		}

		private void MoveItemDown(int _ItemIdx)
		{
			OTApp item = OneTouch.ControlForm.m_OneTouchApps[_ItemIdx];
			// An unselected row is first highlighted and the UI thread pauses 500 ms so the
			// highlight shows before the move.
			if(AppsListView.Items[_ItemIdx].Selected == false)
			{
				AppsListView.Items[_ItemIdx].Selected = true;
				AppsListView.Refresh();
				Thread.Sleep(500);
			}

			ControlForm.m_OneTouchApps.Remove(item);
			ControlForm.m_OneTouchApps.Insert(_ItemIdx + 1, item);

			ControlForm.BuildOneTouchForm(AppsListView);
			AppsListView.Items[_ItemIdx + 1].Selected = true;

			this.Refresh();
		}

		/// <summary>
		/// The slot is marked empty and its row's image and text are updated in place from AppName
		/// without rebuilding the list, and the slot keeps its position.
		/// </summary>
		private void MoveItemDelete(int _ItemIdx)
		{
			OneTouch.ControlForm.m_OneTouchApps[_ItemIdx].IsEmpty = true;
			this.AppsListView.Items[_ItemIdx].ImageIndex = -1;
			this.AppsListView.Items[_ItemIdx].Text = ControlForm.m_OneTouchApps[_ItemIdx].AppName;

			this.Refresh();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlPanel));
            this.AppsListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ImgListApps = new System.Windows.Forms.ImageList();
            this.ButtonDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AppsListView
            // 
            this.AppsListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.AppsListView.Columns.Add(this.columnHeader1);
            this.AppsListView.FullRowSelect = true;
            this.AppsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.AppsListView.LargeImageList = this.ImgListApps;
            this.AppsListView.Location = new System.Drawing.Point(35, 3);
            this.AppsListView.Name = "AppsListView";
            this.AppsListView.Size = new System.Drawing.Size(129, 240);
            this.AppsListView.SmallImageList = this.ImgListApps;
            this.AppsListView.TabIndex = 4;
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
            // ButtonDelete
            // 
            this.ButtonDelete.BackColor = System.Drawing.Color.Red;
            this.ButtonDelete.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ButtonDelete.Location = new System.Drawing.Point(165, 213);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new System.Drawing.Size(66, 30);
            this.ButtonDelete.TabIndex = 5;
            this.ButtonDelete.Text = "Delete?";
            this.ButtonDelete.Visible = false;
            this.ButtonDelete.Click += new System.EventHandler(this.OnDelete);
            // 
            // ControlPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ButtonDelete);
            this.Controls.Add(this.AppsListView);
            this.Name = "ControlPanel";
            this.Size = new System.Drawing.Size(234, 250);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.ResumeLayout(false);
        }

		#endregion
	}
}
