using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Logic for reparenting stripes.
    /// </summary>
    public interface IStripeReparentHandler
    {
        /// <summary>
        /// Determines whether a stripe can be re-parented.
        /// </summary>
        bool CanReparent([NotNull] IInputModeContext context, [NotNull] IStripe stripe);


        /// <summary>
        /// Determines whether the given stripe can be moved to the new parent at the given index.
        /// </summary>
        bool IsValidParent([NotNull] IInputModeContext context, [NotNull] IStripe stripe, [NotNull] IStripe newParent, int index, ReparentGesture gesture);

        /// <summary>
        /// Moves the stripe to the new parent at the specified index.
        /// </summary>
        void Reparent([NotNull] IInputModeContext context, [NotNull] IStripe movedStripe, [NotNull] IStripe newParent, int index, ReparentGesture gesture);
    }
}
