using System.Windows;
using System.Windows.Controls;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A style of an item that is drawn with WPF elements: the base that the outline, segment and
  /// render size styles of nodes, edges, labels and ports derive from.
  /// </summary>
  public interface IUIElementStyle<TModelItem> : IStyle<TModelItem> where TModelItem : class, IModelItem
  {
    /// <summary>The template of the element that shows the item; it wins over <see cref="TemplateSelector"/>.</summary>
    DataTemplate Template { get; }

    /// <summary>Picks the template of the element for each item when no <see cref="Template"/> is set.</summary>
    DataTemplateSelector TemplateSelector { get; }

    /// <summary>The style's own tag, handed to the item's element.</summary>
    object StyleTag { get; }

    /// <summary>Gives the item's user tag to its element.</summary>
    IUserTagProvider UserTagProvider { get; }

    /// <summary>What the style adds to the lookup of its item's renderer.</summary>
    zaldaNia.Support.ITypeLookup ContextLookup { get; }
  }
}
