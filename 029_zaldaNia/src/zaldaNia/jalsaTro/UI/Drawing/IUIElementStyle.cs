using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A style of an item that is drawn with WPF elements: the base that the outline, segment and
  /// render size styles of nodes, edges, labels and ports derive from.
  /// </summary>
  public interface IUIElementStyle<TModelItem> : IStyle<TModelItem> where TModelItem : class, IModelItem
  {
  }
}
