using System;
using System.Threading;
using Microsoft.Win32;

namespace BelraBex
{
    /// <summary>
    /// The service's registry key as one process reads what another wrote (a client the service's
    /// values, the service a client's): every read opens the key, reads and closes it, so each value
    /// is the one written last. Mono keeps a key's values from the
    /// time it was opened for as long as any handle on it stays open in the process.
    /// </summary>
    public class ServiceRegKey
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
            return Read(_ValueStr, _DefVal) as string;
        }

        public int GetInt(string _ValueStr, int _DefVal)
        {
            return (int)Read(_ValueStr, _DefVal);
        }

        /// <summary>
        /// Mono rewrites the key's file in place: a read while the service writes finds no values,
        /// and is made again.
        /// </summary>
        private object Read(string _ValueStr, object _DefVal)
        {
            for (int i = 0; i < 20; i++)
            {
                RegistryKey key = m_WriteAble ? m_Hive.CreateSubKey(m_KeyPath) : m_Hive.OpenSubKey(m_KeyPath);
                if (key == null)
                {
                    break;
                }
                int count = key.ValueCount;
                object val = key.GetValue(_ValueStr, _DefVal);
                key.Close();
                if (count > 0)
                {
                    return val;
                }
                Thread.Sleep(10);
            }
            return _DefVal;
        }

        /// <summary>
        /// Nothing stays open between reads.
        /// </summary>
        public void Close()
        {
        }
    }
}
