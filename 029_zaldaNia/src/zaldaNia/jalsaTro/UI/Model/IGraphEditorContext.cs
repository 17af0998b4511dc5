/*
 * Gives clipboard handlers a paste support object, non-null source and target graphs, and a
 * lookup.
 */
using zaldaNia.Canvas;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IGraphEditorContext : ILookupSource {
    [NotNull]
    PasteSupport Clipboard { get; }

    [NotNull]
    IGraph SourceGraph { get; }
    [NotNull]
    IGraph TargetGraph { get; }
  }
}
