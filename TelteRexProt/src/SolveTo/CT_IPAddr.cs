using Util;

namespace SolveTo
{
	public class CT_IPAddr
	{
		// start Data Members

		private byte[] value;
		private int SIZE;

		public CT_IPAddr()
		{
		}

		/// <summary>
		/// Keeps the array reference as given, with no copy or length check.
		/// </summary>
		public CT_IPAddr(byte[] val)
		{
			this.value = val;
		}
		// start Data Members


		// start properties

		public byte[] Value
		{
			get 
			{
				// Returns a new 4-byte copy, so changing the result does not touch the stored
				// address. Throws if no value is set or it is shorter than 4.
				byte[] arr = new byte[4];
				arr[0] = this.value[0];
				arr[1] = this.value[1];
				arr[2] = this.value[2];
				arr[3] = this.value[3];
				return arr;
			}
			set
			{
				this.value = value;
			}
		}

		public int SZ 
		{
			get
			{
				return this.SIZE;
			}
			set
			{
				this.SIZE = value;
			}
		}
		// end properties

		// start public methods

		public override bool Equals
			(object obj)
		{
			// A raw byte array counts as equal when its bytes match, so the comparison is not
			// symmetric with byte[].
			byte [] byteObj = obj as byte[];
			bool res = false;
			if (byteObj != null)
			{
				res = Globals.IsEqual(this.value, byteObj);
			}
			else
			{
				CT_IPAddr ctObj = obj as CT_IPAddr;
				if (ctObj != null)
				{
					res = Globals.IsEqual(this.value, ctObj.value);
				}
				else
				{
					res = false;
				}
			}
			return res;
		}

		public override int GetHashCode()
		{
			if (null == this.value)
			{
				return 0;
			}
			else
			{
				// Hashes the bytes, as Equals compares them, so equal addresses in separate arrays
				// hash alike.
				int hash = 0;
				foreach (byte b in this.value)
					hash = hash * 31 + b;
				return hash;
			}
		}

		public override string ToString()
		{			
			return string.Format("{0}.{1}.{2}.{3}",this.value[0],
				this.value[1], this.value[2], this.value[3]);
		}
		// end public methods
	}
}
