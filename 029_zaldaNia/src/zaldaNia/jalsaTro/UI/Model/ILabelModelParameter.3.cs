using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A parameter of a label model that places a label.
	/// </summary>
	public interface ILabelModelParameter : ICloneable {

		/// <summary>
		/// The model this parameter belongs to.
		/// </summary>
		[NotNull]
		ILabelLayoutModel Model { get; }

		/// <summary>
		/// Determines whether this parameter can be used for the given label.
		/// </summary>
		bool Supports([NotNull] ILabel label);
	}
}
