using zaldaNia.Annotations;
using zaldaNia.Graph.Input;
using zaldaNia.Utils;
using zaldaNia.Geometry;
using zaldaNia.Graph;
namespace Viewer
{
    /// <summary>
    /// Provides event data for a modification to a selection model of an <see cref="IInputModeContext"/>.
    /// </summary>
    /// <typeparam name="T">A subtype of <see cref="IModelItem"/> that determines the item type of
    /// <see cref="Selection"/>.</typeparam>
    public class SelectionChangedEventArgs<T> : InputModeContextEventArgs
        where T: IModelItem
    {
        /// <summary>
        /// Set only through the private Selection setter during construction, so it stays fixed for
        /// the life of the event.
        /// </summary>
        private ISelectionModel<T> selection;

        /// <summary>
        /// Initializes a new <see cref="SelectionChangedEventArgs{T}"/> with the specified context and selection.
        /// </summary>
        /// <param name="context">The context for which this event argument is provided.</param>
        /// <param name="selection">The selection that has changed.</param>
        public SelectionChangedEventArgs([NotNull]IInputModeContext context, [NotNull]ISelectionModel<T> selection)
            : base(context)
        {
            // The value is stored as given; a null argument is not rejected here despite the
            // NotNull annotation.
            this.Selection = selection;
        }
    /// <summary>
    /// Gets the selection that has changed.
    /// </summary>
[NotNull]
        public ISelectionModel<T> Selection {
            get {
                return selection;
            }
// Private so handlers can read but never replace the selection model; the model's own contents may
// still change.
private set {
                selection = value;
            }
        }
    }
}
