/*
 * A checkbox-style contract with a checked state and key presses, both found on CheckBox.
 */
using System.Windows.Forms;

namespace CalnoLia.Interfaces
{
    public interface ICheckAble
    {
        bool Checked { get; set; }
        event KeyEventHandler KeyDown;
    }
}
