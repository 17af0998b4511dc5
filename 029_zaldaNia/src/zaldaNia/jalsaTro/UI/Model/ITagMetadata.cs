using System;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface provides type information for an <see cref="zaldaNia.Canvas.Model.IValueMap{K,V}"/>.
	/// </summary>
	public interface ITagMetadata
	{
		/// <summary>
		/// Gets the type of keys.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Type.get",
			Justification = "We want to provide type information about mappers. This is only meaningful with the type name here.")]
		Type KeyType { get; }

		/// <summary>
		/// Gets the type of values.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Type.get",
			Justification = "We want to provide type information about mappers. This is only meaningful with the type name here.")]
		Type ValueType { get; }
	}
}
