using System;
using zaldaNia.Geometry;
using zaldaNia.GraphML;

namespace zaldaNia.Graph
{
    /// <summary>
    /// Holds the location and the tag of a bend that belongs to an edge.
    /// </summary>
    [MarkupExtensionConverter(typeof(BendExtensionValueSerializer))]
    public sealed class BendMarkupAware
    {
        /// <summary>
        /// The cached location is only updated through SetLocationInternal; the public setter does
        /// not write this field itself.
        /// </summary>
        private PointD location;

        private object tag;

        private readonly EdgeBendList owner;

        private BendFacade bendFacade;

        internal BendMarkupAware(EdgeBendList owner, PointD location, object tag)
        {
            this.owner = owner;
            this.location = location;
            this.tag = tag;
        }

        /// <summary>
        /// Gets or sets the location of the bend.
        /// </summary>
        /// <exception cref="ArgumentException">If the location contains a NaN value.</exception>
        public PointD Location
        {
            get { return location; }
            set
            {
                if (GeometryUtilities.ContainsNaN(value))
                {
                    throw new ArgumentException("The location must not contain a NaN value.", "value");
                }
                // The new location goes through the graph controller rather than into the field,
                // so it is applied only once the controller calls back into SetLocationInternal.
                owner.GetGraphController().SetBendLocation(new BendReference(Index, owner.GetEdgeId()), value, false);
            }
        }

        internal void SetLocationInternal(PointD newLocation)
        {
            location = newLocation;
        }

        internal EdgeBendList Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets or sets the user data object of the bend.
        /// </summary>
        [CanBeNull]
        public object Tag
        {
            get { return tag; }
            set
            {
                // Setting the same tag again does nothing, and nothing happens while the owner has
                // no graph. The new tag, like the location, reaches the field only through
                // SetTagInternal.
                if (tag != value && owner.GetGraph() != null)
                {
                    owner.GetGraphController().SetBendTag(new BendReference(Index, owner.GetEdgeId()), value, true);
                }
            }
        }

        internal void SetTagInternal(object newTag)
        {
            tag = newTag;
        }

        /// <summary>
        /// Gets the index of the bend in the bend list of its edge.
        /// </summary>
        public int Index
        {
            // The index is looked up in the owner's list on every call, so it follows insertions
            // and removals but costs a search each time.
            get { return owner.IndexOf(this); }
        }

        /// <summary>
        /// Returns an <see cref="IBend"/> view of this bend.
        /// </summary>
        [NotNull]
        public IBend AsBend()
        {
            // The facade is created lazily and then reused, so repeated calls return the same
            // IBend instance.
            if (bendFacade == null)
            {
                bendFacade = new BendFacade(this);
            }
            return bendFacade;
        }

        [MarkupExtensionConverter(typeof(BendExtensionValueSerializer))]
        private sealed class BendFacade : IBend, IModelItem, ILookup, IBendItem
        {
            private readonly BendMarkupAware bend;

            public BendFacade(BendMarkupAware bend)
            {
                this.bend = bend;
            }

            public object Tag
            {
                get { return bend.Tag; }
                set { bend.Tag = value; }
            }

            public IPoint Location
            {
                get { return bend.Location; }
            }

            public IEdge Owner
            {
                get { return bend.Owner.GetEdge(); }
            }

            /// <summary>
            /// Only IBendItem and the wrapped BendMarkupAware can be looked up; every other type
            /// yields null.
            /// </summary>
            public object Lookup(Type type)
            {
                if (type == typeof(IBendItem))
                {
                    return this;
                }
                if (type == typeof(BendMarkupAware))
                {
                    return bend;
                }
                return null;
            }
        }
    }
}
