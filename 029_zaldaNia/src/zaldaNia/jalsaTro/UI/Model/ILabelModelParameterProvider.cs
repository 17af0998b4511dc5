using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides model parameters for labels.
  /// </summary>
  public interface ILabelModelParameterProvider
  {
    /// <summary>
    /// Gets the parameters for the given label and model.
    /// </summary>
    [NotNull]
    IEnumerable<ILabelModelParameter> GetParameters([NotNull] ILabel label, [NotNull] ILabelModel model);
  }
}
