namespace qAP9
{

	/// <summary>
	/// A simple mutable integer array with possibility to set/get values and its length. </summary>
	internal class IntArray
	{
		private int[] values;
		private int length;

		public IntArray(int size)
		{
			values = new int[size];
			length = size;
		}

		public virtual void a(int index, int value)
		{
			values[index] = value;
		}

		public virtual int a(int index)
		{
			if (index > this.a() - 1)
			{
				return values[this.a() - 1];
			}
			return values[index];
		}

		public virtual int a()
		{
			return length;
		}
	}

}
