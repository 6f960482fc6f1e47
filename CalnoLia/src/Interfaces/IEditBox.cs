/*
 * A text-entry dialog from IDialogFactory.GetNewEditBox; callers set APName and Owner, then read
 * back EditText and DialogResult.
 */
using System.Windows.Forms;

namespace CalnoLia.Interfaces
{
    public interface IEditBox
    {
        Form Owner { get; set; }
        DialogResult ShowDialog();
        string EditText { get; }
        DialogResult DialogResult { get; }
        string APName { get; set; }
        void Dispose();
    }
}
