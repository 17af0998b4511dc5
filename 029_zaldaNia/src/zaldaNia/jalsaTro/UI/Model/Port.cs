using System;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Default port implementation.
    /// </summary>
    [TypeConverter(typeof (PortTypeConverter))]
    public class Port : TaggedLookupBase, IPort
    {
        private IPortOwner owner;
        private IPortLocationModelParameter startLocation;
        private IPortStyle style = VoidPortStyle.Instance;
        private readonly zaldaNia.Canvas.Geometry.IPoint locationImpl;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public Port([NotNull] IPortLocationModelParameter location, [NotNull] IPortOwner owner)
            : this((ILookupSource) null, location, owner)
        {
            // The lookup cannot be built before the instance exists, so it is attached after the
            // chained constructor has run.
            this.SetLookup(new PortLookup(this));
        }

        /// <summary>
        /// Creates a new instance of this class at the given location.
        /// </summary>
        public Port(ILookupSource lookup, zaldaNia.Canvas.Geometry.IPoint location, IPortOwner owner)
            : base(lookup)
        {
            // The point is wrapped in an anchored parameter; unlike the other constructor, a null
            // point is not rejected here.
            this.startLocation = AnchoredPortLocationModel.Instance.CreateLocationParameter(location);
            this.owner = owner;
            // Positions are computed on each read through the current parameter, so replacing
            // LocationModelParameter moves the port without rebuilding this object.
            this.locationImpl = new PortLocation(this);
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public Port([CanBeNull] ILookupSource lookup, [NotNull] IPortLocationModelParameter locationModelParameter,
            IPortOwner owner)
            : base(lookup)
        {
            if (locationModelParameter == null)
            {
                throw new System.ArgumentNullException("locationModelParameter", "locationModelParameter cannot be null!");
            }

            this.startLocation = locationModelParameter;
            this.owner = owner;
            this.locationImpl = new PortLocation(this);
        }

        /// <summary>
        /// Gets or sets the style to use for displaying this port.
        /// </summary>
        public IPortStyle Style
        {
            get { return style; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }
                style = value;
            }
        }

        /// <summary>
        /// Gets or sets the location model parameter of this port.
        /// </summary>
        public IPortLocationModelParameter LocationModelParameter
        {
            get { return startLocation; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }
                startLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets the owner of this port.
        /// </summary>
        public IPortOwner Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Gets a location instance that allows to query the current locations of this port.
        /// </summary>
        public zaldaNia.Canvas.Geometry.IPoint Location
        {
            get { return locationImpl; }
        }

        /// <summary>
        /// Adds support for <see cref="ITaggable"/>, <see cref="IStateAccessor"/>, <see cref="IMutablePoint"/>,
        /// <see cref="IPositionSettable"/> and location lookups.
        /// </summary>
        public override object Lookup(Type type)
        {
            object result = base.Lookup(type);
            if (result == null)
            {
                if (type == typeof (IStateAccessor))
                {
                    // Asked only after the base lookup returns nothing, so a state accessor from
                    // the base lookup takes precedence over this default.
                    return PortDefaults2.StateAccessor;
                }
                // IPositionSettable is resolved through the model context even without the null
                // test that guards IMutablePoint; the setter rejects null, so the parameter is
                // normally present.
                if ((type == typeof (IMutablePoint) && LocationModelParameter != null) || type == typeof (IPositionSettable))
                {
                    // The location model decides how the port can be moved, so mutable point and
                    // position services come from its context for this port.
                    ILookupSource context = LocationModelParameter.Model.GetContext(this, LocationModelParameter);
                    object param = context.Lookup(type);
                    // When the context offers nothing, the result is null, and the IPoint and
                    // ITaggable fallbacks below are not tried for these types.
                    if (param != null)
                    {
                        return param;
                    }
                }
                else if (type == typeof (zaldaNia.Canvas.Geometry.IPoint))
                {
                    return locationImpl;
                }
                else if (type == typeof (ITaggable))
                {
                    return this;
                }
            }
            return result;
        }

        public void SetLocation(PointD location)
        {
            // Moving through the model's mutable point keeps the current parameter and lets the
            // model place the port itself.
            IMutablePoint mti = Lookup(typeof (IMutablePoint)) as IMutablePoint;
            if (mti != null)
            {
                mti.X = location.X;
                mti.Y = location.Y;
            }
            else if (Owner != null)
            {
                startLocation = LocationModelParameter.Model.CreateParameter(Owner, location);
            }
        }

        internal class PortLocation : zaldaNia.Canvas.Geometry.IPoint
        {
            private readonly Port port;

            public PortLocation(Port port)
            {
                this.port = port;
            }

            /// <summary>
            /// Gets the x coordinate of the location of this port.
            /// </summary>
            public double X
            {
                // Each coordinate asks the model again, so X and Y are computed from two separate
                // evaluations; a change in between can mix old and new positions.
                get { return port.LocationModelParameter.Model.GetLocation(port, port.LocationModelParameter).X; }
            }

            /// <summary>
            /// Gets the y coordinate of the location of this port.
            /// </summary>
            public double Y
            {
                get { return port.LocationModelParameter.Model.GetLocation(port, port.LocationModelParameter).Y; }
            }
        }
    }
}
