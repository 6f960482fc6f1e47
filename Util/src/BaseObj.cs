/*
 * Base for pooled list entries. Subclasses supply clearing, matching by byte array or by ssid
 * string, and binary save and load. The base keeps two flags: Free, which marks pool ownership,
 * and Valid, which the mark-and-sweep removal in SmartList uses.
 */
using System.IO;

namespace Util
{
    public abstract class BaseObj
    {
        private bool m_Free = false;
        private bool m_Valid = false;

        public abstract void Clear();
        public abstract bool Equals(byte[] _CompArr);

        public abstract bool EqualsBySsid(string _CompStr);

        public BaseObj() 
        {
            m_Valid = true;
        }

        /// <summary>
        /// Sets Valid back to true, so this entry survives the next RemoveInvalid after MarkInvalid
        /// has cleared every entry.
        /// </summary>
        public void Update()
        {
            m_Valid = true;
        }

        public bool Free
        {
            get
            {
                return m_Free;
            }
            set
            {
                m_Free = value;
            }
        }

        public virtual bool Valid
        {
            get
            {
                return m_Valid;
            }
            set
            {
                m_Valid = value;
            }
        }

        public abstract void Save(BinaryWriter _Writer, bool withoutSecretData);
        public abstract bool Load(BinaryReader _Reader);
    }
}
