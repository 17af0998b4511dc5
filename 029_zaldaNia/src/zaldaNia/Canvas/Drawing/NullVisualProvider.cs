namespace zaldaNia.Canvas.Drawing
{
    /// <summary>
    /// Used to not paint anything via <see cref="IVisualCreator"/>. This is useful in use cases
    /// where only absolute control over the display of a single
    /// item in the context of its parent is desired.
    /// </summary>
    public sealed class NullVisualProvider
        : IVisualCreator
    {
        /// <summary>
        /// Returning null means nothing is drawn for the item.
        /// </summary>
        public System.Windows.Media.Visual CreateVisual(IPaintContext ctx)
        {
            return null;
        }

        /// <summary>
        /// The old visual is dropped and null is returned, so nothing is shown after an update
        /// either.
        /// </summary>
        public System.Windows.Media.Visual UpdateVisual(IPaintContext ctx, System.Windows.Media.Visual oldVisual)
        {
            return null;
        }

        /// <summary>
        /// Stateless, so one shared instance is enough.
        /// </summary>
        public static readonly IVisualCreator Instance = new NullVisualProvider();
    }
}
