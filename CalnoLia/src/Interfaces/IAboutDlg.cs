/*
 * Lets IDialogFactory hand out an about dialog that any Form satisfies.
 */
namespace CalnoLia.Interfaces
{
    public interface IAboutDlg
    {
        System.Windows.Forms.Form Owner { get; set; }
        System.Windows.Forms.DialogResult ShowDialog();
        void Dispose();
    }
}
