/*
 * Implements the input panel interfaces with fixed answers: the bounds are an empty rectangle,
 * Enabled is always true, and assignments to Enabled are ignored.
 */
using System.Drawing;
using System.Windows.Forms;
using CalnoLia.Interfaces;


namespace CalnoLia.SPControls
{
    public class SmrtPhnInputPnl : IInputPnl,IEnabledAble
    {
        public Rectangle Bounds
        {
            get { return new Rectangle(); }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
            set
            {
                return ;
            }
        }
    }

}
