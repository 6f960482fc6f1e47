/*
 * Holds a byte array by reference without copying it; the default constructor leaves it null.
 */
namespace SolveTo
{
    public class CT_SSID
    {
        private byte[] value; 

        public CT_SSID() {} 
        public CT_SSID(byte[] val)
        { 
            this.value = val;
        }

        public byte[] Value 
        { 
            get{ return this.value;} 
            set{ this.value = value;} 
        }
    }
}
