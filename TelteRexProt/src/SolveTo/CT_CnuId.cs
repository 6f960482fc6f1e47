/*
 * Wraps an int id that defaults to zero; SIZE gives its fixed width of four bytes.
 */
using Prot.Enums;
using Util;

namespace SolveTo
{
	public class CT_CnuId
	{
        private int value;
        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public CT_CnuId()
        {
        }

        public CT_CnuId(int value)
        {
            this.value = value;
        }

        public static readonly int SIZE = 4;
	}
}
