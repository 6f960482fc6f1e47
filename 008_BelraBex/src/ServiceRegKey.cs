using System;
using Microsoft.Win32;

namespace BelraBex
{
    /// <summary>
    /// The service's registry key as a client reads it: every read opens the key, reads and closes
    /// it, so each value is the one the service wrote last. Mono keeps a key's values from the
    /// time it was opened for as long as any handle on it stays open in the process.
    /// </summary>
    class ServiceRegKey
    {
        private RegistryKey m_Hive;
        private string m_KeyPath;
        private bool m_WriteAble;

        public ServiceRegKey(RegistryKey _Hive, string _KeyPath, bool _WriteAble)
        {
            m_Hive = _Hive;
            m_KeyPath = _KeyPath;
            m_WriteAble = _WriteAble;
        }

        public string GetStr(string _ValueStr, string _DefVal)
        {
            Util.RegKey Key = new Util.RegKey(m_Hive, m_KeyPath, m_WriteAble);
            string Val = Key.GetStr(_ValueStr, _DefVal);
            Key.Close();
            return Val;
        }

        public int GetInt(string _ValueStr, int _DefVal)
        {
            Util.RegKey Key = new Util.RegKey(m_Hive, m_KeyPath, m_WriteAble);
            int Val = Key.GetInt(_ValueStr, _DefVal);
            Key.Close();
            return Val;
        }

        /// <summary>
        /// Nothing stays open between reads.
        /// </summary>
        public void Close()
        {
        }
    }
}
