/*
 * Static wrappers over MessageBox. Every box except Crash uses the shared ModuleName as its
 * caption, and the question boxes turn the user's choice into a bool.
 */
using System.Windows.Forms;

namespace Util
{
    public class MsgBox
    {
        public static string ModuleName = string.Empty;
        public static void Show(string _MsgText)
        {
            MessageBox.Show(_MsgText, ModuleName);
        }

        public static bool Que(string _MsgText)
        {
            // Yes is the default button. Any other result, including dismissing the box, counts as
            // false.
            return MessageBox.Show(_MsgText, ModuleName, MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        public static bool WarnOkCancel(string _MsgText)
        {
            return MessageBox.Show(_MsgText, ModuleName, MessageBoxButtons.OKCancel, 
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.OK;
        }

        public static void Warn(string _MsgText)
        {
            MessageBox.Show(_MsgText, ModuleName, MessageBoxButtons.OK,
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Crash(string _CrashRes)
        {
            // Here the argument becomes the caption and the text is fixed. Button2 makes No the
            // default answer.
            return MessageBox.Show("Internal Error - Close?",
                _CrashRes, MessageBoxButtons.YesNo, MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button2);
        }
    }
}
