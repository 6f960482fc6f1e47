/*
 * Wraps one int in a mutable reference object; the parameterless constructor leaves Value at 0.
 */
namespace SolveTo
{
    public class CT_Uint32
    {
        private int value;

        public int Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public CT_Uint32()
        {
        }
        public CT_Uint32(int val)
        {
            this.value = val;
        }
    }
}
