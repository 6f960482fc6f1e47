/*
 * Caches the form logic's tab control statically; Tab returns null until Init has run.
 */
using CalnoLia.Interfaces;

namespace SolleRio 
{
    class GUIObj
    {
        static ITabCtl m_Tab;  

        public static void Init()
        {
            m_Tab = TelteRexFormLogic.UnqInst.TabCtl; 
        }

        public static ITabCtl Tab
        {
            get { return m_Tab; }
        }
    }
}
