/*
 * Wraps a 32-bit signed identifier in a mutable holder; SIZE gives its width as 4 bytes, matching
 * Int32.
 */
using System;
using Prot.Enums;

namespace SolveTo
{
    public class CT_CncId
    {
        private Int32 value;

        public Int32 Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public CT_CncId()
        {
        }

        public CT_CncId(Int32 cncId)
        {
            this.value = cncId;
        }

        /// <summary>
        /// 4 equals the byte size of the Int32 held in value.
        /// </summary>
        public static readonly int SIZE = 4 ;
    }
}
