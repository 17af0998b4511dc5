using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Interface for reparenting stripes by dragging them onto other stripes.
  /// </summary>
  public interface IReparentHandler2
  {
    /// <summary>
    /// Checks whether the given <paramref name="stripe"/> can be moved to a different parent.
    /// </summary>
    /// <param name="context">The context to use.</param>
    /// <param name="stripe">The stripe.</param>
    /// <returns>true iff the stripe can be moved</returns>
    bool CanReparent([NotNull] IInputModeContext context, [NotNull] IStripe stripe);

    /// <summary>
    /// Checks whether the given <paramref name="stripe"/> can be moved to the specified 
    /// <paramref name="newParent"/> and <paramref name="index"/>.
    /// </summary>
    /// <param name="context">The context to use.</param>
    /// <param name="stripe">The stripe.</param>
    /// <param name="newParent">The new parent stripe.</param>
    /// <param name="index">The index within the new parent.</param>
    /// <param name="gesture">The insert mode.</param>
    /// <returns>true iff the stripe can be moved to the new parent.</returns>
    bool IsValidParent([NotNull] IInputModeContext context, [NotNull] IStripe stripe, [NotNull] IStripe newParent, int index, ChildInsertMode gesture);

    /// <summary>
    /// Actually reparent the given stripe.
    /// </summary>
    /// <param name="context">The context to use.</param>
    /// <param name="movedStripe">The stripe.</param>
    /// <param name="newParent">The new parent.</param>
    /// <param name="index">The index within the new parent.</param>
    /// <param name="gesture">The insert mode.</param>
    void Reparent([NotNull] IInputModeContext context, [NotNull] IStripe movedStripe, [NotNull] IStripe newParent, int index, ChildInsertMode gesture);
  }
/// <summary>
  /// Enumerates navigation directions.
  /// </summary>
  public enum Direction
  {
    /// <summary>
    /// No direction.
    /// </summary>
    None,

    /// <summary>
    /// To the left.
    /// </summary>
    Left,

    /// <summary>
    /// To the right.
    /// </summary>
    Right,

    /// <summary>
    /// Upwards.
    /// </summary>
    Up,

    /// <summary>
    /// Downwards.
    /// </summary>
    Down,

    /// <summary>
    /// Parent and Child navigate along the stripe hierarchy rather than geometrically, unlike the
    /// four screen directions above.
    /// </summary>
    Parent,
    /// <summary>
    /// Navigates from a stripe to one of its child stripes.
    /// </summary>
    Child
  }
}
