/*
 * Declares the delegate shapes for adding an item to a list view and for signalling exit.
 */
using System.Windows.Forms;

namespace OneTouch
{
    public delegate void AddObjectToListDlgt(ListView lst, ListViewItem newItm);
    public delegate void ExitDlgt();
}
