using System;

namespace zaldaNia.jalsaTro.Layout
{
    ///<summary>
    ///     A default implementation of the <see cref="ILabelLayout"/> interface.
    ///</summary>
    public class PlacementLabel : LabelDescriptor, IEdgeLabelLayout
    {
        private IEdgeLabelModel labelModel;
        private EdgeLabelPlacement placementSettings;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public PlacementLabel()
        {
            // A new label starts with the Anywhere placement, so PlacementSettings is never null
            // at first.
            placementSettings = EdgeLabelPlacement.GetInstance(LabelPlacement.Anywhere);
        }

        /// <summary>
        /// Gets the corresponding edge label model.
        /// </summary>
        public virtual IEdgeLabelModel LabelModel
        {
            get { return labelModel; }
        }

        /// <summary>
        /// Sets the corresponding edge label model.
        /// </summary>
        public virtual IEdgeLabelModel EdgeLabelModel
        {
            set { labelModel = value; }
        }

        /// <summary>
        /// The parameter of the label model: the label's user data, which the layout helpers hand to the model.
        /// </summary>
        public virtual object ModelParameter
        {
            get { return UserData; }
        }

        /// <summary>
        /// Gets or sets the preferred placement.
        /// </summary>
        public virtual LabelPlacement PreferredPlacement
        {
            get
            {
                // The preferred placement is rebuilt by OR-ing the along-edge and side-of-edge
                // flags. This relies on the two flag sets not overlapping inside LabelPlacement.
                sbyte v = (sbyte)placementSettings.PlaceAlongEdge;
                sbyte h = (sbyte)placementSettings.SideOfEdge;
                return (LabelPlacement)(sbyte)(v | h);
            }
            set
            {
                placementSettings = EdgeLabelPlacement.GetInstance(value);
            }
        }

        /// <summary>
        /// Gets or sets the placement settings.
        /// </summary>
        public virtual EdgeLabelPlacement PlacementSettings
        {
            get { return placementSettings; }
            set
            {
                // Null is refused so that PreferredPlacement can always read the settings.
                if (value == null)
                    throw new ArgumentException("null");
                placementSettings = value;
            }
        }
    }
}
