using System.Windows.Media;
namespace zaldaNia.Canvas
{
	using zaldaNia.Canvas.Drawing;

	/// <summary>
	/// Contains several singleton implementations of <see cref="ICanvasObjectDescriptor"/>
	/// which are relevant for the most basic style implementations.
	/// </summary>
	/// <seealso cref="ICanvasObjectDescriptor"/>
	/// <seealso cref="IPaintable"/>
	/// <seealso cref="IHitTestable"/>
	/// <seealso cref="IVisibilityTest"/>
	public class CanvasStyleDescriptor : ICanvasObjectDescriptor
	{
		/// <summary>
		/// When true, Accepts reports every object as dirty, forcing a redraw on each pass; when
		/// false, only the object's own flag counts.
		/// </summary>
		private readonly bool isDirty;

		private CanvasStyleDescriptor(bool isDirty)
		{
			this.isDirty = isDirty;
		}

		public IPaintable GetPaintable(object forUserObject)
		{
			return forUserObject as IPaintable;
		}

		public IHitTestable GetHitTestable(object forUserObject)
		{
			// A non-matching user object is never hit rather than producing null, so callers need
			// no null checks.
			return forUserObject as IHitTestable ?? HitTests.Never;
		}

		public IVisualCreator GetVisualCreator(object forUserObject)
		{
			// Falls back to a creator that produces nothing when the user object cannot create
			// visuals itself.
			return forUserObject as IVisualCreator ?? NullVisualProvider.Instance;
		}

		public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
		{
			return isDirty || canvasObject.Dirty;
		}

		public IBoundsProvider GetBoundsProvider(object forUserObject)
		{
			// Objects without their own bounds are treated as unbounded, so they are never culled
			// by bounds checks.
			return forUserObject as IBoundsProvider ?? RectBounds.Unbound;
		}

		public IVisibilityTest GetVisibilityTest(object forUserObject)
		{
			// Objects without their own test are treated as always visible.
			return forUserObject as IVisibilityTest ?? VisibilityTests.Always;
		}

		/// <summary>
		/// When queried for instances, returns the passed user object
		/// when it is of the appropriate type, otherwise a default
		/// that doesn't fulfil any request.
		/// Only reports the canvas object's own dirty state.
		/// </summary>
		/// <seealso cref="ICanvasObjectDescriptor"/>
		/// <seealso cref="DynamicDirtyLookup"/>
        public static readonly ICanvasObjectDescriptor DynamicDirtyInstance = new CanvasStyleDescriptor(false);
		/// <summary>
		/// A descriptor that serves as a singleton instance.
		/// Always returns <see langword="true"/> for dirty checks.
		/// When queried for instances, returns the passed user object
		/// when it is of the appropriate type, otherwise a default
		/// that doesn't fulfil any request.
		/// </summary>
		/// <seealso cref="ICanvasObjectDescriptor"/>
		public static readonly ICanvasObjectDescriptor Instance = new CanvasStyleDescriptor(true);

		/// <summary>
		/// A <see cref="DefaultDescriptor"/> instance created without the dirty flag.
		/// </summary>
		public static readonly ICanvasObjectDescriptor DynamicDirtyLookup = new DefaultDescriptor(false);

		/// <summary>
		/// A <see cref="DefaultDescriptor"/> instance created with the dirty flag.
		/// </summary>
		public static readonly ICanvasObjectDescriptor Lookup = new DefaultDescriptor(true);

		/// <summary>
		/// A descriptor that uses the user object itself as the visual, if it is one.
		/// </summary>
		/// <seealso cref="IVisualCreator"/>
		public static readonly ICanvasObjectDescriptor Visual = new VisualDescriptor();

		/// <summary>
		/// A generic <see cref="ICanvasObjectDescriptor"/> instance that is based on
		/// <see cref="IPaintable"/> as the provider of geometry information.
		/// Always returns <see langword="true"/> for dirty checks.
		/// </summary>
		/// <seealso cref="ICanvasObjectDescriptor"/>
		/// <seealso cref="IPaintable"/>
		public static readonly ICanvasObjectDescriptor Paintable = new PaintableDescriptor(true);

		/// <summary>
		/// A generic <see cref="ICanvasObjectDescriptor"/> instance that is based on
		/// <see cref="IPaintable"/> as the provider of geometry information.
		/// Only reports the canvas object's own dirty state.
		/// </summary>
		/// <seealso cref="ICanvasObjectDescriptor"/>
		/// <seealso cref="IPaintable"/>
		public static readonly ICanvasObjectDescriptor DynamicDirtyPaintable = new PaintableDescriptor(false);

		/// <summary>
		/// A dummy creator that will not have any effect.
		/// </summary>
		public static readonly IVisualCreator NullVisualCreator = new EmptyVisualCreator();

