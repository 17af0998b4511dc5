using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Implementations of this interface are notified when a new port is dropped.
  /// </summary>
  public interface IPortDropCallback
  {
    /// <summary>
    /// Called before the final location for the created port is determined.
    /// </summary>
    void OnPortDrop([NotNull] IDropContext context,
        [NotNull] Canvas.Input.InputModeEventArgs args, PointD suggestedLocation, [NotNull] Model.IPort port);
  }
}
