/*
 * A button contract made only of Control members, so any Windows Forms control can implement it
 * without extra code.
 */
using System;
using System.Windows.Forms;

namespace CalnoLia.Interfaces
{
    public interface IBtnCtl
    {
        bool Visible { get; set; }
        string Text { get; set; }
        bool Enabled { get; set; }
        event EventHandler Click;
        event KeyEventHandler KeyDown;
        bool Capture { get; set; }
    }
}
