using System.Diagnostics.CodeAnalysis;
using System.Windows;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Input;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Encapsulates a delegate used for graph events that relate to items.
  /// </summary>
  /// <param name="source">The event source. This may be an <see cref="IGraph"/> or an <see cref="IFoldedGraph"/>.</param>
  /// <param name="eventArgs">An instance containing the event data.</param>
  public delegate void ItemChangedHandler<T>(object source, ItemEventArgs<T> eventArgs) where T : class;

  /// <summary>
  /// Event Handler for changed preferred sizes.
  /// </summary>
  public delegate void LabelSizeChangedHandler(ILabel label, SizeD oldPreferredSize);

  /// <summary>
  /// Event Handler for changed label text.
  /// </summary>
  public delegate void LabelTextChangedHandler(ILabel label, string oldText);
}
