using System;
using Util;

namespace Comm
{
    /// <summary>
    /// Signal classes, weakest first; the value times two is the connection quality sent to the server.
    /// </summary>
    public enum StrengthType
    {
        Poor,
        Low,
        Good,
        VeryGood,
        Strong
    }

    /// <summary>
    /// An access point as the radio sees it: name (SSID), MAC (BSSID), signal, and the server's id for it.
    /// </summary>
    public abstract class AccessPoint : BaseObj
    {
        /// <summary>
        /// Lowest signal (dBm) of each class from Low up; below the Low bound is Poor.
        /// </summary>
        private static readonly int[] StrengthBounds = { -80, -70, -60, -50 };

        protected string m_Name = String.Empty;
        protected byte[] m_MacAddr = null;
        protected int m_Rssi = 0;
        protected long m_CnrID = 0;

        public string Name
        {
            get { return m_Name; }
        }

        public byte[] MacAddr
        {
            get { return m_MacAddr; }
        }

        /// <summary>
        /// Signal strength in dBm.
        /// </summary>
        public int Rssi
        {
            get { return m_Rssi; }
        }

        public StrengthType StrengthType
        {
            get
            {
                StrengthType st = StrengthType.Poor;
                for (int i = 0; i < StrengthBounds.Length; i++)
                {
                    if (m_Rssi >= StrengthBounds[i])
                    {
                        st = (StrengthType)(i + 1);
                    }
                }
                return st;
            }
        }

        /// <summary>
        /// The server's id of this access point (topology).
        /// </summary>
        public long CnrID
        {
            get { return m_CnrID; }
            set { m_CnrID = value; }
        }

        public override bool Equals(byte[] _CompArr)
        {
            return m_MacAddr != null && Globals.IsEqual(m_MacAddr, _CompArr);
        }

        public override bool EqualsBySsid(string _CompStr)
        {
            return _CompStr != null && m_Name == _CompStr;
        }
    }
}
