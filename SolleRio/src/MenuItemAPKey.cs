/*
 * Menu item that carries an access-point record, letting a click handler read back the chosen
 * entry from ApInfo.
 */
using System.Windows.Forms;

using SolleRio;

namespace SolleRio
{
    public class MenuItemAPKey : MenuItem
    {
        private GUIAPInfo m_apInfo;

        public GUIAPInfo ApInfo
        {
            set
            {
                m_apInfo = value;
            }
            get
            {
                return m_apInfo;
            }
        }
    }
}
