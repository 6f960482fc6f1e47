namespace CalnoLia.Interfaces
{
    /// <summary>
    /// It abstracts the creation of a dialog box factory which should produce instances
    /// of the dialogs used for a specific device.
    /// </summary>
    public interface IDialogFactory
    {
        /// <summary>
        /// Both returned interfaces expose Dispose; the caller disposes each dialog it gets.
        /// </summary>
        IEditBox GetNewEditBox();
        IAboutDlg GetNewAboutDlg();
    }
}
