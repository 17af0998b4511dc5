using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// An item that owns labels.
  /// </summary>
  public interface ILabelOwner : IModelItem
  {
    /// <summary>
    /// Gets the labels.
    /// </summary>
    [NotNull]
    IListEnumerable<ILabel> Labels { get; }
  }
}
