using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// An action that is performed on a model item.
  /// </summary>
  public interface IItemAction
  {
    /// <summary>
    /// Performs the action on the given item.
    /// </summary>
    /// <param name="context">The action context.</param>
    /// <param name="args">The action arguments.</param>
    /// <param name="item">The item.</param>
    void Perform([NotNull] ActionContext context, [NotNull] ItemActionArgs args, [NotNull] IModelItem item);
  }
}
