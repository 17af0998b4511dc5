using System.Collections.Generic;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides location model parameters for ports.
  /// </summary>
  public interface IPortParameterProvider
  {
    /// <summary>
    /// Returns a list of <see cref="zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter"/>
    /// that can be associated to a specified port.
    /// </summary>
    /// <param name="port">The port.</param>
    /// <param name="model">The model, the port is related to.</param>
    [NotNull]
    IEnumerable<IPortLocationModelParameter> GetParameters([NotNull] IPort port, [NotNull] IPortLocationModel model);
  }
}
