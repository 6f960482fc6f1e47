/*
 * Builds a fixed-size, topmost dialog whose message label fills the space above a bottom panel
 * holding OK and Cancel; ShowMsg sets the message and runs it modally, returning true only for OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Comm
{
    /// <summary>
    /// A modal message with OK and Cancel, shown by the service itself.
    /// </summary>
    public class SpecialDialog : Form
    {
        private Label m_MsgLbl;
        private Button m_OkBtn;
        private Button m_CancelBtn;

        public SpecialDialog()
        {
            m_MsgLbl = new Label();
            m_OkBtn = new Button();
            m_CancelBtn = new Button();
            Panel btnPanel = new Panel();

            m_MsgLbl.Dock = DockStyle.Fill;
            m_MsgLbl.Padding = new Padding(6);

            m_OkBtn.Text = "OK";
            // A button's DialogResult closes the modal dialog with that result, so neither button
            // needs a click handler.
            m_OkBtn.DialogResult = DialogResult.OK;
            m_OkBtn.Dock = DockStyle.Left;
            m_CancelBtn.Text = "Cancel";
            m_CancelBtn.DialogResult = DialogResult.Cancel;
            m_CancelBtn.Dock = DockStyle.Right;

            btnPanel.Dock = DockStyle.Bottom;
            btnPanel.Height = 30;
            btnPanel.Controls.Add(m_OkBtn);
            btnPanel.Controls.Add(m_CancelBtn);

            // The panel is added after the label so that it docks to the bottom first and the
            // label fills only the space that remains.
            Controls.Add(m_MsgLbl);
            Controls.Add(btnPanel);
            // Enter acts as OK and Escape as Cancel.
            AcceptButton = m_OkBtn;
            CancelButton = m_CancelBtn;
            Text = Util.MsgBox.ModuleName;
            ClientSize = new Size(240, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            TopMost = true;
        }

        /// <summary>
        /// Shows _Text modally: true for OK, false for Cancel or closing.
        /// </summary>
        public bool ShowMsg(string _Text)
        {
            m_MsgLbl.Text = _Text;
            return ShowDialog() == DialogResult.OK;
        }
    }
}
