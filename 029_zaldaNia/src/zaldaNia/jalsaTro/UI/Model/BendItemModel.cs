using System;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Provides the lookups for a bend.
    /// </summary>
    public class BendItemModel : ItemModel<IBend>
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public BendItemModel() : this((IBend)null)
        {
        }

        /// <summary>
        /// Initializes a new instance for the given bend.
        /// </summary>
        /// <param name="bend">The bend.</param>
        public BendItemModel(IBend bend) : base(bend)
        {
        }

        /// <summary>
        /// Gets/sets the bend.
        /// </summary>
        public IBend Bend
        {
            get
            {
                return item;
            }
            set
            {
                // Goes through Item so that a subclass overriding nothing still shares one backing
                // field with the base class.
                this.Item = value;
            }
        }

        /// <summary>
        /// Looks up the handle, state accessor and bend placer of the bend.
        /// </summary>
        protected override object Lookup(IBend bend, Type type, ILookupSource nextLookup, ILookupSource lastLookup)
        {
            if (type == typeof(IHandle))
            {
                // The handle is built on the point that the item's own lookup provides. Bends that
                // expose no IMutablePoint get no handle.
                IMutablePoint point = nextLookup.Lookup(typeof(IMutablePoint)) as IMutablePoint;
                if (point == null)
                {
                    return null;
                }
                return ServiceRegistry.h().GetBendHandleFactory().Invoke(point, Cursors.Hand, HandleType.Move, bend);
            }
            if (type == typeof(IStateAccessor))
            {
                return BendStates.StateAccessor;
            }
            if (type == typeof(IBendPlacer))
            {
                return ServiceRegistry.h().GetBendPlacer();
            }
            // Every other type is passed to the last-resort lookup, which is empty unless SetNext
            // was called.
            return lastLookup.Lookup(type);
        }
    }
}
