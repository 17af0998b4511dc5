using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Provides the label model parameters for <see cref="ILabel">ILabels</see>.
  /// </summary>
  public interface ILabelModelParameterProvider
  {

    /// <summary>
    /// Returns an enumerator of label model parameters that describe placements that are generally valid
    /// for the given label and the given model.
    /// </summary>
    [NotNull]
    System.Collections.Generic.IEnumerable<ILabelModelParameter> GetParameters([NotNull] ILabel label, [NotNull] ILabelModel model);
  }
}
