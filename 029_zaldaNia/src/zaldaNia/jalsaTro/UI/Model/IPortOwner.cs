using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// An item that owns ports.
  /// </summary>
  public interface IPortOwner : IModelItem
  {
    /// <summary>
    /// Gets the ports.
    /// </summary>
    [NotNull]
    IListEnumerable<IPort> Ports { get; }
  }
}
