using System;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Generic map entry interface originally defined in Java.
	/// </summary>
	public interface IMapEntry
	{
		/// <summary>
		/// Returns the key corresponding to this entry.
		/// </summary>
		Object Key { get; }
		
		/// <summary>
		/// Returns the value corresponding to this entry.
		/// </summary>
		Object Value { get; }

		/// <summary>
		/// Replaces the value corresponding to this entry with the specified
		/// value
		/// </summary>
		Object SetValue(Object value);
	}
}
