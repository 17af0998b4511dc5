using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A parameter of a port location model that places a port.
	/// </summary>
	public interface IPortLocationModelParameter : ICloneable {

		/// <summary>
		/// The model this parameter belongs to.
		/// </summary>
		[NotNull]
		IPortLocationModel Model { get; }

		/// <summary>
		/// Determines whether this parameter can be used for the given port owner.
		/// </summary>
		bool Supports([NotNull] IPortOwner portOwner);
	}
}
