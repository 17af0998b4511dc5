using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Helper methods for input mode contexts.
  /// </summary>
  public static class InputContextExtensions
  {
    /// <summary>
    /// Gets the folding view the given <see cref="IInputModeContext"/> belongs to.
    /// </summary>
    [CanBeNull]
    public static IFoldingView GetView([CanBeNull] this IInputModeContext context)
    {
      if (context == null)
      {
        return null;
      }

      var view = LookupExtensions.Get<IFoldingView>(context);
      if (view != null)
      {
        return view;
      }

      var graph = GraphExtensions.GetGraph(context);
      if (graph == null)
      {
        return null;
      }
      return LookupExtensions.Get<IFoldingView>(graph);
    }
  }
}
