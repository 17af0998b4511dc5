using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// The context of a clipboard operation.
  /// </summary>
  public interface IPasteContext : zaldaNia.Support.ILookup {

    /// <summary>
    /// Gets the clipboard.
    /// </summary>
    [NotNull]
    IClipboard Clipboard { get; }

    /// <summary>
    /// Gets the graph the items come from.
    /// </summary>
    [NotNull]
    IGraph SourceGraph { get; }

    /// <summary>
    /// Gets the graph the items go to.
    /// </summary>
    [NotNull]
    IGraph TargetGraph { get; }
  }
}
