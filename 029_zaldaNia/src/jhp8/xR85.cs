/*
 * A byte-backed enum of value kinds, numbered implicitly from Int as 0 through Complex as 6.
 */
using System;
using System.Reflection;

namespace jhp8
{
	[Obfuscation(Exclude = false, StripAfterObfuscation = false)]
	public enum xR85 : byte
	{
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Int,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Long,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Float,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Double,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		String,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Boolean,
		/// <summary>
		/// Because the values are implicit, inserting or reordering members shifts every byte value
		/// that follows, including this final 6.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Complex
	}
}
