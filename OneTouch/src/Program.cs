/*
 * With a first argument, parses it as a slot index and runs the chooser form for that slot; a
 * non-numeric argument leaves -1, so closing the chooser saves nothing. Without arguments, runs
 * ControlForm and keeps it in a static field.
 */
using System;
using System.Windows.Forms;

namespace OneTouch
{
    static class Program
    {
        public static ControlForm m_ParentForm;

        [MTAThread]
        static void Main(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                int idx = -1;
                try
                {
                    idx = int.Parse(args[0]);
                }
                catch { }
                Application.Run(new ChooseAppForm(idx));
            }
            else
            {
                m_ParentForm = new ControlForm();
                Application.Run(m_ParentForm);
            }
        }
    }


}
