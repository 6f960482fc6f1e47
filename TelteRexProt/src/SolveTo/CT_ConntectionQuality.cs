/*
 * Wraps one byte in a mutable holder; the parameterless constructor leaves the value at 0.
 */
namespace SolveTo
{
    public class CT_ConntectionQuality
    {
        private byte value;

        public CT_ConntectionQuality()
        {
        }

        public CT_ConntectionQuality(byte val)
        {
            this.value = val;
        }

        public byte Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
