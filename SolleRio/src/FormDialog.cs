/*
 * Base dialog form that centres itself over Owner on load, draws a 3-pixel black frame on paint
 * and closes with OK or Cancel. The empty constructor attaches none of these handlers, so a
 * derived form must hook them up. For example, an owner height of 320 and a dialog height of 120
 * give Top 100.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleRio
{
	/// <summary>
	/// Summary description for FormDialog.
	/// </summary>
	internal class FormDialog : Form
	{
		Pen				m_BlackPen;
		Rectangle		m_MyRect;

		private void EndDialog(DialogResult _DlgRes)
		{
			this.DialogResult = _DlgRes;
			Close();
		}

		protected void OnCancel(object sender, System.EventArgs e)
		{
			this.EndDialog(DialogResult.Cancel);
		}

		protected void OnOK(object sender, System.EventArgs e)
		{
			this.EndDialog(DialogResult.OK);
		}

		protected void OnFormLoad(object sender, System.EventArgs e)
		{
			// Owner must be set before the form loads, or Owner.Bounds throws.
			Top = (Owner.Bounds.Height - Bounds.Height) / 2;
			Left = (Owner.Bounds.Width - Bounds.Width) / 2;
			this.m_BlackPen = new Pen(Color.Black, 3);
			this.m_MyRect = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
		}

		protected void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_BlackPen.Dispose();
		}

		protected void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(this.m_BlackPen, m_MyRect);
		}

		public FormDialog()
		{
		}
	}
}
