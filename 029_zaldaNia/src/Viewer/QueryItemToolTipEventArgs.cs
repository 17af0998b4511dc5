using System;
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Utils;
using zaldaNia.Geometry;
using System.Runtime.CompilerServices;

namespace Viewer
{
    /// <summary>
    /// Provides event data about an item, the type of graph item it belongs to
    /// and the event that caused it.
    /// </summary>
    public class QueryItemToolTipEventArgs : ItemEventArgs<IModelItem>
    {
        /// <summary>
        /// GraphItemTypes is stored exactly as passed; nothing checks that it matches the actual
        /// kind of the item.
        /// </summary>
        private GraphItemTypes graphItemType;
        /// <summary>
        /// Kept as the plain EventArgs base type so any triggering event, such as a mouse or touch
        /// event, can be carried; handlers must cast to read its specifics.
        /// </summary>
        private EventArgs detail;

        /// <summary>
        /// Creates a new instance for the given item, item type and causing event.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="graphItemType">The type of the item.</param>
        /// <param name="detail">The event that caused this one.</param>
        public QueryItemToolTipEventArgs([NotNull]IModelItem item, GraphItemTypes graphItemType, [NotNull]EventArgs detail)
            : base(item)
        {
            GraphItemType = graphItemType;
            Detail = detail;
        }

        /// <summary>
        /// Gets the type to which the item in question belongs.
        /// </summary>
        /// <value>The graph item type.</value>
        public GraphItemTypes GraphItemType {
            get {
                return graphItemType;
            }
            // Private setters keep the type and cause fixed once the constructor has run.
            private set {
                graphItemType = value;
            }
        }

        /// <summary>
        /// Gets the event that caused this one.
        /// </summary>
        /// <value>The causing event.</value>
        [NotNull]
        public EventArgs Detail {
            get {
                return detail;
            }
            private set {
                detail = value;
            }
        }

    }
}
