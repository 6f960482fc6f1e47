/*
 * Holds one unsigned 32-bit value that starts at 8 and can be read and changed through Member.
 */
using System;

namespace telterex.cl
{
    public class Test
    {
        public UInt32 Member
        {
            get { return member; }
            set { member = value; }
        }

        private UInt32 member = 8;
    }
  
}
