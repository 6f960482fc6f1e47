/*
 * Defines small wrapper types for protocol values: a six-byte MAC address with parsing, equality,
 * hashing and text output, a one-byte service type readable as an enum, a one-byte network type
 * with two named constants, and a double. The dashed text that the MAC wrapper's ToString produces
 * can be fed back to its string constructor, because that constructor strips the dashes first.
 */
using System;

using Prot.Enums;

namespace SolveTo
{
    public class CT_MacAddr
    {
        private byte[] value;
        
        public byte[] Value
        {
            get { return value; }
        }
        
        public CT_MacAddr()
        {
        }
        
        public CT_MacAddr(string val)
        {
            val = val.Replace("-", "");
            byte[] bVal = new byte[6];

            // Reads two hex digits per byte: for "00-1A-..." the second byte is 1*16 + 10 = 26.
            // Fewer than 12 digits throws IndexOutOfRangeException, a non-hex character throws
            // FormatException, and characters past the twelfth are ignored.
            for (int cnt = 0; cnt < 6; cnt++)
            {
                byte high = byte.Parse(val[cnt * 2].ToString(), System.Globalization.NumberStyles.HexNumber);
                high = (byte)(high * 16);
                byte low = byte.Parse(val[cnt * 2 + 1].ToString(), System.Globalization.NumberStyles.HexNumber);
                bVal[cnt] = (byte)(high + low);
            }
            this.value = bVal;
        }
        
        public CT_MacAddr(byte[] val)
        {
            // A longer array is cut to its first six bytes in a new array, while an array of six
            // or fewer bytes, or null, is kept as the same reference.
            if (val != null && val.Length > 6)
            {
                value = new byte[6];
                value[0] = val[0];
                value[1] = val[1];
                value[2] = val[2];
                value[3] = val[3];
                value[4] = val[4];
                value[5] = val[5];
            }
            else
                this.value = val;
        }

        public override bool Equals(object obj)
        {
            byte[] bMac = obj as byte[];
            bool res = false;
            if (bMac != null)
                res = Util.Globals.IsEqual(this.value, bMac);
            else
            {
                CT_MacAddr ctMac = obj as CT_MacAddr;
                if (ctMac != null)
                    res = Util.Globals.IsEqual(this.value, ctMac.value);
                else
                    res = false;
            }

            return res;
        }

        public override int GetHashCode()
        {
            if (this.value == null)
                return 0;
            int hash = 0;
            foreach (byte b in this.value)
                hash = hash * 31 + b;
            return hash;
        }

        public override string ToString()
        {
            return BitConverter.ToString(this.value);
        }
    }
    
    public class CT_ApServiceType
    {
        public static readonly int SIZE = 1;
        
        private byte value;
        public byte Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public Prot.Enums.EServiceType ServiceType
        {
            get { return (Prot.Enums.EServiceType)value; }
        }
    }
    
    public class CT_NetworkType
    {
        public static readonly byte INFRASTRUCTURE = 0x0;
        public static readonly byte ADHOC = 0x1;
        public static readonly int SIZE = 1;

        private byte value;

        public CT_NetworkType()
        {
        }
        public CT_NetworkType(byte val)
        {
            this.value = val;
        }

    }

    public class CT_Double
    {
        private double value;

        public CT_Double()
        {
        }
        public CT_Double(double val)
        {
            this.value = val;
        }
    }
}
