using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Provides a mechanism to determine the possible <see cref="ILabelModelParameter">label model parameters</see>.
	/// </summary>
	public interface ILabelParameterProvider {
		/// <summary>
		/// Returns the possible <see cref="ILabelModelParameter">label model parameters</see> for the given
		/// <paramref name="label"/>.
		/// </summary>
		/// <param name="label">The label for which to find model parameters.</param>
		/// <param name="model">The model instance the label is contained in.</param>
		/// <returns>A collection of label model parameters.</returns>
		[NotNull]
		IEnumerable<ILabelModelParameter> GetParameters([NotNull] ILabel label,
		                                                 [NotNull] ILabelLayoutModel model);
		}
}
