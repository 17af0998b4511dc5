namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Geometry.Structs;

    /// <summary>
    /// Stores information about the current state of an input action.
    /// </summary>
    public class InputEventArgs
    {
        /// <summary>
        /// Enum that represents state change of the context.
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// No state change occurred.
            /// </summary>
            None,
            /// <summary>
            /// An action was started.
            /// </summary>
            ActionStarted,
            /// <summary>
            /// The current action now is executed.
            /// </summary>
            IntermediateAction,
            /// <summary>
            /// The action was finished.
            /// </summary>
            ActionEnded
        }

        readonly IInputModeContext context;
        /// <summary>
        /// Null when the action has no position, as with the overload that omits a location.
        /// </summary>
        readonly System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> location;
        readonly InputEventArgs.EventType type;
        readonly object tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputEventArgs"/> class.
        /// </summary>
        /// <param name="context">The <see cref="IInputModeContext"/> which was consumed.</param>
        /// <param name="type">The <see cref="EventType"/>.</param>
        /// <param name="location">The current location.</param>
        /// <param name="tag">A tag that stores additional information.</param>
        public InputEventArgs([CanBeNull]IInputModeContext context,
            EventType type,
            System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> location,
            [CanBeNull]object tag)
        {
            // Every field is assigned once here and is readonly, so an instance never changes
            // after construction.
            this.context = context;
            this.type = type;
            this.location = location;
            this.tag = tag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputEventArgs"/> class.
        /// </summary>
        /// <param name="context">The <see cref="IInputModeContext"/> which was consumed.</param>
        /// <param name="type">The <see cref="EventType"/>.</param>
        /// <param name="tag">A tag that stores additional information.</param>
        public InputEventArgs([CanBeNull]IInputModeContext context,
            EventType type,
            [CanBeNull]object tag)
            : this(context, type, null, tag)
        {
        }

        /// <summary>
        /// Gets the <see cref="IInputModeContext"/> which was consumed, <code>null</code> if no one was consumed.
        /// </summary>
        [CanBeNull]
        public IInputModeContext Context
        {
            // May be null when the args were created without a context.
            get { return context; }
        }

        /// <summary>
        /// Gets the current location, if any.
        /// </summary>
        public System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> Location
        {
            // Check HasValue before reading the point. Reading Value on an empty location throws.
            get { return location; }
        }

        /// <summary>
        /// Gets <see cref="EventType"/>.
        /// </summary>
        public InputEventArgs.EventType Type
        {
            get { return type; }
        }

        /// <summary>
        /// The tag "bag" provides addition storage for exploration users.
        /// </summary>
        [CanBeNull]
        public object Tag
        {
            // The class never reads the tag. It is carried as given and may be null.
            get { return tag; }
        }
    }
}
