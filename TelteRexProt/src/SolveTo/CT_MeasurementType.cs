/*
 * Keeps a mask of measurement type flags as bytes. AddMsrType ORs a flag into it, GetVal reads the
 * first four bytes back as an int, and ToString names the set flags.
 */
using System;
using System.Collections;

namespace SolveTo
{
	public class CT_MeasurementType
	{
		protected byte [] value;

		public CT_MeasurementType()
		{
			this.value = new byte[Util.BaseParams.IPAddressLength];
		}

		public CT_MeasurementType(Prot.Enums.EMsrType msrType)
		{
			AddMsrType(msrType);
		}

		public void AddMsrType(Prot.Enums.EMsrType msrType)
		{
			BitArray msrBitArray, oldBitArray;

			// The flag goes into a 32-bit BitArray, is ORed with the stored bytes when there are
			// any, and is written back as four bytes. A stored mask of 1 plus a flag of 2 reads 3.
			int[] values = new int[1] { (int)msrType };
			msrBitArray = new BitArray(values);
			if (this.value != null)
			{
				oldBitArray = new BitArray(value);
				msrBitArray = oldBitArray.Or(msrBitArray);
			}

			this.value = new byte[msrBitArray.Length / 8];
			msrBitArray.CopyTo(this.value, 0);

		}
		public CT_MeasurementType(byte[] val)
		{
			this.value = val;
		}

		public int GetVal()
		{
			return BitConverter.ToInt32(value, 0);
		}

		public override string ToString()
		{
			string res = "";

			int val = this.GetVal();

			// A zero value prints "None"; a nonzero value with none of the four flags below gives
			// an empty string.
			if (val == 0)
			{
				res = "None";
			}

			if ((val & (int)Prot.Enums.EMsrType.MSR_TYPE_ACCESSIBILITY_STATE_CHANGED) != 0)
			{
				res += " AccChgd";
			}

			if ((val & (int)Prot.Enums.EMsrType.MSR_TYPE_CAPTIVE_PORTAL_DETECTED) != 0)
			{
				res += " CP";
			}

			if ((val & (int)Prot.Enums.EMsrType.MSR_TYPE_DEFAULT_AP) != 0)
			{
				res += " DfAP";
			}

			if ((val & (int)Prot.Enums.EMsrType.MSR_TYPE_LONG_TRIP_MEASURED) != 0)
			{
				res += " LngTrp";
			}

			return res.TrimStart(' ');
		}
	}
}
