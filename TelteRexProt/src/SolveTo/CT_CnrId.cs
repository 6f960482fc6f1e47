/*
 * Wraps a 64-bit signed identifier in a mutable holder; the parameterless constructor leaves it 0.
 */
using System;
using Prot.Enums;

namespace SolveTo
{
    public class CT_CnrID
    {
        private Int64 value;

        public CT_CnrID()
        {
        }

        public CT_CnrID(Int64 val)
        {
            this.value = val;
        }

        public long Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
