using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A label model parameter finder describes how to automatically find one or more
	/// <see cref="ILabelModelParameter"/>s for a given label.
	/// </summary>
	public interface ILabelParameterProvider
	{
		/// <summary>
		/// Returns a series of one or more label model parameters for the given label
		/// and model.
		/// </summary>
		[NotNull]
		IEnumerable<ILabelModelParameter> GetParameters([NotNull] ILabel label, [NotNull] ILabelModel model );
	}
}
