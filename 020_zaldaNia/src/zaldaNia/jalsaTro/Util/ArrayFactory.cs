using System;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Creates arrays whose element type is known only at run time.
	/// </summary>
	public static class ArrayFactory
	{
		/// <summary>A new array of the given element type and length.</summary>
		public static Array AsInsets(Type elementType, int length)
		{
			return Array.CreateInstance(elementType, length);
		}
	}
}
