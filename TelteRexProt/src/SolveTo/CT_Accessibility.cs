/*
 * Wraps a 16-bit accessibility value whose high byte holds an EApAccessibilityIds id.
 */
using System;
using Prot.Enums;
using SolveTo;
using Util;

namespace SolveTo
{
	public class CT_Accessibility
	{

		// start data members

		protected Int16			value;




		// cst
		public CT_Accessibility() 
		{
		}

		public CT_Accessibility(Int16 val)
		{
			this.value = val;
		}

		public CT_Accessibility(int val)
		{
			this.value = (Int16) val;
		}

		/// <summary>
		/// Id 3 is stored as 768 (3 &lt;&lt; 8). AccessibilityIds casts to UInt16 before shifting,
		/// so a set top bit is not sign-extended, and it reads 3 back.
		/// </summary>
		public CT_Accessibility(EApAccessibilityIds val)
		{
			this.value = (Int16)val;
			this.value = (Int16)(this.value << 8);
		}
		// end cst

		// start properties

		public Int16 Value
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

		public EApAccessibilityIds AccessibilityIds
		{
			get
			{
				return (EApAccessibilityIds)((UInt16)this.value >> 8);
			}
		}
		// end properties
	}
}
