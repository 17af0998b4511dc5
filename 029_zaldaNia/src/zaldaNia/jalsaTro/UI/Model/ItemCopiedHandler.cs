using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Called when an item has been copied.
  /// </summary>
  public delegate void ItemCopiedHandler([NotNull] IModelItem original, [NotNull] IModelItem copy);
}
