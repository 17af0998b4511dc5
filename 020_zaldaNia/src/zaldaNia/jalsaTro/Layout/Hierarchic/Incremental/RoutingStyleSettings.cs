/*
 * Stores one routing style for each of five edge kinds: self-loops, back-loops, ordinary edges,
 * edge groups and same-layer edges. Each style is kept as an sbyte and cast back to RoutingStyle
 * when read. Every setter checks the value with IsValidRoutingStyle, and the constructor assigns
 * through those setters, so an invalid style throws ArgumentException before any instance exists.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// Holds the routing styles for the different kinds of edges.
    /// </summary>
    public class RoutingStyleSettings
    {
        /// <summary>
        /// Only the setters write these fields, so each one holds 0, 1 or 2.
        /// </summary>
        private sbyte selfloopRoutingStyle;
        private sbyte backloopRoutingStyle;
        private sbyte defaultEdgeRoutingStyle;
        private sbyte edgeGroupRoutingStyle;
        private sbyte sameLayerEdgeRoutingStyle;

        /// <summary>
        /// Creates settings that use the given routing style for all kinds of edges.
        /// </summary>
        /// <param name="routingStyle">The routing style used for all kinds of edges.</param>
        public RoutingStyleSettings(RoutingStyle routingStyle)
        {
            // Assigning through the properties instead of the fields applies the check, and a bad
            // style fails on the first assignment.
            SelfloopRoutingStyle = routingStyle;
            BackloopRoutingStyle = routingStyle;
            DefaultEdgeRoutingStyle = routingStyle;
            SameLayerEdgeRoutingStyle = routingStyle;
            EdgeGroupRoutingStyle = routingStyle;
        }

        public virtual RoutingStyle BackloopRoutingStyle
        {
            set
            {
                // The enum is narrowed to sbyte before the check, which is the same form that is
                // stored.
                if (!IsValidRoutingStyle((sbyte)value))
                {
                    throw new System.ArgumentException();
                }
                backloopRoutingStyle = (sbyte)value;
            }
            // The getter casts the stored sbyte back, so it returns one of the three values the
            // setter accepted.
            get { return (RoutingStyle)backloopRoutingStyle; }
        }

        /// <summary>
        /// Accepts only the numbers 0, 1 and 2. Any other value, such as 3, makes the calling
        /// setter throw.
        /// </summary>
        private bool IsValidRoutingStyle(sbyte style)
        {
            return style == 0 || style == 1 || style == 2;
        }

        public virtual RoutingStyle EdgeGroupRoutingStyle
        {
            set
            {
                if (!IsValidRoutingStyle((sbyte)value))
                {
                    throw new System.ArgumentException();
                }
                edgeGroupRoutingStyle = (sbyte)value;
            }
            get { return (RoutingStyle)edgeGroupRoutingStyle; }
        }

        public virtual RoutingStyle DefaultEdgeRoutingStyle
        {
            set
            {
                if (!IsValidRoutingStyle((sbyte)value))
                {
                    throw new System.ArgumentException();
                }
                defaultEdgeRoutingStyle = (sbyte)value;
            }
            get { return (RoutingStyle)defaultEdgeRoutingStyle; }
        }

        public virtual RoutingStyle SameLayerEdgeRoutingStyle
        {
            set
            {
                if (!IsValidRoutingStyle((sbyte)value))
                {
                    throw new System.ArgumentException();
                }
                sameLayerEdgeRoutingStyle = (sbyte)value;
            }
            get { return (RoutingStyle)sameLayerEdgeRoutingStyle; }
        }

        public virtual RoutingStyle SelfloopRoutingStyle
        {
            set
            {
                if (!IsValidRoutingStyle((sbyte)value))
                {
                    throw new System.ArgumentException();
                }
                selfloopRoutingStyle = (sbyte)value;
            }
            get { return (RoutingStyle)selfloopRoutingStyle; }
        }
    }
}
