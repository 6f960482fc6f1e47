using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelnoDor
{
	/// <summary>
	/// Base dialog form that centres itself over its owner and draws a black border.
	/// </summary>
	internal class PPCFormDialog : System.Windows.Forms.Form
	{
		private System.Drawing.Pen              m_BlackPen;
		private Rectangle                       m_MyRect;

		protected void OnCancel( object sender, System.EventArgs e )
		{
			EndDialog( System.Windows.Forms.DialogResult.Cancel );
		}

		protected void OnOK( object sender, System.EventArgs e )
		{
			EndDialog( System.Windows.Forms.DialogResult.OK );
		}

		protected void OnFormLoad( object sender, System.EventArgs e )
		{
			// Owner must be set before load. Centres using only the owner's size, e.g. owner
			// height 320 and dialog height 200 give Top 60.
			this.Top = ( Owner.Bounds.Height - this.Bounds.Height ) / 2;
			this.Left = ( Owner.Bounds.Width - this.Bounds.Width ) / 2;
			m_BlackPen = new Pen( Color.Black, 3 );
			m_MyRect = new Rectangle();
			m_MyRect.X = 0;
			m_MyRect.Y = 0;
			m_MyRect.Width = this.Bounds.Width;
			m_MyRect.Height = this.Bounds.Height;
		}

		protected void OnFormClosing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// The border's pen stays until Dispose: a paint may still come while the dialog closes.
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && m_BlackPen != null )
			{
				m_BlackPen.Dispose();
			}
			base.Dispose( disposing );
		}

		protected void OnPaint( object sender, PaintEventArgs e )
		{
			e.Graphics.DrawRectangle( m_BlackPen, m_MyRect );
		}

		private void EndDialog( DialogResult _DlgRes )
		{
			// Set the result before closing so ShowDialog returns it to the caller.
			DialogResult = _DlgRes;
			Close();
		}
	}
}
