/*
 * Provides two small value wrappers. The first holds an Int16 and reads its high byte as
 * accessibility ids. The second holds one byte and reads it as an ECipher.
 */
using System;

namespace SolveTo
{
    public class CT_Uint16
    {
        private Int16 value;

        public Int16 Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public CT_Uint16(Int16 val)
        {
            this.value = val;
        }

        public CT_Uint16() { }

        /// <summary>
        /// The cast to UInt16 makes the shift bring in zeros, so only the high byte is left. For
        /// example, 0x0305 gives 3, and -1 (0xFFFF) gives 0xFF.
        /// </summary>
        public Prot.Enums.EApAccessibilityIds AccessibilityIds { get { return (Prot.Enums.EApAccessibilityIds)((UInt16)value >> 8); } }
    }//class

    public class CT_Cipher
    {
        protected byte value;

        public CT_Cipher() { }
        public CT_Cipher(byte val)
        {
            this.value = val;
        }

        public CT_Cipher(Prot.Enums.ECipher val)
        {
            this.value = (byte)val;
        }

        /// <summary>
        /// Performs no range check, so a stored byte outside 0–3 comes back as an unnamed ECipher
        /// value.
        /// </summary>
        public Prot.Enums.ECipher Val { get { return (Prot.Enums.ECipher)value; } }

        public static readonly int SIZE = 1;
    }

} //SolveTo