        /// <summary>
        /// Visual creator that creates no visuals.
        /// </summary>
        private sealed class EmptyVisualCreator : IVisualCreator
		{
            /// <summary>
			/// Returns <see langword="null"/>.
			/// </summary>
			/// <param name="ctx">The rendering context</param>
            public Visual CreateVisual(IPaintContext ctx)
			{
				return null;
			}

            /// <summary>
			/// Returns <see langword="null"/>.
			/// </summary>
			/// <param name="ctx">The rendering context</param>
            public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
			{
				return null;
			}
		}

        /// <summary>
        /// Descriptor that paints <see cref="IPaintable"/> user objects into a <see cref="DrawingVisual"/>.
        /// </summary>
        internal sealed class PaintableDescriptor : ICanvasObjectDescriptor, IVisualCreator
		{
            public PaintableDescriptor(bool isDirty)
			{
				this.isDirty = isDirty;
			}

			public IVisualCreator GetVisualCreator(object forUserObject)
		    {
		        var knownUserObject = forUserObject as IPaintable;
		        if (knownUserObject != null)
		        {
		            // The paintable is kept in a field, so this descriptor renders only the object
		            // from its most recent GetVisualCreator call; it is a shared singleton.
		            this.userObject = knownUserObject;
		            return this;
		        }
		        return NullVisualProvider.Instance;
		    }

            public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
			{
				return isDirty || canvasObject.Dirty;
			}

            /// <summary>
            /// Creates a <see cref="Visual"/> or <see langword="null"/>.
            /// </summary>
            /// <param name="ctx">The rendering context</param>
            public Visual CreateVisual(IPaintContext ctx) {
				if (userObject != null) {
                    var visual = new DrawingVisual();
                    using (var drawingContext = visual.RenderOpen()) {
                        userObject.Paint(drawingContext, ctx);
                    }
                    return visual;
				}
				return null;
			}

			/// <summary>
			/// Updates a <see cref="Visual"/> or <see langword="null"/>.
			/// </summary> 
			/// <param name="ctx">The rendering context</param>
			/// <param name="oldVisual">An old instance of a <see cref="Visual"/> or <c>null</c>.</param>
			public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
				if (userObject != null) {
                    // An existing DrawingVisual is reopened and redrawn in place; RenderOpen
                    // discards its previous content.
                    var visual = oldVisual as DrawingVisual ?? new DrawingVisual();
                    using (var drawingContext = visual.RenderOpen()) {
                        userObject.Paint(drawingContext, ctx);
                    }
                    return visual;
				}
				return null;
			}

			public IBoundsProvider GetBoundsProvider(object forUserObject)
		    {
		        return forUserObject as IBoundsProvider ?? RectBounds.Unbound;
		    }

			public IVisibilityTest GetVisibilityTest(object forUserObject)
		    {
		        return forUserObject as IVisibilityTest ??
		               VisibilityTests.Always;
		    }

			public IHitTestable GetHitTestable(object forUserObject)
		    {
		        return forUserObject as IHitTestable ?? HitTests.Never;
		    }

            private IPaintable userObject;

            private readonly bool isDirty;
		}

        /// <summary>
        /// Descriptor that uses the user object itself as the visual, if it is one.
        /// </summary>
        internal sealed class VisualDescriptor : ICanvasObjectDescriptor
        {
            public IVisualCreator GetVisualCreator(object forUserObject)
		    {
		        // A user object that is not a Visual is wrapped as null, so the creator produces
		        // no visual.
		        return new VisualWrapperCreator(forUserObject as Visual);
		    }

            public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
			{
				// Unlike the other descriptors, this one ignores any forced dirty flag and depends
				// solely on the object's own state.
				return canvasObject.Dirty;
			}

            public IBoundsProvider GetBoundsProvider(object forUserObject)
		    {
		        return RectBounds.Unbound;
		    }

            public IVisibilityTest GetVisibilityTest(object forUserObject)
		    {
		        return VisibilityTests.Always;
		    }

            public IHitTestable GetHitTestable(object forUserObject)
		    {
		        return HitTests.Never;
		    }

            /// <summary>
            /// Visual creator that always returns the visual it was created with.
            /// </summary>
            public class VisualWrapperCreator : IVisualCreator
            {
                private readonly Visual visual;

                public VisualWrapperCreator(Visual visual)
                {
                    this.visual = visual;
                }

                /// <summary>
                /// Returns the wrapped visual.
                /// </summary>
                /// <param name="ctx">The rendering context</param>
                public Visual CreateVisual(IPaintContext ctx)
                {
                    return visual;
                }

                /// <summary>
                /// Returns the wrapped visual.
                /// </summary>
                /// <param name="ctx">The context.</param>
                /// <param name="oldVisual">The result of creating a visual during a prior part of a
                /// render process. May be <c>null</c>.</param>
                public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
                {
                    return visual;
                }
            }
		}
	}
}
