/*
 * Provides platform-specific UI objects behind shared interfaces: the factory chooses Pocket PC or
 * other dialog classes, the input panel reports fixed values, and the radio button exposes a
 * CheckBox's Checked state and KeyDown event through ICheckAble.
 */
using CalnoLia.Interfaces;
using Util;
using System.Windows.Forms;
using System.Drawing;

namespace PelnoDor
{
  internal class SmrtPhnDlgFactory : IDialogFactory
  {
    public IEditBox GetNewEditBox()
    {
      // Checked on every call, so each call builds a new object for the detected platform.
      if (PlatformDetector.IsPocketPC())
      {
        return new PPCEditBoxForm();
      }
      else
      {
        return new SmrtPhnEditBox();
      }
    }

    public IAboutDlg GetNewAboutDlg()
    {
      if (PlatformDetector.IsPocketPC())
      {
        return new PPCAboutDialog();
      }
      else
      {
        return new SmrtPhnAbout();
      }
    }
  }

  public class SmrtPhnInputPnl : IInputPnl, IEnabledAble
  {
    #region IInputPnl Members

    public Rectangle Bounds
    {
      // Zero location and size.
      get { return new Rectangle(); }
    }

    public bool Enabled
    {
      get
      {
          return true;
      }
      // Assignments are ignored, so Enabled always reads true.
      set
      {

      }
    }

    #endregion
}

  public class SmrtPhnRadioBtn : CheckBox, ICheckAble
  {
    public SmrtPhnRadioBtn()
    {
    }

    #region ICheckAble Members

    bool ICheckAble.Checked
    {
      get
      {
        return Checked;
      }
      set
      {
        Checked = value;
      }
    }

    /// <summary>
    /// Handlers attach to the CheckBox's own KeyDown event.
    /// </summary>
    event KeyEventHandler ICheckAble.KeyDown
    {
      add
      {
        KeyDown += value;
      }
      remove
      {
        KeyDown -= value;
      }
    }

    #endregion
  }
}
